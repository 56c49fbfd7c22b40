/*
 * Provides helpers for weighbridge screens. It maps entry and exit status codes and upload states
 * to display text. It validates container numbers through the remote code-check service and plate
 * numbers with a regular expression.
 */
using Global;
using HttpTransport;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Model.DBModel;
using NORRAREL.Automation.Model.HttpModel;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace NORRAREL.Automation.Business
{
    public class WeighbridgeBLL
    {
        /// <summary>
        /// This fixed twelve-digit waybill number is exposed as a shared constant value.
        /// </summary>
        public static string DefaultWaybillNo = "666666666666";
        /// <summary>
        /// 进出场标识
        /// </summary>
        public static List<KeyValuePair<string, string>> IoStatusList = new List<KeyValuePair<string, string>>()
        {
          new KeyValuePair<string,string>("1","进场"),
          new KeyValuePair<string,string>("2","出场"),
           new KeyValuePair<string,string>("3","串行回磅")
        };
        /// <summary>
        /// Unknown or null codes give an empty string. For example, "2" returns the exit label, the
        /// second pair in IoStatusList.
        /// </summary>
        public static string GetIoStatusText(string iostatus)
        {
            if (IoStatusList.Where(t => t.Key == iostatus).Any())
            {
                return IoStatusList.Where(t => t.Key == iostatus).FirstOrDefault().Value;
            }
            return string.Empty;
        }
        /// <summary>
        /// Only "1" counts as uploaded. Any other value, including null or an empty string, gives
        /// the not-uploaded text.
        /// </summary>
        public static string GetStatusText(string status)
        {
            if (status == "1")
            {
                return "已上传";
            }
            else
            {
                return "未上传";
            }

        }

        public static bool RegularByCQ(string cq)
        {
            if (string.IsNullOrEmpty(cq))
            {
                return false;
            }
            // Split() with no arguments splits on whitespace, so "AB 12" sends two codes. The
            // result is true only for result code 200 with type CODE0004.
            CheckResult checkResult = NORRARELHttpTransport.CheckCodesAndType(cq.Split(), null, null);
            if(checkResult.ResultCode== "200" && checkResult.Type== "CODE0004")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool RegularByCP(string cp)
        {
            if (string.IsNullOrEmpty(cp))
                return false;
            if (cp.Contains("I") || cp.Contains("O"))
                return false;
            // The pattern needs one listed prefix character, an uppercase letter, 4 or 5 letters
            // or digits, and one final letter, digit or listed suffix character, so 7 or 8
            // characters in all. For example, 京A12345 matches.
            string pattern = @"^[京津沪渝冀豫云辽黑湘皖鲁新苏浙赣鄂桂甘晋蒙陕吉闽贵粤青藏川宁琼使领][A-Z][A-Z0-9]{4,5}[A-Z0-9挂学警港澳使领]$";
            return Regex.IsMatch(cp, pattern);
        }
    }
}
