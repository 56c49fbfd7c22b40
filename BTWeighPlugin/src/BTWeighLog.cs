/*
 * Appends timestamped weighing lines to one file per day under the application's
 * plugins/btweigh/log folder. It can also list those files newest first and return a file's text
 * for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace BTWeighPlugin
{
    public class BTWeighLog
    {

        /// <summary>
        /// Once this flag is set, the directory check is skipped for the rest of the process.
        /// </summary>
        private static Boolean isCreatePath = false;

        public static void WriteLog(String weigh, String op = null)
        {

            String logPath = Path.Combine(Application.StartupPath, "plugins", "btweigh", "log");
            if (!isCreatePath)
            {
                if (!Directory.Exists(logPath))
                    Directory.CreateDirectory(logPath);
                isCreatePath = true;
            }

            DateTime dateTime = DateTime.Now;
            // One file per day, named with the pattern yyyyMMdd.log.
            string logFile = Path.Combine(logPath, string.Format("{0:yyyyMMdd}.log", dateTime));
            string logContent = string.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}]{1}", dateTime, weigh);
            // The bracketed timestamp is 25 characters, so padding to 40 leaves 15 characters for
            // the weight text and lines up the op column. Longer text is not cut; it pushes op
            // further right.
            logContent = logContent.PadRight(40);
            if (!string.IsNullOrEmpty(op))
                logContent += op;
            File.AppendAllText(logFile, logContent + Environment.NewLine, Encoding.UTF8);
        }

        public static WeighLogFile[] GetLogFiles()
        {
            List<WeighLogFile> fileInfos = new List<WeighLogFile>();
            String logPath = Path.Combine(Application.StartupPath, "plugins", "btweigh", "log");
            if (Directory.Exists(logPath))
            {
                // AllDirectories also collects .log files in any subfolders.
                var logFiles = Directory.GetFiles(logPath, "*.log", SearchOption.AllDirectories);
                foreach (var file in logFiles)
                {
                    fileInfos.Add(new WeighLogFile()
                    {
                        FileName = new FileInfo(file).Name,
                        FilePath = file
                    });
                }
            }
            fileInfos.Sort(delegate (WeighLogFile x, WeighLogFile y)
            {
                // The comparison is reversed, giving descending order. Because the names are
                // fixed-width yyyyMMdd, this puts the newest day first.
                return y.FileName.CompareTo(x.FileName);
            });
            return fileInfos.ToArray();
        }

        public static string GetLogContent(String logFile)
        {
            if (File.Exists(logFile))
            {
                return File.ReadAllText(logFile, Encoding.UTF8);
            }
            // Returns null when the file does not exist, instead of throwing.
            return null;
        }
    }

    public class WeighLogFile
    {
        public String FileName { get; set; }

        public String FilePath { get; set; }
    }

}
