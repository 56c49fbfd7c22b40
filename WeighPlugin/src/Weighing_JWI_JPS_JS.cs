/*
 * Driver for JWI, JPS and JS scales, and the only driver here that reads g and t as well as kg;
 * the number sits between "G.W." and the unit. ReadWeigh waits for 100 buffered chars, then parses
 * and clears the whole batch.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace WeighPlugin
{
    /// <summary>
    /// There is no Validate override, so OpenPort accepts any unit.
    /// </summary>
    public class Weighing_JWI_JPS_JS : BaseWeighing
    {
        protected StringBuilder cacheString = new StringBuilder();

        public override bool ReadWeigh(out decimal result)
        {
            #region 方法体
            result = 0;
            bool readedFlag = false;
            if (this.IsOpen)
            {
                this.cacheString.Append(this.serialPort.ReadExisting());
                if (this.cacheString.Length >= 100)
                {
                    string buffer = this.cacheString.ToString();
                    this.cacheString.Remove(0, this.cacheString.Length);
                    readedFlag = this.ParseWeigh(buffer, out result);
                }
            }
            return readedFlag;
            #endregion
        }

        private bool ParseWeigh(string buffer, out decimal result)
        {
            #region 方法体
            result = 0;
            bool parsed = false;
            try
            {
                // Only the branch that matches wtype runs, and a unit other than kg, g or t parses
                // nothing.
                if (this.wtype == WeighingType.kg)
                {
                    string source = ReadString(buffer, "G.W.", "kg");
                    if (!string.IsNullOrEmpty(source))
                    {
                        result = decimal.Parse(source);
                        parsed = true;
                    }
                }
                if (this.wtype == WeighingType.g)
                {
                    // The end marker is the shortest text ending in "g", so "G.W. 500g" gives 500.
                    // A kg frame leaves a "k" behind, fails to parse and returns false.
                    string source = ReadString(buffer, "G.W.", "g");
                    if (!string.IsNullOrEmpty(source))
                    {
                        result = decimal.Parse(source);
                        parsed = true;
                    }
                }
                if (this.wtype == WeighingType.t)
                {
                    // Matching ignores case, so "G.W.1.25T" also gives 1.25.
                    string source = ReadString(buffer, "G.W.", "t");
                    if (!string.IsNullOrEmpty(source))
                    {
                        result = decimal.Parse(source);
                        parsed = true;
                    }
                }
            }
            catch (Exception)
            {
                parsed = false;
            }
            return parsed;
            #endregion
        }
    }
}
