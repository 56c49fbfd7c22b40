/*
 * Drives label reprinting for a browser page that calls in through CefSharp. The page registers
 * three callbacks, then calls SearchPrintData with a scanned code, which queries bag info and
 * hands the raw response back through the given callback. The page then calls SubmitPrintData with
 * that response. It queries again using the cached _code, picks the virtual or normal label path
 * in C_PackageReprint, and on success calls AddDataHistory. AddDataHistory uploads a print record
 * and pushes the updated history list to the page. The callbacks, _code, the history list and the
 * index counter are state shared across calls, so SubmitPrintData relies on a prior
 * SearchPrintData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CefSharp;
using common;
using Global;
using HttpTransport;
using Newtonsoft.Json;
using NORRAREL.Automation.Model.HttpModel;

namespace PackageRePrint
{
    /// <summary>
    /// 界面调用的最终的类
    /// </summary>
    public class PackageReprintCore
    {
        #region 界面调用者的js接口对象

        //缓存界面的错误信息
        IJavascriptCallback errorMessageCallback;

        //缓存界面的反馈信息的回调对象
        IJavascriptCallback showListCallback;
        //禁止打印回调
        IJavascriptCallback disablePrintCallback;

        //缓存数据

        List<DataHistoryModel> dataHistoryModels = new List<DataHistoryModel>();

        //索引
        int index = 1;

        /// <summary>
        /// Only the most recently registered callback is kept; registering again replaces the
        /// earlier one.
        /// </summary>
        public void regist_errormessage(CefSharp.IJavascriptCallback callback)
        {
            // A null callback is accepted, because every use of errorMessageCallback goes through
            // ?. and error messages are then simply not shown.
            errorMessageCallback = callback;
        }

        /// <summary>
        /// 记录包签补打历史数据
        /// </summary>
        /// <param name="callback"></param>
        public void regist_reprintList(IJavascriptCallback callback)
        {
            // This callback receives the whole history list, up to 50 entries, from AddDataHistory
            // after each successful print.
            showListCallback = callback;
        }
        /// <summary>
        ///  禁止已补打的面单号
        /// </summary>
        public void regist_disableprint(IJavascriptCallback callback)
        {
            // This callback is invoked with an empty argument array, and only when the upload
            // after a successful print returns "000".
            disablePrintCallback = callback;
        }

        /// <summary>
        /// The code from the last scan. SubmitPrintData queries again with this value, not with the
        /// waybill number of the object it was given.
        /// </summary>
        string _code = "";

        /// <summary>
        /// 查询进出港补打包签详情
        /// </summary>
        /// <param name="scanObject"></param>
        /// <returns></returns>
        public string SearchPrintData(dynamic scanObject, IJavascriptCallback callback)
        {
            try
            {
                // Length and the indexer are resolved at run time, so input without them throws a
                // binder exception that the catch turns into a returned message; only the first
                // element is used.
                dynamic val = scanObject;
                // A null or empty scan array returns a message without querying or calling the
                // callback.
                if ((val != null) && (val.Length > 0))
                {
                    // This overwrites the cached code on every scan, so a later SubmitPrintData
                    // always checks the most recent scan, whatever response object the page
                    // submits.
                    _code = val[0];
                }
                else
                {
                    return "包签补打:请正确输入条码";
                }
                LogHelper.PrintWriteLog("包签补打" + _code + "查询条码");
                // Only waybillNo carries the scanned code, and every other field is sent as an
                // empty string.
                var request = new QueryBagInfoRequest
                {
                    waybillNo = _code,
                    channel = "",
                    createOrgCode = "",
                    createOrgName = "",
                    createUserCode = "",
                    createUserName = "",
                    expireDatetime = "",
                    opOrgType = "",
                    packageName = "",
                    packageType = "",
                    printSequence = "",
                    printTime = "",
                    productType = "",
                    takeApartOrgCode = "",
                    takeApartOrgName = "",
                    uploadTime = "",
                    ext1 = "",
                    ext2 = "",
                    ext3 = "",
                    ext4 = ""
                };

                var httpFacade = new HttpFacade();
                // The response is read directly for respcode and then passed whole to the page
                // callback.
                var task = httpFacade.QueryBagInfo(request);
                // Only "000" is treated as success. Failure is only logged, and the page receives
                // the response either way.
                if (task.respcode == "000")
                {
                    // If a "000" response has null data, this line throws, the catch returns the
                    // exception text, and the page callback is never called.
                    LogHelper.PrintWriteLog("包签补打条码:" + _code + ",查询结束:" + task.respMessage + "，查询到的包签号为:" + task.data.waybillNo);
                }
                else
                {
                    LogHelper.PrintWriteLog("包签补打条码:" + _code + ",查询异常:" + task.respMessage);
                }
                // ExecuteAsync is not awaited, so the method returns before the page has handled
                // the result.
                callback?.ExecuteAsync(new object[] { task });

                return "";
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog(string.Format("包签补打条码:查询异常结束:{0}", ex));
                // The returned string embeds the full exception text, stack trace included, rather
                // than only its message.
                return "包签补打:" + ex;
            }
        }


        /// <summary>
        ///获得查询到包签号以后进行打印
        /// </summary>
        /// <param name="codeObject"></param>
        /// <returns></returns>
        public string SubmitPrintData(QueryBagInfoResponse codeObject, IJavascriptCallback callback)
        {
            // res is never reassigned, so every path returns an empty string and outcomes reach
            // the page only through callbacks.
            string res = "";
            try
            {
                // The callback passed here is used only for this null case. All other outcomes go
                // through errorMessageCallback.
                if (codeObject == null)
                {
                    LogHelper.PrintWriteLog("包签补打打印对象为空，或者数组中数量为0");
                    callback?.ExecuteAsync(new object[] { "包签补打未接受到数据" });
                    return "";
                }

                // 不管是不是虚拟包签全部写熬成赠单的形式 再一次查询包签 验证包签是否为可补打状态
                var request = new QueryBagInfoRequest
                {
                    waybillNo = _code,
                    channel = "",
                    createOrgCode = "",
                    createOrgName = "",
                    createUserCode = "",
                    createUserName = "",
                    expireDatetime = "",
                    opOrgType = "",
                    packageName = "",
                    packageType = "",
                    printSequence = "",
                    printTime = "",
                    productType = "",
                    takeApartOrgCode = "",
                    takeApartOrgName = "",
                    uploadTime = "",
                    ext1 = "",
                    ext2 = "",
                    ext3 = "",
                    ext4 = ""
                };

                var httpFacade = new HttpFacade();
                // This second query checks that the bag can still be reprinted, and any respcode
                // other than "000" stops before anything is printed.
                var checkResult = httpFacade.QueryBagInfo(request);
                if (checkResult.respcode != "000")
                {
                    LogHelper.PrintWriteLog("包签补打接口返回不进行打印：" + checkResult.respMessage);
                    errorMessageCallback?.ExecuteAsync(new object[] { "包签补打" + codeObject.waybillNo + "未打印,原因是:" + checkResult.respMessage });
                    return "";
                }
                // A new instance is created per call, so its IsPrinting flag is local to this
                // submission.
                C_PackageReprint rePrint = new C_PackageReprint();
                // An empty or null waybillNo prints nothing and reports nothing.
                if (!string.IsNullOrEmpty(codeObject.waybillNo))
                {
                    // A code starting with "HB" (any case) with a length of 15 or 19 is printed as
                    // a virtual label. Any other code, including other HB lengths, falls through
                    // to the normal label path.
                    if (codeObject.waybillNo.Length > 2 && codeObject.waybillNo.Substring(0, 2).ToUpper() == "HB")
                    {
                        // For example, "HB" followed by 13 characters (length 15) prints as
                        // virtual, while "hb" followed by 15 characters (length 17) skips this
                        // block and prints as a normal label.
                        if (codeObject.waybillNo.Length == 15 || codeObject.waybillNo.Length == 19)
                        {
                            LogHelper.PrintWriteLog("包签补打为虚拟包签，" + codeObject.waybillNo + "，即将开始打印");
                            // The virtual path builds the label from createOrgName, ext1, ext2 and
                            // the take-apart org fields of the response.
                            var resultVPPrint = rePrint.InboundVirtualPacketPrint(codeObject);
                            if (resultVPPrint.Result == true)
                            {
                                // Upload and history happen only after a successful print, so a
                                // failed print is neither uploaded nor listed.
                                AddDataHistory(codeObject);
                                LogHelper.PrintWriteLog("虚拟包签补打" + codeObject.waybillNo + "打印结束");
                            }
                            else
                            {
                                errorMessageCallback?.ExecuteAsync(new object[] { "虚拟包签补打" + codeObject.waybillNo + "未打印,原因是:" + resultVPPrint.Message });
                                LogHelper.PrintWriteLog("虚拟包签补打" + codeObject.waybillNo + "未打印,原因是:" + resultVPPrint.Message);
                            }
                            // This returns whatever the virtual print result, so a virtual label
                            // never falls through to the normal path.
                            return "";
                        }
                    }
                    LogHelper.PrintWriteLog("包签补打为普通包签，" + codeObject.waybillNo + "，即将开始打印");
                    // The normal path picks its template from packageType, productType and
                    // paperSize of the same response.
                    var packetResult = rePrint.PacketPrint(codeObject);
                    if (packetResult.Result == true)
                    {
                        AddDataHistory(codeObject);
                        LogHelper.PrintWriteLog("包签补打" + codeObject.waybillNo + "打印结束");
                    }
                    else
                    {
                        errorMessageCallback?.ExecuteAsync(new object[] { "包签补打" + codeObject.waybillNo + "未打印,原因是:" + packetResult.Message });
                        LogHelper.PrintWriteLog("包签补打" + codeObject.waybillNo + "未打印,原因是:" + packetResult.Message);
                    }
                }
                return "";
            }
            catch (Exception ex)
            {
                // codeObject can be null at this point only in theory, so ?. keeps the message
                // from throwing.
                errorMessageCallback?.ExecuteAsync(new object[] { string.Format("进出港包签补打{0}未打印,原因是:{1}", codeObject?.waybillNo, ex) });
                return res;
            }
        }

        /// <summary>
        /// 上传进出港包签数据
        /// </summary>
        /// <param name="codeObject"></param>
        /// <returns></returns>
        public bool UploadLabel(QueryBagInfoResponse codeObject)
        {
            // Creating org code and name come from the logged-in user, not from the response.
            // printTime is the current time, and uploadTime is left empty. A null codeObject
            // throws here and the exception reaches the caller.
            var request = new BagPrintUploadRequest
            {
                waybillNo = codeObject.waybillNo,
                channel = codeObject.channel,
                createOrgCode = GlobalConfig.LoginInfoData.orgCode,
                createOrgName = GlobalConfig.LoginInfoData.orgName,
                createUserCode = codeObject.createUserCode,
                createUserName = codeObject.createUserName,
                expireDatetime = codeObject.expireDatetime,
                opOrgType = codeObject.opOrgType,
                packageName = codeObject.packageName,
                packageType = codeObject.packageType,
                printSequence = codeObject.printSequence,
                printTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                productType = codeObject.productType,
                takeApartOrgCode = codeObject.takeApartOrgCode,
                takeApartOrgName = codeObject.takeApartOrgName,
                uploadTime = "",
                ext1 = codeObject.ext1,
                ext2 = codeObject.ext2,
                ext3 = codeObject.ext3,
                ext4 = codeObject.ext4,
                segmentCode = codeObject.segmentCode
            };
            var facade = new HttpFacade();
            var res = facade.BagPrintUpload(request);

            // Any code other than "000" only logs and returns false, while exceptions from
            // BagPrintUpload propagate to AddDataHistory's catch.
            if (res.respcode == "000")
            {
                LogHelper.PrintWriteLog("进出港包签补打上传成功" + request.waybillNo);
                return true;
            }
            else
            {
                LogHelper.PrintWriteLog("进出港包签补打上传失败" + request.waybillNo + ",原因是:" + res.respMessage);
                return false;
            }
        }

        /// <summary>
        /// The upload result decides only whether disablePrintCallback fires; the history entry is
        /// added even when the upload fails.
        /// </summary>
        public void AddDataHistory(QueryBagInfoResponse codeObject)
        {
            try
            {

                // 上传打印数据
                if (UploadLabel(codeObject))
                {
                    disablePrintCallback?.ExecuteAsync(new object[] { });
                }
                // The newest entry goes first. Beyond 50 entries the oldest is dropped, so the
                // list never holds more than 50.
                dataHistoryModels.Insert(0, new DataHistoryModel
                {
                    index = index.ToString(),
                    takeApartOrgName = codeObject.takeApartOrgName,
                    packageName = codeObject.packageName,
                    packageType = codeObject.packageType,
                    waybillNo = codeObject.waybillNo,
                    ext1 = codeObject.ext1,
                    rePrintTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                });
                // Example: inserting the 51st entry makes Count 51, and removing position 50 drops
                // the oldest entry, leaving 50.
                if (dataHistoryModels.Count() > 50)
                {
                    dataHistoryModels.RemoveAt(dataHistoryModels.Count() - 1);
                }
                // index keeps rising after old entries are dropped, so after 60 prints the list
                // shows numbers 60 down to 11.
                index++;
                // The whole list is sent to the page again after every change.
                showListCallback?.ExecuteAsync(new object[] { this.dataHistoryModels });
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed here, so SubmitPrintData still treats the print as done
                // even if the upload or history update failed.
                LogHelper.PrintWriteLog(string.Format("进出港包签上传历史给界面出现异常,原因是:{0}", ex));
            }
        }
        #endregion
    }

    /// <summary>
    /// Each instance is one row of the reprint history sent to the page, with every value held as a
    /// string, index included.
    /// </summary>
    public class DataHistoryModel
    {
        /// <summary>
        /// This holds the running counter from AddDataHistory at insert time, so it is a display
        /// number, not a list position.
        /// </summary>
        public string index { get; set; }
        public string takeApartOrgName { get; set; }
        public string packageName { get; set; }
        public string packageType { get; set; }
        public string waybillNo { get; set; }
        public string ext1 { get; set; }
        /// <summary>
        /// This holds the local time of the reprint, formatted as yyyy-MM-dd HH:mm:ss.
        /// </summary>
        public string rePrintTime { get; set; }
    }
}
