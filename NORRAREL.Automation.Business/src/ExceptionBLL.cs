/*
 * Uploads queued exception reports to the server on a background task. Producers put
 * ExceptionEntity items into QueueException. ExceptionFacade starts one endless loop that takes an
 * item, classifies its waybill number through the code-check service to get expType, and builds an
 * unusual-express request. The request is filled with the local MAC and IPv4 addresses and the
 * current user's org and user codes, then sent, and the outcome is logged. Calling ExceptionFacade
 * again starts a second loop that reads from the same shared queue.
 */
using System;

using common;
using Global;
using HttpTransport;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;

namespace NORRAREL.Automation.Business
{
    public class ExceptionBLL
    {
        /// <summary>
        /// This queue is shared between the code that adds items and the upload loop, and the loop
        /// treats a null from Dequeue as an empty queue.
        /// </summary>
        public static QueueHelp<ExceptionEntity> QueueException = new QueueHelp<ExceptionEntity>();

        public static void ExceptionFacade()
        {
            try
            {
                var oprTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    while (true)
                    {
                        try
                        {
                            //节省CPU资源
                            var exceptionModel = ExceptionBLL.QueueException.Dequeue();
                            // An empty queue gives null, so the loop waits 500 ms before polling
                            // again instead of spinning the CPU.
                            if (exceptionModel == null)
                            {
                                System.Threading.Thread.Sleep(500);
                                continue;
                            }
                            // expType stays empty when the waybill number is empty, contains "_",
                            // fails the check, or comes back with an unknown type. A CODE0002
                            // result gives "20" and a CODE0001 result gives "10".
                            var expType = string.Empty;
                            // Numbers that contain an underscore are not sent for classification.
                            if (!string.IsNullOrEmpty(exceptionModel.waybillNo) && !exceptionModel.waybillNo.Contains("_"))
                            {
                                CheckResult checkResult = NORRARELHttpTransport.CheckCodesAndType(new string[] { exceptionModel.waybillNo }, null, null);
                                if (checkResult.ResultCode == "200")
                                {
                                    if (checkResult.Type == "CODE0002")
                                        expType = "20";
                                    else if (checkResult.Type == "CODE0001")
                                        expType = "10";
                                }
                            }

                            // The entry's cqNumber is sent as containerNo, and the three Extend
                            // values are copied through unchanged.
                            var request = new BaseUnusualExpressRequest<UnusualExpressRequest>()
                            {
                                devMac = GlobalConfig.LocalMac,
                                devType = exceptionModel.devType,
                                orgCode = ServiceConfigHelper.CurrentUserInfo.orgCode,
                                bussinessType = exceptionModel.bussinessType,
                                userCode = ServiceConfigHelper.CurrentUserInfo.userCode,
                                operationTableMac = GlobalConfig.LocalMacIPv4,
                                body = new UnusualExpressRequest()
                                {
                                    waybillNo = exceptionModel.waybillNo,
                                    unusualCode = exceptionModel.unusualCode,
                                    unusualMsg = exceptionModel.unusualMsg,
                                    optTime = exceptionModel.optTime,
                                    opCode = exceptionModel.opCode,
                                    containerNo = exceptionModel.cqNumber,
                                    expType = expType,
                                    extend1 = exceptionModel.Extend1,
                                    extend2 = exceptionModel.Extend2,
                                    extend3 = exceptionModel.Extend3
                                }
                            };
                            var result = new HttpFacade().UnusualExpress(request);
                            // A failed upload is only logged with the server's message, and the
                            // entry is not re-queued.
                            if (result.isSuccess)
                            {
                                LogHelper.WriteLog("异常信息上传成功", "");
                            }
                            else
                            {
                                LogHelper.WriteLog("异常信息上传失败，" + result.respMessage, "");
                            }

                        }
                        catch (Exception ex)
                        {
                            // Errors here are logged and the loop goes on to the next entry; the
                            // outer catch only sees errors from starting the task, not from inside
                            // it.
                            LogHelper.WriteLog("异常信息上传失败，" + ex.Message, "");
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
