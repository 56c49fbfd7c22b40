using HttpTransport;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using common;

namespace PackagePrint
{
    /// <summary>
    /// Process-wide print queue: tasks run strictly one at a time, in enqueue order, on a single
    /// background thread started on demand.
    /// </summary>
    public class PrintTaskQueue
    {
        /// <summary>
        /// 打印任务
        /// </summary>
        public class PrintTask
        {
            /// <summary>
            /// 模板文件
            /// </summary>
            private string templateName;
            public string TemplateName
            {
                get { return templateName; }
                set { templateName = value; }
            }
            /// <summary>
            /// 打印机名称
            /// </summary>
            private string printer;
            public string Printer
            {
                get { return printer; }
                set { printer = value; }
            }
            /// <summary>
            /// 数据集合
            /// </summary>
            private System.Data.DataSet data;
            public System.Data.DataSet Data
            {
                get { return data; }
                set { data = value; }
            }
            /// <summary>
            /// 使用一个临时的模板文件进行打印
            /// </summary>
            private string iD;
            public string ID
            {
                get { return iD; }
                set { iD = value; }
            }
            /// <summary>
            /// 原始数据
            /// </summary>
            private object sourceData;
            public object SourceData
            {
                get { return sourceData; }
                set { sourceData = value; }
            }
            /// <summary>
            /// 回调函数
            /// </summary>
            private Action<object> callback;
            public Action<object> Callback
            {
                get { return callback; }
                set { callback = value; }
            }
        }
        private readonly Queue<PrintTask> taskQueue; //打印队列
        private Thread thread;                       //工作线程
        private static readonly PrintTaskQueue ptq;  //唯一实例

