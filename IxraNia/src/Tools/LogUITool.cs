/*
 * Asynchronous five-level logger with its own log folder. Log* calls only stamp and enqueue a
 * message. One background thread, created in the static constructor, empties the queue in passes,
 * sorts lines into one list per level and appends each list to its level's file. The folder is
 * named after the start-up date, and each level moves to a numbered file when its current file
 * reaches fileSize. Nothing here touches the UI, even though System.Windows is imported.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;

namespace Tools
{
    public class LogUITool
    {
        #region LOG
        /// <summary>
        /// The level decides the list a message joins and the level suffix in its file name. The
        /// tag text comes from the Log* method.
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
        /// Computed once when the type is initialized, so the dated folder does not change during a
        /// run. A run that crosses midnight writes new-date files into the old-date folder.
        /// </summary>
        public static string path = Environment.CurrentDirectory + "\\SyriVoUILog\\"
            + DateTime.Now.ToString("yyyy-MM-dd"); // 每天一个文件夹
        /// <summary>
        /// 10 MiB, that is 10485760 bytes. Files at or above it are skipped by CreateLogPath.
        /// </summary>
        public static int fileSize = 10 * 1024 * 1024;  // 10M
        /// <summary>
        /// Holds tag, message, timestamp and level. This queue is the only link between callers and
        /// the writer thread.
        /// </summary>
        private static ConcurrentQueue<Tuple<string, string, string, LogLevel>> msgQueue = new ConcurrentQueue<Tuple<string, string, string, LogLevel>>();

        static LogUITool()
        {
            // The loop never ends on its own. If an exception escapes it, the thread stops and
            // queued lines are no longer written.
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
                        // At most 10000 entries are sorted per pass, so a backlog is flushed over
                        // several passes.
                        while (msgQueue.TryDequeue(out model) && process++ < 10000)
                        {
                            switch (model.Item4)
                            {
                                case LogLevel.Info:
                                    // Line is timestamp, tag and message joined with no separator
                                    // after the timestamp. The shortest tag, "[Error] ", is
                                    // already 8 characters, so PadLeft(8) never pads.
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

                        // A path is chosen per non-empty list right before writing, so a file can
                        // grow past fileSize within one batch.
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
                        // Yields the CPU between passes when there is little to do.
                        Thread.Sleep(1);
                    }
                }
                catch { }
            });
            // A background thread does not hold the process open. Messages still queued when the
            // process exits are not written.
            thr.IsBackground = true;
            thr.Start();
        }

        /// <summary>
        /// Makes the directory and file if absent, appends every line through one StreamWriter and
        /// flushes. Exceptions are caught and dropped, losing that batch.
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
        /// Counts file_index up from 1 until the name is free or under fileSize. With Error,
        /// Log&lt;yyyyMMdd&gt;Error.txt is tried first, then Log&lt;yyyyMMdd&gt;_2Error.txt. If the
        /// first already holds 10485760 bytes, the second is used.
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

        public static void LogError(string log)
        {
            // The timestamp is taken when this method is called, not when the line reaches disk.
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
