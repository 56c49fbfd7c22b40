/*
 * Moves files between the host and the web page. FileTrans passes a file path to the page's
 * "SendFile" callback. GetFile resolves a path, relative to the startup folder unless it contains
 * a colon, and returns the file's bytes as Base64 through FileToBase64String. Read errors are
 * logged and produce an empty string rather than an exception. FileCoreInject binds a FileCore to
 * the web view as "obj_File_Core".
 */
using System;
using CefSharp;
using System.IO;
using System.Windows.Forms;
using common;

namespace LannoZo
{
    public class FileCore : WebCore
    {
        private IJavascriptCallback SendFile
        {
            get { return GetJavascriptCallback("SendFile"); }
        }

        public void FileTrans(string filePath)
        {
            string b = filePath;
            try
            {
                // Sends the path and the literal "a" as the two callback arguments. Nothing is
                // sent if the page has not registered "SendFile".
                SendFile?.ExecuteAsync(b, "a");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("文件数据发送失败:{0},原因是:{1}", b, ex), "");
            }
        }

        public string GetFile(string filePath)
        {
            string value = "";
            string res = "";
            try
            {
                // A path without a colon is appended directly to the startup folder with no
                // separator added, so it must start with one; for example, "\img\a.png" becomes
                // "<startup>\img\a.png".
                if (!filePath.Contains(":"))
                {
                    value = Application.StartupPath + filePath;
                }
                else
                {
                    value = filePath;
                }
               
                
                // A missing file returns "" without logging, the same value as an empty file or a
                // failed read. A null path throws at Contains and is caught, also returning "".
                if (File.Exists(value))
                {
                    res = FileToBase64String(value);
                }
                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("文件数据发送失败:{0},原因是:{1}", filePath, ex), "");
                return res;
            }
           
        }

        /// <summary>
        /// 文件转Base64字符串
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>*</returns>
        public string FileToBase64String(string filePath)
        {
            string str = "";
            // Opening the stream is outside the inner try, so a failure to open throws to the
            // caller; GetFile catches it and returns "".
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    fs.Seek(0, SeekOrigin.Begin);
                    // Reads the whole file into one buffer, so the returned string is about four
                    // thirds of the file size.
                    byte[] bt = new byte[fs.Length];
                    //调用Read读取方法
                    int size = Convert.ToInt32(fs.Length);
                    fs.Read(bt, 0, size);
                    str = Convert.ToBase64String(bt);

                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(string.Format("文件数据读取失败:{0},原因是:{1}", filePath, ex), "");
                    str = "";
                }
            }
            return str;
        }
    }

    public static class FileCoreInject
    {
        public static FileCore BindFileCore(this NorrarelWebView webView)
        {
            var manager = new FileCore();
            webView.BindObj("obj_File_Core", manager);
            return manager;
        }

        /// <summary>
        ///     绑定File的API与Web.
        /// </summary>
        public static void BindFileCore(this NorrarelWebView webView, FileCore core)
        {
            webView.BindObj("obj_File_Core", core);
        }
    }
}
