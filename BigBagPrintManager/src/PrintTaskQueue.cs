/*
 * Serializes print jobs: callers enqueue PrintTask objects, and one background thread takes them
 * one at a time, prints each through a FastReport template and reports back through the task's
 * callback. The queue object is the lock shared by AddTask and the consumer, and AddTask starts
 * the consumer thread whenever none is alive. A task leaves the queue only after it prints
 * successfully. On any failure result the whole queue is emptied and the failing task's callback
 * gets the error text instead of its source data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Printing;
using System.Threading;
using common;

namespace BigBagPrintManager
{
    /**
     * 打印队列
     * 包含一个打印任务队列，其中另外启动一个线程用于消耗此队列
     */
    public class PrintTaskQueue
    {
        /**
         * 打印任务类
         */
        public class PrintTask
        {
            /**
             * 模板名称
             */
            public string TemplateName { get; set; }
            /**
             * 打印机
             */
            public string Printer { get; set; }
            /**
             * 数据集合
             */
            public DataSet Data { get; set; }
            /**
             * 标识ID
             */
            public string ID { get; set; }
            /**
             * 源数据信息
             */
            public object SourceData { get; set; }
            /**
             * 回调方法
             */
            public Action<object> Callback { get; set; }
        }

        //打印任务队列
        private readonly Queue<PrintTask> taskQueue;
        //打印线程
        private Thread thread;
        //打印队列单例模式
        private static readonly PrintTaskQueue ptq;

        /**
         * 打印队列不停查找，检查，消耗任务队列的数据
         */
        private void Consume()
        {
            // Runs for the thread's whole lifetime. Exceptions are logged and the loop goes on,
            // and the 50 ms sleep in finally runs on every pass, including idle passes and passes
            // that hit continue.
            while (true)
            {
                try
                {
                    PrintTask task = null;
                    // Only the peek is held under the lock, so AddTask can enqueue while the slow
                    // print runs unlocked.
                    lock (taskQueue)
                    {
                        if (taskQueue.Count > 0)
                        {
                            task = taskQueue.Peek();
                        }
                    }
                    if (task != null)
                    {
                        // The task is only peeked, so it stays at the head of the queue until it
                        // has printed. It is removed before its callback runs, so a throwing
                        // callback does not get it printed again on the next pass.
                        LogHelper.PrintWriteLog("打印队列模块=》从队列拿到一条打印任务：" + Newtonsoft.Json.JsonConvert.SerializeObject(task.Data) + "，开始模板打印");
                        // Returns "OK" on success, otherwise a message such as "超时", "打印机不可用",
                        // "模板不存在" or an exception's Message.
                        var result = PrintByTemplate(task.Data, task.TemplateName, task.ID, task.Printer);
                        if ("OK".Equals(result))
                        {
                            lock (taskQueue)
                            {
                                taskQueue.Dequeue();
                            }
                            // On success the callback receives the task's SourceData.
                            task.Callback.Invoke(task.SourceData);
                        }
                        else
                        {
                            LogHelper.PrintWriteLog("打印队列模块=》打印出错，终止打印：" + result);
                            lock (taskQueue)
                            {
                                // A failed print drops this task and every task queued behind it,
                                // so no later job prints after an error.
                                taskQueue.Clear();
                            }
                            // On failure the callback receives the error string rather than
                            // SourceData, so a callback must tell the two apart.
                            task.Callback.Invoke(result);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // If an exception comes before the dequeue or Clear, for example while
                    // serializing task.Data for the log, the task stays at the head and is tried
                    // again on the next pass.
                    LogHelper.PrintWriteLog(string.Format("打印队列模块=》消耗打印队列出现异常：{0}", ex));
                    continue;
                }
                finally
                {
                    Thread.Sleep(50);
                }
            }
        }

        /**
         * 通过模板打印
         */
        private string PrintByTemplate(DataSet ds, string templateName, string id, string printer)
        {
            var report = new FastReport.Report();
            if (!System.IO.File.Exists(templateName))
            {
                LogHelper.PrintWriteLog("打印队列模块=》模板" + templateName + "不存在");
                return "模板不存在";
            }
            // The temp copy sits beside the template and is named by the task ID, e.g.
            // "C:\t\a.frx" with id "42" gives "C:\t\42.frx". This name is later matched against
            // spooler job names.
            var tem = System.IO.Path.GetDirectoryName(templateName) + "\\" + id + System.IO.Path.GetExtension(templateName);
            try
            {
                LogHelper.PrintWriteLog("打印队列模块=》复制一个临时模板：" + tem);
                // File.Copy without overwrite throws if the target exists, so a leftover copy is
                // removed first.
                if (System.IO.File.Exists(tem))
                {
                    System.IO.File.Delete(tem);
                }

                System.IO.File.Copy(templateName, tem);
                report.Load(tem);
                LogHelper.PrintWriteLog("打印队列模块=》复制并且FastReport加载成功");
                //// 设置打印机
                report.PrintSettings.Printer = printer;
                //// 为模板注册数据源
                report.RegisterData(ds);

                // Binds each DataBand to the registered data source whose name equals the band's
                // name, so band names must match table names in the DataSet.
                foreach (var item in report.AllObjects)
                {
                    if (item is FastReport.DataBand reportData)
                    {
                        reportData.DataSource = report.GetDataSource(reportData.Name);
                        report.GetDataSource(reportData.Name).Enabled = true;
                    }
                }
                // Printing without a dialog keeps the background thread from waiting on user
                // input.
                report.PrintSettings.ShowDialog = false;
                //// 获取打印队列
                var printServer = new System.Printing.PrintServer();
                // The start time is taken before Print, so the 30-second limit below also counts
                // the time spent in Print itself.
                var start = DateTime.Now;

                LogHelper.PrintWriteLog("打印队列模块=》向模板中填充数据成功，开始打印");
                report.Print(); // 打印
                var printQueue = printServer.GetPrintQueue(report.PrintSettings.Printer);
                // The spooled job is matched by its name being equal to the temp template path. If
                // no job has that name, it has already left the queue and the print counts as done.
                var Job = printQueue.GetPrintJobInfoCollection()
                    .FirstOrDefault(x => x.Name == tem);

                if (Job != null)
                {
                    LogHelper.PrintWriteLog("打印队列模块=》从打印机获取到打印队列");
                    var status = Job.JobStatus;
                    // If any of these fault flags is set, the job is left in the spooler and the
                    // printer is reported unavailable.
                    if ((status & (PrintJobStatus.Error | PrintJobStatus.Offline | PrintJobStatus.PaperOut | PrintJobStatus.Blocked | PrintJobStatus.UserIntervention)) == PrintJobStatus.None)
                    {
                        LogHelper.PrintWriteLog("打印队列模块=》监听打印状态");
                        // Polls every 10 ms until the job with the temp name leaves the printer's
                        // queue.
                        while (printQueue.GetPrintJobInfoCollection()
                            .FirstOrDefault(x => x.Name == tem) != null)
                        {
                            if (DateTime.Now.Subtract(start).TotalMilliseconds > 30000)
                            {
                                LogHelper.PrintWriteLog("打印队列模块=》打印超时");
                                return "超时";
                            }
                            Thread.Sleep(10);
                        }
                        LogHelper.PrintWriteLog("打印队列模块=》打印成功");
                        return "OK";
                    }
                    else
                    {
                        LogHelper.PrintWriteLog("打印队列模块=》打印机不可用");
                        return "打印机不可用";
                    }
                }
                else
                {
                    LogHelper.PrintWriteLog("打印队列模块=》打印成功");
                    return "OK";
                }
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog("打印队列模块=》打印过程中出现异常：" + ex);
                return ex.Message;
            }
            finally
            {
                report.Dispose();
                // The temp copy is removed on every path after the try, including errors and
                // timeouts.
                System.IO.File.Delete(tem);
            }
        }

        /**
         * 将这个任务放入队列
         */
        public void AddTask(PrintTask task)
        {
            lock (taskQueue)
            {
                taskQueue.Enqueue(task);
                // Start runs inside the lock, so two concurrent AddTask calls cannot both create a
                // consumer thread.
                Start();
            }
        }

        /**
         * 启动队列
         */
        private void Start()
        {
            // A thread that has died is replaced by a new one running Consume.
            if ((thread == null) || !thread.IsAlive)
            {
                //如果线程未启动或没有在运行
                thread = new Thread(Consume) { IsBackground = true };
                thread.Start();
            }
        }

        /**
         * 单例模式返回这个队列
         */
        public static PrintTaskQueue GetInstance()
        {
            // Returns the instance built in the static constructor. The public constructor still
            // allows separate queues, each with its own consumer thread.
            return ptq;
        }

        public PrintTaskQueue()
        {
            taskQueue = new Queue<PrintTask>();
        }

        static PrintTaskQueue()
        {
            ptq = new PrintTaskQueue();
        }
    }
}
