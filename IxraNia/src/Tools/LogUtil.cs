/*
 * Single-file asynchronous logger. LogError, LogInfo and LogRecognize stamp a message with the
 * time and a tag and enqueue it. A background thread, started by the static constructor, drains
 * the queue in batches and appends each batch to the current day's file, moving to a numbered file
 * once it reaches fileSize. All tags share one file, stored straight in the folder without a date
 * subfolder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Tools
{
    public class LogUtil
    {
        #region LOG
        public static object _lock = new object();
        /// <summary>
        /// Read once at type initialization, from the working directory current at that moment.
        /// </summary>
        public static string path = System.Environment.CurrentDirectory + "\\GWVolumeCameraLog";
        public static int fileSize = 10 * 1024 * 1024;  // 10M
        /// <summary>
        /// Items are tag, message and timestamp. The queue is the only state shared with the writer
        /// thread.
        /// </summary>
        private static ConcurrentQueue<Tuple<string, string, string>> msgQueue = new ConcurrentQueue<Tuple<string, string, string>>();

        static LogUtil()
        {
            // Runs until the process ends. An exception that escapes ends the thread, after which
            // lines are only queued.
            Thread thr = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        int process = 0;
                        List<string> listInfo = new List<string>();
                        Tuple<string, string, string> model;
                        // A pass takes no more than 10000 entries, so a big backlog is written
                        // over several passes.
                        while (msgQueue.TryDequeue(out model) && process++ < 10000)
                        {
                            // Produces timestamp, tag, message. Every tag here is at least 8
                            // characters, so PadLeft(8) leaves it as is.
                            listInfo.Add(model.Item3 + model.Item1.PadLeft(8) + model.Item2);
                        }

                        if (listInfo.Count > 0)
                        {
                            WriteFile(listInfo, CreateLogPath());
                        }
                        // Avoids a busy loop on an empty queue.
                        Thread.Sleep(1);
                    }
                }
                catch { }
            });
            thr.IsBackground = true;
            thr.Start();
        }

        /// <summary>
        /// Appends every line in one open of the file. Exceptions are swallowed, so a failed write
        /// drops that batch.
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
        /// Tries Log&lt;yyyyMMdd&gt;.txt, then _2, _3 and onwards, returning the first name that is
        /// missing or under 10485760 bytes. A full first file and no _2 gives _2.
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

        public static void LogError(string log)
        {
            msgQueue.Enqueue(new Tuple<string, string, string>("[Error] ", log, DateTime.Now.ToString("yyyy-MM-dd:HH:mm:ss:fff")));
        }

        public static void LogInfo(string log)
        {
            msgQueue.Enqueue(new Tuple<string, string, string>("[Info]  ", log, DateTime.Now.ToString("yyyy-MM-dd:HH:mm:ss:fff")));
        }

        public static void LogRecognize(string log)
        {
            msgQueue.Enqueue(new Tuple<string, string, string>("[Recognize]  ", log, DateTime.Now.ToString("yyyy-MM-dd:HH:mm:ss:fff")));
        }
        #endregion
    }
}
