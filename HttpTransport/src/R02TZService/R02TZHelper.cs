/*
 * Classifies scanned barcodes as R02T or R02Z. A code matches either by its literal prefix or by a
 * flag stored for that exact code in one static dictionary shared by every caller.
 * SaveCodeAndIotypeToDict records or overwrites a code's flag. IsR02T and IsR02Z check the prefix
 * first, then the dictionary.
 */
using common;
using System;
using System.Collections.Generic;

namespace HttpTransport.R02TZService
{
    public static class R02TZHelper
    {
        #region r02t和r02z相关处理
      
        /// <summary>
        /// 存储的条码对应的退回转寄标记字典，用于判断扫描的是否是退回转寄条码
        /// </summary>
        public static Dictionary<string, string> saveCodeIoTypeDict = new Dictionary<string, string>(); //存储已处理过的退回、转寄条码

        /// <summary>
        /// 监测code是退回条码
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static bool IsR02T(this string code)
        {
            // The prefix test is case-sensitive, and a null code throws here.
            if (code.StartsWith("R02T")) //R02T，一段码，扫到就立即处理，如果是R02T开头，则直接返回
                return true;
            else if (saveCodeIoTypeDict.ContainsKey(code)) //如果条码已经在字典里
            {
                // Only a stored value of exactly "R02T" counts. After saving ("123","R02Z"),
                // "123".IsR02T() is false and "123".IsR02Z() is true.
                if (!String.IsNullOrEmpty(saveCodeIoTypeDict[code]) && saveCodeIoTypeDict[code] == "R02T") //如果条码字典里的值为退回标志
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 监测code是转寄条码
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static bool IsR02Z(this string code)
        {
            // Mirrors IsR02T, using the R02Z prefix and stored value.
            if (code.StartsWith("R02Z")) //R02Z，一段码，扫到就立即处理，如果是R02Z开头，则直接返回
                return true;
            else if (saveCodeIoTypeDict.ContainsKey(code)) //如果条码已经在字典里
            {
                if (!String.IsNullOrEmpty(saveCodeIoTypeDict[code]) && saveCodeIoTypeDict[code] == "R02Z") //如果条码字典里的值为转寄标志
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 将条码和退回转寄ioType存储到字典
        /// </summary>
        /// <param name="code">条码</param>
        /// <param name="ioTypeValue">退回转寄ioType</param>
        public static void SaveCodeAndIotypeToDict(string code, string ioTypeValue)
        {
            try
            {
                // Saving a code again replaces its flag. A null code throws in ContainsKey, and
                // the error is only logged.
                if (saveCodeIoTypeDict.ContainsKey(code))
                    saveCodeIoTypeDict[code] = ioTypeValue;
                else
                    saveCodeIoTypeDict.Add(code, ioTypeValue);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"存储单号对应的退回转寄标识错误，函数名【SaveCodeAndIotypeToDict】,详情如下:{ex.ToString()}", "");
            }
        }
        #endregion
    }
}
