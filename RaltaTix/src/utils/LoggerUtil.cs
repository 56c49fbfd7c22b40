using System;
using System.IO;
using System.Text;

namespace RaltaTix.utils
{
    /// <summary>
    /// 日志：按天写入程序目录下 Log\RaltaTix_yyyyMMdd.log
    /// </summary>
    public class LoggerUtil
    {
        private static readonly Lazy<LoggerUtil> _instance = new Lazy<LoggerUtil>(() => new LoggerUtil());
        public static LoggerUtil Instance { get { return _instance.Value; } }
        private readonly object locker = new object();
        private LoggerUtil() { }

        public void LogInfo(string msg)
        {
            Write("INFO", msg);
        }

        public void LogError(string msg)
        {
            Write("ERROR", msg);
        }

        public void LogError(Exception ex)
        {
            Write("ERROR", ex.ToString());
        }

        public void LogError(string msg, Exception ex)
        {
            Write("ERROR", msg + Environment.NewLine + ex);
        }

        private void Write(string level, string msg)
        {
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(dir);
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + msg + Environment.NewLine;
                lock (locker)
                {
                    File.AppendAllText(Path.Combine(dir, "RaltaTix_" + DateTime.Now.ToString("yyyyMMdd") + ".log"), line, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
