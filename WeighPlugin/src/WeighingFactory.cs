/*
 * Maps a configured model string to a new driver for that scale; the form then calls Init and
 * OpenPort on it. Strings are compared through Helper.AreEqual in the order listed, and the first
 * match wins. A string matching none of the listed models ends in an exception whose message names
 * the model.
 */
using System;

namespace WeighPlugin
{
    public class WeighingFactory
    {
        /// <summary>
        /// Each call returns a fresh object. The two generic drivers read the saved config in their
        /// constructors, so their prefix, suffix and excluded characters are fixed when the driver
        /// is created.
        /// </summary>
        public static IWeighing Create(string modelNo)
        {
            if (Helper.AreEqual(modelNo, "H1C"))
                return new Weighing_H1C();
            else if (Helper.AreEqual(modelNo, "XK3190"))
                return new Weighing_XK3190();
            else if (Helper.AreEqual(modelNo, "XK3190-A7"))
                return new Weighing_XK3190_A7();
            else if (Helper.AreEqual(modelNo, "XK3196G"))
                return new Weighing_XK3196G();
            else if (Helper.AreEqual(modelNo, "T2000"))
                return new Weighing_T2000();
            else if (Helper.AreEqual(modelNo, "TDI350"))
                return new Weighing_TDI350();
            else if (Helper.AreEqual(modelNo, "XY10MA"))
                return new Weighing_XY10MA();
            else if (Helper.AreEqual(modelNo, "KindBird"))
                return new Weighing_KindBird();
            else if (Helper.AreEqual(modelNo, "GC/TCS"))
                return new Weighing_GC_TCS();
            else if (Helper.AreEqual(modelNo, "JWI/JPS/JS"))
                return new Weighing_JWI_JPS_JS();
            else if (Helper.AreEqual(modelNo, "LWS/LPF/LPS"))
                return new Weighing_LWS_LPF_LPS();
            else if (Helper.AreEqual(modelNo, "IND560"))
                return new Weighing_IND560();
            else if (Helper.AreEqual(modelNo, "LP7580"))
                return new Weighing_LP7580();
            else if (Helper.AreEqual(modelNo, "通用称重仪"))
                return new Weighing_Common();
            else if (Helper.AreEqual(modelNo, "通用称重仪(倒序)"))
                return new Weighing_CommonR();
            else
                throw new Exception("不支持[" + modelNo + "]型的称重仪。");
        }
    }
}
