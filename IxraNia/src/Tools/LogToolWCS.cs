/*
 * Single-level asynchronous logger for its own log folder. The LogXxxWCS methods stamp a message
 * with the time and a tag and enqueue it. A background thread started by the static constructor
 * drains the queue, joins the lines into one batch and appends it to the current day's file,
 * moving to a numbered file once that file reaches fileSize. Unlike the per-level loggers, every
 * tag lands in the same file and the folder has no date subfolder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Tools
{
    public class LogToolWCS
    {
        #region LOG
        public static object _lock = new object();
        /// <summary>
        /// Fixed once at type initialization from the working directory at that moment.
        /// </summary>
        public static string path = System.Environment.CurrentDirectory + "\\GWVolumeCameraLogWCS";
        public static int fileSize = 10 * 1024 * 1024;  // 10M
        /// <summary>
        /// Each item holds tag, message and timestamp, with no level, since all lines share one
        /// file.
        /// </summary>
        private static ConcurrentQueue<Tuple<string, string, string>> msgQueue = new ConcurrentQueue<Tuple<string, string, string>>();


        static LogToolWCS()
        {
            // An exception escaping this loop ends the thread for good. WriteFile catches its own
            // errors, so this mainly covers CreateLogPath.
            Thread thr = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        int process = 0;
                        List<string> listInfo = new List<string>();
                        Tuple<string, string, string> model;
                        // No more than 10000 entries go into one batch, so a long backlog is split
                        // across passes.
                        while (msgQueue.TryDequeue(out model) && process++ < 10000)
                        {
                            // Output is timestamp, tag, message. The tags used here are all 8
                            // characters or longer, so PadLeft(8) adds nothing.
                            listInfo.Add(model.Item3 + model.Item1.PadLeft(8) + model.Item2);
                        }

                        if (listInfo.Count > 0)
                        {
                            WriteFile(listInfo, CreateLogPath());
                        }
                        // Keeps an empty queue from spinning the CPU.
                        Thread.Sleep(1);
                    }
                }
                catch { }
            });
            thr.IsBackground = true;
            thr.Start();
        }

        /// <summary>
        /// Appends the whole batch in one open and close of the file. Any exception is swallowed
        /// and that batch is lost.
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
        /// Walks Log&lt;yyyyMMdd&gt;.txt, Log&lt;yyyyMMdd&gt;_2.txt, _3 and so on, returning the
        /// first that is missing or under 10485760 bytes. If only the first exists and is full, _2
        /// is returned.
        /// </summary>
        public static string CreateLogPath()
        {
            int file_index = 0;
            string file_path;
            bool result = true;
            do
            {
                file_index++;
                file_path = Path.Combine(path, "Log" + DateTime.Now.ToString("yyyyMMdd") + (file_index == 1 ? "" : "_" + file_index) + ".txt");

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

        public static void LogErrorWCS(string log)
        {
            // This tag is exactly 8 characters, which matches the others' alignment.
            msgQueue.Enqueue(new Tuple<string, string, string>("[Error] ", log, DateTime.Now.ToString("yyyy-MM-dd:HH:mm:ss:fff")));
        }

        public static void LogInfoWCS(string log)
        {
            msgQueue.Enqueue(new Tuple<string, string, string>("[InfoWCS]  ", log, DateTime.Now.ToString("yyyy-MM-dd:HH:mm:ss:fff")));
        }

        public static void LogRecognizeWCS(string log)
        {
            msgQueue.Enqueue(new Tuple<string, string, string>("[Recognize]  ", log, DateTime.Now.ToString("yyyy-MM-dd:HH:mm:ss:fff")));
        }
        #endregion
    }
}