        /// <summary>
        /// 消耗打印队列
        /// </summary>
        private void Consume()
        {
            LogHelper.PrintWriteLog("****打印队列消耗线程启动****");
            while (true)
            {
                PrintTask task = null;
                try
                {
                    if (PendingCount() > 0)
                    {
                        // Peek rather than Dequeue, so the task stays at the head while it prints
                        // and is removed only once printing returns.
                        lock (taskQueue) task = taskQueue.Peek();
                        //获取队列的顶部
                        LogHelper.PrintWriteLog("打印队列模块=》从队列拿到一条打印任务：" + JsonConvert.SerializeObject(task.Data) + "，开始模板打印");
                        string result = PrintByTemplate(task.Data, task.TemplateName, task.ID, task.Printer);
                        // PrintByTemplate returns "OK" on success; any other string is an error
                        // message or "模板不存在".
                        if ("OK".Equals(result))
                        {
                            //打印成功后删除
                            lock (taskQueue) taskQueue.Dequeue();
                            // A throwing callback is logged here so it cannot escape to the outer
                            // catch after the task was already removed.
                            try
                            {
                                //回调函数
                                task.Callback(task.SourceData);
                            }
                            catch (Exception e)
                            {
                                LogHelper.Error("task.Callback data:" + JsonConvert.SerializeObject(task.SourceData), e);
                            }
                        }
                        else
                        {
                            LogHelper.PrintWriteLog("打印队列模块=》打印出错，终止打印：" + result);
                            // On failure the task is removed as well, so it does not block every
                            // task behind it.
                            lock (taskQueue) taskQueue.Dequeue();
                            task.Callback(result);
                        }
                    }
                }
                catch (Exception e)
                {
                    LogHelper.PrintWriteLog(string.Format("打印队列模块=》消耗打印队列出现异常：{0}", e));
                }
                finally
                {
                    // Runs after every pass, including an empty queue, so the idle loop polls
                    // every 50 ms instead of spinning.
                    Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// 使用模板和数据打印
        /// </summary>
        /// <param name="ds">数据集合</param>
        /// <param name="templateName">模板文件</param>
        /// <param name="printer">打印机名称</param>
        /// <returns></returns>
        public static string PrintByTemplate(System.Data.DataSet ds, string templateName, string id, string printer)
        {
            FastReport.Report report = new FastReport.Report();                     //报表模块
            if (!File.Exists(templateName))
            {
                LogHelper.PrintWriteLog("打印队列模块=》模板" + templateName + "不存在");
                return "模板不存在";
            }
            // Example: template "C:\t\label.frx" with id "A123" gives "C:\t\A123.frx" in the same
            // folder.
            string templgteFilename = null; //使用[运单号].frp来作为临时的模板文件
            if (!string.IsNullOrEmpty(id))
            {
                templgteFilename = Path.Combine(Path.GetDirectoryName(templateName), id + Path.GetExtension(templateName));
            }
            try
            {
                ///因为FastReport一个模块只能调用一次打印功能，所以改用模板=》复制模板到临时目录，
                ///然后在这个文件上进行修改，填入内容。如果这个id没有模板，
                ///则使用原来的模板==》不用改变，使用系统自带的模板填充一下。
                if (!string.IsNullOrEmpty(templgteFilename))
                {
                    LogHelper.PrintWriteLog("打印队列模块=》复制一个临时模板：" + templgteFilename);
                    if (File.Exists(templgteFilename))
                    {
                        // A file left behind for the same id is replaced; File.Copy without
                        // overwrite would throw if it still existed.
                        File.Delete(templgteFilename);
                    }
                    //基于一个模板来修改
                    File.Copy(templateName, templgteFilename);
                    //加载这个模板
                    report.Load(templgteFilename);
                }
                else
                {
                    report.Load(templateName);
                }
                LogHelper.PrintWriteLog("打印队列模块=》复制并且FastReport加载成功");
                report.PrintSettings.Printer = printer;
                report.RegisterData(ds);
                foreach (FastReport.Base current in report.AllObjects)
                {
                    var dataBand = current as FastReport.DataBand;
                    if (dataBand != null)
                    {
                        // Binds each data band to the registered table whose name equals the
                        // band's name, so band names must match DataSet table names.
                        dataBand.DataSource = report.GetDataSource(dataBand.Name);
                        // Throws when no table matches the band name; the catch below turns that
                        // into the returned error text.
                        report.GetDataSource(dataBand.Name).Enabled = true;
                    }
                }
                //设置不显示打印窗口
                report.PrintSettings.ShowDialog = false;
                DateTime dtt = DateTime.Now;
                LogHelper.PrintWriteLog("打印队列模块=》向模板中填充数据成功，开始打印");
                report.Print();
                return "OK";
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog("打印队列模块=》打印过程中出现异常：" + ex);
                // The exception message becomes the error string passed to the task callback.
                return ex.Message;
            }
            finally
            {
                report.Dispose();
                //删除临时文件
                if (File.Exists(templgteFilename))
                {
                    File.Delete(templgteFilename);
                }
            }
        }
        public static PrintTaskQueue GetInstance()
        {
            return ptq;
        }

        private int PendingCount()
        {
            lock (taskQueue)
            {
                return taskQueue.Count;
            }
        }

        /// <summary>
        /// 添加打印任务并打印
        /// </summary>
        /// <param name="task"></param>
        public void AddTask(PrintTask task)
        {
            lock (taskQueue) taskQueue.Enqueue(task);
            // Enqueue happens on the caller's thread while Consume reads from the worker; Queue<T>
            // itself does no locking.
            Start();
        }

        /// <summary>
        /// 消耗打印队列线程启动
        /// </summary>
        private void Start()
        {
            // A worker that has died is replaced; a live one picks up the new task on its next
            // poll.
            if (thread == null || !thread.IsAlive)
            {
                // Background thread, so the endless Consume loop does not keep the process alive
                // after the form closes.
                thread = new Thread(Consume) { IsBackground = true };
                thread.Start();
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintTaskQueue()
        {
            taskQueue = new Queue<PrintTask>();
        }
        /// <summary>
        /// The static constructor creates the single shared instance returned by GetInstance.
        /// </summary>
        static PrintTaskQueue()
        {
            ptq = new PrintTaskQueue();
        }

    }
}
