using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace WeighPlugin
{
    public class WeighLog
    {
        private static string LogPath
        {
            get { return Path.Combine(Application.StartupPath, "plugins", "weigh", "log"); }
        }

        public static void WriteLog(String weigh, String op = null)
        {
            if (!Directory.Exists(LogPath))
                Directory.CreateDirectory(LogPath);
            DateTime dateTime = DateTime.Now;
            // Each day gets its own file, named yyyyMMdd.log.
            string logFile = Path.Combine(LogPath, string.Format("{0:yyyyMMdd}.log", dateTime));
            // Padding to 40 characters keeps the op text in one column. An empty op adds nothing
            // after the padding.
            string logContent = string.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}]{1}", dateTime, weigh).PadRight(40);
            if (!string.IsNullOrEmpty(op))
                logContent += op;
            File.AppendAllText(logFile, logContent + Environment.NewLine, Encoding.UTF8);
        }

        public static WeighLogFile[] GetLogFiles()
        {
            List<WeighLogFile> fileInfos = new List<WeighLogFile>();
            if (Directory.Exists(LogPath))
            {
                foreach (var file in Directory.GetFiles(LogPath, "*.log", SearchOption.AllDirectories))
                    fileInfos.Add(new WeighLogFile() { FileName = new FileInfo(file).Name, FilePath = file });
            }
            // File names are yyyyMMdd dates, so sorting by name in descending order puts the
            // newest day first. A missing folder gives an empty array.
            fileInfos.Sort((x, y) => y.FileName.CompareTo(x.FileName));
            return fileInfos.ToArray();
        }

        public static string GetLogContent(String logFile)
        {
            // A missing file gives null, not "".
            return File.Exists(logFile) ? File.ReadAllText(logFile, Encoding.UTF8) : null;
        }
    }

    public class WeighLogFile
    {
        public String FileName { get; set; }

        public String FilePath { get; set; }
    }
}
