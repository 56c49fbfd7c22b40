/*
 * Sends scanned waybill codes to the security scanner through SecurityCheckMachineService, then
 * waits briefly for the scanner's verdict. SendCodeToSecurityMechine records a send time in
 * codeTime under the first dash-separated code, or under a numbered NOREAD key.
 * GetSecurityCheckResult polls the service's shared result dictionary against that time. The send
 * must come before the wait, since the wait reads the time the send wrote.
 */
using common;
using common.Log;
using common.Abstracts.Elrolin.Events;
using System;
using System.Collections.Generic;

namespace SecurityCheckMachine
{
    public class ElroLinEvent : SecurityCheckMachineForElroLinEvent
    {
        INorrarelLog _norrarelLog = common.Log.LogManager.LogFactory.GetNorrarelLog("anjj");
        /// <summary>
        /// This is an instance flag, but it fills the static ErrorLatticeNo, so each new instance
        /// reloads the chute setting on its first send.
        /// </summary>
        public bool FirstSendCode = true;//第一次发送单号时获取，后续不再重新获取
        /// <summary>
        /// Milliseconds GetSecurityCheckResult waits after the send time, polling every 10 ms.
        /// </summary>
        private static int waitTime = 100;

        /// <summary>
        /// Stays empty until the first send reads the setting. While it is empty,
        /// GetSecurityCheckResult answers false without reading any result.
        /// </summary>
        public static string ErrorLatticeNo = "";

        public bool GetSecurityCheckResult(string strCode)
        {
            try
            {
                // A bare NOREAD is replaced by the last generated unique key, so it matches the
                // key SendCodeToSecurityMechine recorded.
                if (strCode.ToUpper() == "NOREAD")
                {
                    strCode = NoReadStrCode;
                }
                var const_code = strCode.Split('-')[0];
                if (strCode.ToUpper().StartsWith("NOREAD"))
                {
                    strCode = "NOREAD";
                }
                // If this code was never sent, the lookup throws KeyNotFoundException, and the
                // catch below returns false.
                var start = codeTime[const_code];
                while (true)
                {
                    var check_time = Environment.TickCount;
                    if (SecurityCheckMachineService.SecurityCheckResult.ContainsKey(const_code))
                    {
                        if (string.IsNullOrEmpty(ErrorLatticeNo))
                        {
                            return false;
                        }
                        // True here means the scanner stored false (NG) for the code.
                        return !SecurityCheckMachineService.SecurityCheckResult[const_code];
                    }
                    else
                    {
                        // Example: stamp 5000 and now 5100 give 100 >= 100, so the wait ends and
                        // false is returned.
                        if (check_time - start >= waitTime)
                        {
                            break;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(10);
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private static string NoReadStrCode = "NOREAD";
        private static int NoreadCount = 0;
        private static Dictionary<string, int> codeTime = new Dictionary<string, int>();
        public void SendCodeToSecurityMechine(string strCode)
        {
            try
            {
                if (FirstSendCode)
                {
                    ErrorLatticeNo = NorrarelSetting.Instance.Get("Norrarel", "anjjNgLattice", "");
                    _norrarelLog.LogDebug("安检机异常口：" + ErrorLatticeNo);
                    FirstSendCode = false;
                }
                if (strCode.ToUpper() == "NOREAD")
                {
                    // A counter of 1 gives NOREAD000001. The modulo wraps after 99999, so the
                    // 100000th NOREAD gives NOREAD000000.
                    NoReadStrCode = "NOREAD" + ((++NoreadCount) % 100000).ToString("000000");
                    codeTime[NoReadStrCode] = Environment.TickCount;
                    SecurityCheckMachineService.SendCode(NoReadStrCode);
                    return;
                }
                var codes = strCode.Split('-');

                SecurityCheckMachineService.SendCode(codes);//多单号用-隔开,安检机支持使用&拼接发送

                if (codes.Length > 0)
                {
                    // Only the first code gets a time, and that is the key GetSecurityCheckResult
                    // waits on.
                    codeTime[codes[0]] = Environment.TickCount;
                }
                else
                {
                    codeTime[strCode] = Environment.TickCount;
                }
            }
            catch (Exception ex)
            {
                _norrarelLog.LogDebug("安检机异常口：" + ErrorLatticeNo);
            }
        }

    }
}
