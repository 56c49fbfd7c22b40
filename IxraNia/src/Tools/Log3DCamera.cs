/*
 * Asynchronous file logger with five levels. The Log* methods only stamp a message with the time
 * and a tag and put it on a queue. A single background thread, started by the static constructor,
 * drains the queue, groups lines by level and appends each group to that level's own text file.
 * Files sit in a per-day folder fixed at first use, and a level moves to a numbered file once its
 * current one reaches fileSize. Callers never wait on disk, and lines of one level keep their
 * enqueue order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Tools
{
    public class Log3DCamera
    {
        #region LOG
        /// <summary>
        /// The level picks both the list a message is grouped into and the suffix of its file name.
        /// The tag text is set separately by each Log* method.
        /// </summary>
        public enum LogLevel
        {
            Info,
            Error,
            Camera,
            Recognize,
            Debug
        }

        public static object _lock = new object();
        /// <summary>
        /// Evaluated once at type initialization, so the folder keeps the start-up date for the
        /// whole run. File names use the current date each time, so after midnight new files get
        /// the new date but stay in the first day's folder.
        /// </summary>
        public static string path = System.Environment.CurrentDirectory + "\\GWVolumeCameraLog\\"
            + DateTime.Now.ToString("yyyy-MM-dd"); // 每天一个文件夹
        /// <summary>
        /// 10485760 bytes. A file of this size or larger counts as full in CreateLogPath.
        /// </summary>
        public static int fileSize = 10 * 1024 * 1024;  // 10M
        /// <summary>
        /// Each item holds tag, message, timestamp and level. This queue is the only state shared
        /// between callers and the writer thread.
        /// </summary>
        private static ConcurrentQueue<Tuple<string, string, string, LogLevel>> msgQueue = new ConcurrentQueue<Tuple<string, string, string, LogLevel>>();

        static Log3DCamera()
        {
            // The loop runs for the life of the process. An exception that escapes it ends the
            // thread, and later messages are only queued, not written.
            Thread thr = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        int process = 0;
                        List<string> listInfo = new List<string>();
                        List<string> listError = new List<string>();
                        List<string> listCamera = new List<string>();
                        List<string> listRecoginze = new List<string>();
                        List<string> listDebug = new List<string>();
                        Tuple<string, string, string, LogLevel> model;
                        // At most 10000 entries are grouped per pass, so a large backlog is
                        // written in several batches.
                        while (msgQueue.TryDequeue(out model) && process++ < 10000)
                        {
                            switch (model.Item4)
                            {
                                case LogLevel.Info:
                                    // The line is timestamp, then tag, then message, with no
                                    // separator after the timestamp. Every tag used here is at
                                    // least 8 characters ("[Error] " is exactly 8), so PadLeft(8)
                                    // leaves it unchanged.
                                    listInfo.Add(model.Item3 + model.Item1.PadLeft(8) + model.Item2);
                                    break;
                                case LogLevel.Error:
                                    listError.Add(model.Item3 + model.Item1.PadLeft(8) + model.Item2);
                                    break;
                                case LogLevel.Camera:
                                    listCamera.Add(model.Item3 + model.Item1.PadLeft(8) + model.Item2);
                                    break;
                                case LogLevel.Recognize:
                                    listRecoginze.Add(model.Item3 + model.Item1.PadLeft(8) + model.Item2);
                                    break;
                                case LogLevel.Debug:
                                    listDebug.Add(model.Item3 + model.Item1.PadLeft(8) + model.Item2);
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Each non-empty list asks for a path only at this point, so one batch may
                        // push a file past fileSize before the next check.
                        if (listInfo.Count > 0)
                        {
                            WriteFile(listInfo, CreateLogPath(LogLevel.Info));
                        }

                        if (listError.Count > 0)
                        {
                            WriteFile(listError, CreateLogPath(LogLevel.Error));
                        }

                        if (listCamera.Count > 0)
                        {
                            WriteFile(listCamera, CreateLogPath(LogLevel.Camera));
                        }

                        if (listRecoginze.Count > 0)
                        {
                            WriteFile(listRecoginze, CreateLogPath(LogLevel.Recognize));
                        }

                        if (listDebug.Count > 0)
                        {
                            WriteFile(listDebug, CreateLogPath(LogLevel.Debug));
                        }
                        Thread.Sleep(1);
                    }
                }
                catch { }
            });
            // Being a background thread, it does not keep the process alive, and entries still
            // queued at exit are not written.
            thr.IsBackground = true;
            thr.Start();
        }

        /// <summary>
        /// Makes the folder and an empty file if missing, then appends all lines and flushes once.
        /// Every exception is swallowed, so a failed write loses that batch without notice.
        /// </summary>
        public static void WriteFile(List<string> list, string path)
        {
            try
            {
                #region 创建目录
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                #endregion

                #region 创建文件
                if (!File.Exists(path))
                {
                    using (FileStream file_stream = new FileStream(path, System.IO.FileMode.Create)) file_stream.Close();
                }
                #endregion

                #region 写数据
                using (FileStream file_stream = new FileStream(path, System.IO.FileMode.Append, System.IO.FileAccess.Write))
                {
                    using (StreamWriter sw = new StreamWriter(file_stream))
                    {
                        list.ForEach((string item) =>
                        {
                            sw.WriteLine(item);
                        });
                        sw.Flush();
                    }
                    file_stream.Close();
                }
                #endregion
            }
            catch { }
        }

        /// <summary>
        /// Tries index 1, 2, 3 and so on until a file is missing or smaller than fileSize. Index 1
        /// has no suffix. For Info the names run Log&lt;yyyyMMdd&gt;Info.txt, then
        /// Log&lt;yyyyMMdd&gt;_2Info.txt. If the first is 10485760 bytes and the second 4000, the
        /// second is returned.
        /// </summary>
        public static string CreateLogPath(LogLevel level)
        {
            int file_index = 0;
            string file_path;
            bool result = true;
            do
            {
                file_index++;
                file_path = Path.Combine(path, "Log" + DateTime.Now.ToString("yyyyMMdd") + (file_index == 1 ? "" : "_" + file_index) + level.ToString() + ".txt");

                if (File.Exists(file_path))
                {
                    FileInfo file_info = new FileInfo(file_path);
                    if (file_info.Length < fileSize)
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            } while (result);
            return file_path;
        }

        /// <summary>
        /// The timestamp, to the millisecond, is taken here at call time, not when the thread
        /// writes the line.
        /// </summary>
        public static void LogError(string log)
        {
            msgQueue.Enqueue(new Tuple<string, string, string, LogLevel>("[Error] ", log, DateTime.Now.ToString("yyyy-MM-dd:HH:mm:ss:fff"), LogLevel.Error));
        }

        public static void LogInfo(string log)
        {
            msgQueue.Enqueue(new Tuple<string, string, string, LogLevel>("[Info]  ", log, DateTime.Now.ToString("yyyy-MM-dd:HH:mm:ss:fff"), LogLevel.Info));
        }

        public static void LogRecognize(string log)
        {
            msgQueue.Enqueue(new Tuple<string, string, string, LogLevel>("[Recognize]  ", log, DateTime.Now.ToString("yyyy-MM-dd:HH:mm:ss:fff"), LogLevel.Recognize));
        }

        public static void LogCamera(string log)
        {
            msgQueue.Enqueue(new Tuple<string, string, string, LogLevel>("[Camera]  ", log, DateTime.Now.ToString("yyyy-MM-dd:HH:mm:ss:fff"), LogLevel.Camera));
        }

        public static void LogDebug(string log)
        {
            msgQueue.Enqueue(new Tuple<string, string, string, LogLevel>("[Debug]  ", log, DateTime.Now.ToString("yyyy-MM-dd:HH:mm:ss:fff"), LogLevel.Debug));
        }
        #endregion
    }
}
