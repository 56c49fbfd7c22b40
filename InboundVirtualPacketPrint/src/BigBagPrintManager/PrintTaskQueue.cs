/*
 * Runs print jobs one at a time on a single background thread. Callers enqueue PrintTask objects
 * on the shared instance, and Consume takes the head task, fills its FastReport template with the
 * task's DataSet, sends it to the named printer and waits for the Windows print queue to drain. A
 * task stays at the head of the queue while it prints and is removed only after success, after
 * which its callback gets the SourceData. On any failure the whole queue is cleared and the
 * callback gets the error text instead, so pending tasks are dropped and their callbacks are never
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Data;
using FastReport;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Collections;
using Newtonsoft.Json;

namespace BigBagPrintManager
{
    public class PrintTaskQueue
    {
        /// <summary>
        /// Shared between AddTask callers and the consumer thread; every read and change of it
        /// happens under a lock on this queue.
        /// </summary>
        private readonly Queue<PrintTask> taskQueue = new Queue<PrintTask>();
        private Thread thread;

        /// <summary>
        /// Loops forever, and the 50 ms sleep in finally runs after every pass, including empty
        /// passes and ones that threw.
        /// </summary>
        private void Consume()
        {
            while (true)
            {
                try
                {
                    PrintTask task = null;
                    lock (taskQueue)
                    {
                        if (taskQueue.Count > 0)
                        {
                            // Peek rather than Dequeue, so the task remains queued while it prints
                            // and tasks added meanwhile line up behind it.
                            task = taskQueue.Peek();
                        }
                    }
                    if (task != null)
                    {
                        common.LogHelper.PrintWriteLog($"打印队列模块=》从队列拿到一条打印任务：{JsonConvert.SerializeObject(task.Data)}，开始模板打印");
                        string code = PrintByTemplate(task.Data, task.TemplateName, task.ID, task.Printer);
                        if ("OK".Equals(code))
                        {
                            lock (taskQueue)
                            {
                                taskQueue.Dequeue();
                            }
                            // The callback runs on this consumer thread after the lock is
                            // released; if it throws, the exception is caught and logged below.
                            task.Callback(task.SourceData);
                        }
                        else
                        {
                            common.LogHelper.PrintWriteLog("打印队列模块=》打印出错，终止打印：" + code);
                            lock (taskQueue)
                            {
                                // Clearing drops every task still waiting, including ones queued
                                // while this one printed; only the failing task's callback is
                                // called.
                                taskQueue.Clear();
                            }
                            task.Callback(code);
                        }
                    }
                }
                catch (Exception ex)
                {
                    common.LogHelper.PrintWriteLog($"打印队列模块=》消耗打印队列出现异常：{ex}");
                }
                finally
                {
                    Thread.Sleep(50);
                }
            }


        }

        /// <summary>
        /// Returns "OK" on success; any other value is a message that Consume treats as failure and
        /// passes to the callback.
        /// </summary>
        private string PrintByTemplate(DataSet ds, string templateName, string id, string printer)
        {
            Report report = new Report();
            if (!File.Exists(templateName))
            {
                common.LogHelper.PrintWriteLog($"打印队列模块=》模板{templateName}不存在");
                return "模板不存在";
            }
            // The temporary copy sits next to the template and is named by the task ID, e.g.
            // C:\t\label.frx with ID 42 gives C:\t\42.frx; the print job is later matched by this
            // exact name.
            string tempName = Path.GetDirectoryName(templateName) + @"\" + id + Path.GetExtension(templateName);
            try
            {
                common.LogHelper.PrintWriteLog($"打印队列模块=》复制一个临时模板：{tempName}");
                if (File.Exists(tempName))
                {
                    File.Delete(tempName);
                }
                File.Copy(templateName, tempName);
                report.Load(tempName);
                common.LogHelper.PrintWriteLog($"打印队列模块=》复制并且FastReport加载成功");
                report.PrintSettings.Printer = printer;
                report.RegisterData(ds);
                // Each DataBand is bound to the registered data source whose name equals the
                // band's name, so the DataSet tables must carry the band names.
                foreach (object obj in report.AllObjects)
                {
                    if (obj is FastReport.DataBand)
                    {
                        FastReport.DataBand db = (FastReport.DataBand)obj;
                        db.DataSource = report.GetDataSource(db.Name);
                        report.GetDataSource(db.Name).Enabled = true;
                    }
                }
                report.PrintSettings.ShowDialog = false;
                var server = new PrintServer();
                // Taken before Print, so the 30-second limit below also counts the time spent
                // spooling.
                var time = DateTime.Now;
                common.LogHelper.PrintWriteLog($"打印队列模块=》向模板中填充数据成功，开始打印");
                report.Print();
                // The job is looked up only once. If it is not found, it has already left the
                // queue and the result is success.
                var job = server.GetPrintQueue(report.PrintSettings.Printer).GetPrintJobInfoCollection().FirstOrDefault(x => x.Name == tempName);
                if (job != null)
                {
                    common.LogHelper.PrintWriteLog($"打印队列模块=》从打印机获取到打印队列");
                    // Any of these status flags on the job counts as failure; the job is left in
                    // the printer queue.
                    if ((job.JobStatus & (PrintJobStatus.Error | PrintJobStatus.Offline | PrintJobStatus.PaperOut | PrintJobStatus.Blocked | PrintJobStatus.UserIntervention)) != PrintJobStatus.None)
                    {
                        common.LogHelper.PrintWriteLog($"打印队列模块=》打印机不可用");
                        return "打印机不可用";
                    }
                    else
                    {
                        common.LogHelper.PrintWriteLog($"打印队列模块=》监听打印状态");
                        // Polls every 10 ms, re-reading the queue each time, until no job with the
                        // temporary name remains.
                        while (server.GetPrintQueue(report.PrintSettings.Printer).GetPrintJobInfoCollection().FirstOrDefault(x => x.Name == tempName) != null)
                        {
                            if (DateTime.Now.Subtract(time).TotalMilliseconds > 30000)
                            {
                                common.LogHelper.PrintWriteLog($"打印队列模块=》打印超时");
                                return "超时";
                            }
                            Thread.Sleep(10);
                        }
                        common.LogHelper.PrintWriteLog($"打印队列模块=》打印成功");
                        return "OK";
                    }
                }
                else
                {
                    common.LogHelper.PrintWriteLog($"打印队列模块=》打印成功");
                    return "OK";
                }
            }
            catch (Exception ex)
            {
                common.LogHelper.PrintWriteLog($"打印队列模块=》打印过程中出现异常：{ex}");
                return ex.Message;
            }
            finally
            {
                // Runs on every path after the template check, so the temporary copy is deleted
                // even after a timeout or an exception.
                report.Dispose();
                File.Delete(tempName);
            }
        }
        /// <summary>
        /// The single shared instance; its consumer thread starts on the first AddTask.
        /// </summary>
        private static readonly PrintTaskQueue ptq = new PrintTaskQueue();
        public static PrintTaskQueue GetInstance()
        {
            return ptq;
        }
        public void AddTask(PrintTask task)
        {
            lock (taskQueue)
            {
                taskQueue.Enqueue(task);
                // Called inside the lock so two concurrent AddTask calls cannot both see no live
                // thread and start two consumers.
                Start();
            }
        }

        void Start()
        {
            // Consume never returns by itself, so a new thread is created only the first time or
            // after the previous one has died.
            if (thread == null || !thread.IsAlive)
            {
                thread = new Thread(Consume);
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// ID names the temporary template file, and SourceData is handed back to Callback on
        /// success.
        /// </summary>
        public class PrintTask
        {
            public string TemplateName { get; set; }
            public string Printer { get; set; }
            public DataSet Data { get; set; }
            public string ID { get; set; }
            public object SourceData { get; set; }
            public Action<object> Callback { get; set; }
        }
    }
}
