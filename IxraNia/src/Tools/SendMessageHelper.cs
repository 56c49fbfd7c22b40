/*
 * Sends one fixed alert text to three recipients through an HTTP SMS gateway, using GET requests
 * whose query string carries the account, recipient and text. SendMessage builds three URLs that
 * differ only in the recipient. It calls GetHtmlFromUrl for each with a short pause between, and
 * returns the three response bodies or exception texts joined together.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Tools
{
    public class SendMessageHelper
    {
        //把URl对应的网页源码扒出来
        private static string GetHtmlFromUrl(string url)
        {
            // Never throws. On failure the exception text takes the place of the body, so a caller
            // must inspect the string to tell the two apart.
            string strRet = "error";
            string sourceUrl = url.Trim().ToString();
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(sourceUrl);
                req.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)";
                req.Method = "GET";
                req.Timeout = 1000 * 1800;  //30分钟超时
                WebResponse res = req.GetResponse();
                Stream sr = res.GetResponseStream();
                StreamReader reader = new StreamReader(sr, Encoding.Default);
                strRet = reader.ReadToEnd();
                sr.Dispose();
                reader.Dispose();
            }
            catch (Exception exp)
            {
                strRet = exp.ToString();
            }
            return strRet;
        }

        private static string url = "http://utf8.api.smschinese.cn/?";
        private static string strUid = @"Uid=smsuser01";
        private static string strKey = "&key=YOUR_SMS_KEY";
        private static string strMob1 = "&smsMob=13800000001";
        private static string strMob2 = "&smsMob=13800000002";
        private static string strMob3 = "&smsMob=13800000003";
        /// <summary>
        /// A static initializer builds this text once, on first use of the class, so it keeps the
        /// line name read at that time.
        /// </summary>
        private static string strContent = "&smsText= 编号1,3d相机提示:" + VolumeConfig.LineName + "场地的3d相机搜索不到，也ping不通，赶紧来看看";

        /// <summary>
        /// 发短信
        /// </summary>
        public static string SendMessage()
        {
            string result = "";
            string result2 = "";
            string result3 = "";
            // The three requests run in turn on the caller's thread. The call lasts as long as all
            // three together plus about 60 ms of pauses.
            result = GetHtmlFromUrl(url + strUid + strKey + strMob1 + strContent);
            Thread.Sleep(20);
            result2 = GetHtmlFromUrl(url + strUid + strKey + strMob2 + strContent);
            Thread.Sleep(20);
            result3 = GetHtmlFromUrl(url + strUid + strKey + strMob3 + strContent);
            Thread.Sleep(20);
            return result + result2 + result3;
        }
    }
}
