/*
 * Uploads queued JSON records in the background. Producers add JObject items to the public
 * QueueException. ExceptionHandingTimeFacade starts a task that takes items one at a time, sends
 * each through HttpFacade.ExceptionHandingTimeUpload and logs the result. Each call to the facade
 * starts another consumer on the same queue.
 */
using common;
using HttpTransport;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Threading.Tasks;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;

namespace NORRAREL.Automation.Business
{
    public class ExceptionHandingTimeBLL
    {
        /// <summary>
        /// 异常匹配队列
        /// </summary>
        public static QueueHelp<JObject> QueueException = new QueueHelp<JObject>();

        /// <summary>
        /// 异常匹配队列
        /// </summary>
        public static void ExceptionHandingTimeFacade()
        {
            try
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // One HttpFacade instance is reused for every upload made by this task.
                    HttpFacade httpFacade = new HttpFacade();
                    while (true)
                    {
                        try
                        {
                            var reqHoldBags = QueueException.Dequeue();
                            if (reqHoldBags == null)
                            {
                                // An empty queue is polled every 500 ms instead of blocking.
                                Thread.Sleep(500);
                                continue;
                            }

                            //异常口分拣及匹配时长上传
                            var uploadResult = httpFacade.ExceptionHandingTimeUpload(reqHoldBags);
                            // A failed upload is only logged, and the item is not queued again, so
                            // it is not retried.
                            if (uploadResult.isSuccess)
                            {
                                LogHelper.WriteLog("异常效率时长上传成功");
                            }
                            else
                            {
                                LogHelper.WriteLog("异常效率时长上传失败，" + uploadResult.respMessage);
                            }

                        }
                        catch (Exception ex)
                        {
                            
                            // The error is logged and the loop continues with the next item.
                            LogHelper.WriteLog("异常效率时长上传异常，" + ex.Message);
                        }
                    }
                });
               
            }
            catch (Exception)
            {
               
            }
        }
    }
}
