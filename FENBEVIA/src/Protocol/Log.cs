/*
 * Appends timestamped lines to per-type daily text files in a Log folder beside the application.
 * Each logging method passes its type name to WriteLog1. WriteLog1 picks the file from the day and
 * a numbered suffix, checks the file's size and appends one line. The static count and dt fields
 * carry that state across all calls and all log types.
 */
using System;
using System.Text;
using System.IO;

namespace FENBEVIA.Protocol
{
    public class Log
    {
        public Log()
        {
        }

        static Log()
        {
        }

        /// <summary>
        /// Numbered suffix used in the file name; reset to 0 when the day changes.
        /// </summary>
        public static int count = 0;
        /// <summary>
        /// Day of the last reset. Its default value never matches today, so the first call always
        /// resets count.
        /// </summary>
        public static DateTime dt;
        
        public static void Error(string className, string content)
        {
            WriteLog1("Error", className, content);
        }

        public static void InfoSystem(string className, string content)
        {
            WriteLog1("InfoSystem", className, content);
        }

        public static void InfoOper(string className, string content)
        {
            WriteLog1("InfoOper", className, content);
        }
        public static void InfoPackageRfid(string className, string content)
        {
            WriteLog1("InfoPackageRfid", className, content);
        }
        public static void InfoFactoryRfid(string className, string content)
        {
            WriteLog1("InfoFactoryRfid", className, content);
        }

        public static void InfoData(string className, string content)
        {
            WriteLog1("InfoData", className, content);
        }
        protected static void WriteLog(string logType, string className, string content)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            string time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            // Unsuffixed file, one per type and day, opened and closed for each line.
            StreamWriter sw = File.AppendText(dir + @"\" + logType + "-" + System.DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            string wordingLine = className + " " + time + " : " + content;
            sw.WriteLine(wordingLine);
            sw.Close();
        }

        protected static void WriteLog1(string logType, string className, string content)
        {
            // Every exception is caught and ignored, so a logging failure does not reach the
            // caller.
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                string time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                // Compares formatted dates, so only a change of day, not of time, triggers the
                // reset.
                if (dt.ToString("yyyy-MM-dd") != System.DateTime.Now.ToString("yyyy-MM-dd"))
                {
                    count = 0;
                    dt = System.DateTime.Now;
                }

                // Files follow the pattern {logType}-{yyyy-MM-dd}_{n}.log. With count 3, the Error
                // log goes to Error-{yyyy-MM-dd}_3.log, and count 0 uses _1.
                string filepath = dir + @"\" + logType + "-" + System.DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                if (count > 0)
                {
                    filepath = filepath.Replace(".log", "_" + count.ToString() + ".log");
                }
                else
                {
                    filepath = filepath.Replace(".log", "_" + "1" + ".log");
                }

                long sizelen = 0;
                try
                {
                    // For a file path, GetDirectoryLength returns the file's size. A file that
                    // does not exist yet throws there, which is caught here and counted as size 0.
                    sizelen = GetDirectoryLength(filepath);
                }
                catch
                {
                }

                // 2 * 1024 * 1024 is 2,097,152 bytes; past that, count moves on so later calls use
                // the next numbered file.
                if (sizelen > 2 * 1024 * 1024) //如果日志文件大于2M则自动写入另外一个日志文件里面
                {
                    count = count + 1;
                }
                else
                {
                    string wordingLine = className + " " + time + " : " + content + "\r\n";
                    byte[] mybyte = System.Text.Encoding.Default.GetBytes(wordingLine);
                    // FileShare.Write lets another writer hold the file open at the same time, and
                    // seeking to the end makes this an append. Text is encoded with the system
                    // default code page.
                    using (FileStream stream = new FileStream(filepath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write))
                    {
                        stream.Seek(0, SeekOrigin.End);
                        stream.Write(mybyte, 0, mybyte.Length);
                        stream.Flush();
                        stream.Close();
                    }
                }
            }
            catch
            {
            }
        }

        public static long FileSize(string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            return fileInfo.Length;
        }

        /// <summary>
        /// Adds up file sizes recursively for a directory. A path that is not a directory is
        /// treated as a file and its length returned, which is how WriteLog1 measures a single log
        /// file.
        /// </summary>
        public static long GetDirectoryLength(string dirPath)
        {
            long len = 0;
            if (!Directory.Exists(dirPath))
            {
                len = FileSize(dirPath);
                return len;
            }
            DirectoryInfo di = new DirectoryInfo(dirPath);
            foreach (FileInfo item in di.GetFiles())
            {
                len += item.Length;
            }
            DirectoryInfo[] dis = di.GetDirectories();
            if (dis.Length > 0)
            {
                for (int i = 0; i < dis.Length; i++)
                {
                    len += GetDirectoryLength(dis[i].FullName);
                }
            }
            return len;
        }

        public static void IPJReadData(string rfid)
        {
            WriteLog1("IPJReadData", "IPJReadData", rfid);
        }
    }
}
