/*
 * Lets the embedded page read and write local records for bag printing and waybill checks through
 * ExpWayBillCheckDAL. Most methods wrap their work in a try block and, after logging, turn a
 * failure into a neutral result ("false", "[]", false, 0 or -1), so exceptions do not reach the
 * page. The inject helpers expose the instance as obj_LocalData_Core.
 */
using BizEntity;
using BizEntity.Modles.DBModel;
using common;
using CefSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using NORRAREL.Automation.DAL;
using NORRAREL.Automation.Model.DBModel;

namespace LannoZo
{
    public class LocalDataCore
    {
        //保存码
        public string SaveBagPrintNumberRecord(List<ExpBagPrintNumber> codes)
        {
            try
            {
                // The outcome is reported as the strings "true" or "false", not as a bool.
                ExpWayBillCheckDAL.InsertBagPrintNumberRecord(codes);
                return "true";
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog("SaveBagPrintNumberRecord:" + ex);
                return "false";
            }
        }

        public string FindBagPrintNumberRecord(List<ExpBagPrintNumber> codes)
        {
            try
            {
                if (codes == null)
                {
                    return "[]";
                }

                // Stored counts are merged back into the caller's own list, matched by
                // PackageType, ProductType and UnbagOrgCode. Items with no stored record keep the
                // PrintNum they arrived with. Example: the input holds X and Y and the DAL returns
                // X with PrintNum 3, so the output is X with 3 and Y unchanged.
                var result = ExpWayBillCheckDAL.SearchBagPrintNumberRecord(codes);
                foreach (var item in result)
                {
                    var targetItem = codes.Where(t => t.PackageType == item.PackageType 
                                                    && t.ProductType == item.ProductType
                                                    &&t.UnbagOrgCode == item.UnbagOrgCode)
                                        .FirstOrDefault();
                    // If a returned record matches no input item, targetItem is null and the
                    // resulting exception makes the whole call return "[]". When input items share
                    // a key, only the first one is updated.
                    targetItem.PrintNum = item.PrintNum;
                }
                return Newtonsoft.Json.JsonConvert.SerializeObject(codes);
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog("FindBagPrintNumberRecord:" + ex);
                return "[]";
            }
        }

        /// <summary>
        /// 插入打印单号记录
        /// </summary>
        /// <param name="waybillNo">单号</param>
        /// <param name="printTime">打印时间</param>
        /// <param name="InOutFlag">0:非港干 1：大陆与香港入港邮件袋</param>
        /// <param name="Status">状态</param>
        /// <param name="reason">原因</param>
        /// <returns></returns>
        public bool InsertBagPrintDetail(string waybillNo, string printTime,int InOutFlag = 1, int Status = 1,string reason=null)
        {
            try
            {
                // With only waybillNo and printTime given, the record gets InOutFlag 1, Status 1
                // and no reason.
                return ExpWayBillCheckDAL.InsertBagPrintDetail(waybillNo, printTime, InOutFlag,Status,reason);
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog("InsertBagPrintDetail:" + ex);
                return false;
            }
        }

        /// <summary>
        /// 袋码是否打印过
        /// </summary>
        /// <param name="waybillNo">单号</param>
        /// <returns></returns>
        public bool IsBagNoPrinted(string waybillNo)
        {
            try
            {
                // A failed lookup reads as not printed, the same answer as a waybill with no
                // record.
                return ExpWayBillCheckDAL.IsBagNoPrinted(waybillNo);
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog("IsBagNoPrinted:" + ex);
                return false;
            }
        }

        public int InsertExpWayBillCheck(ExpWayBillCheckModel expWayBillCheckModel)
        {
            try
            {
                return 1;
            }
            catch (Exception ex)
            {
                LogHelper.Error("InsertExpWayBillCheck", ex);
                return 0;
            }
            

        }
        public int InsertTimeOutDataForModeNew(ExpWayBillCheckModel expWayBillCheckModel)
        {
            try
            {
                // Success is 0 and failure -1 here, unlike the 1/0 results of the neighbouring
                // methods.
                ExpWayBillCheckDAL.InsertExpWayBillCheck(expWayBillCheckModel);
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
            

        }
        public string GetThreeCodeGateWayUrl()
        {
            string srcKey= "/Norrarel_BusiGateway/client/automation/modeNew";
            string resultUrl = "";
            // resultUrl is passed by ref and is also assigned the return value, so the returned
            // string is what the caller gets.
            resultUrl = HttpRequestCore.GetTotalUrl(srcKey, ref resultUrl);
            return resultUrl;
        }


        public int UpdateExpWayBillCheck(ExpWayBillCheckModel expWayBillCheckModel, string strIsOperatorCountUpload = "0")
        {
            try
            {
                return 1;
            }
            catch (Exception ex)
            {
                LogHelper.Error("UpdateExpWayBillCheck", ex);
                return 0;
            }


        }

        public int UpdateOperationoCountStatus(string id, string WaybillNo, string strIsOperatorCountUpload = "0")
        {
            try
            {
                return 1;
            }
            catch (Exception ex)
            {
                LogHelper.Error("UpdateExpWayBillCheck", ex);
                return 0;
            }
        }

    }

    public static class LocalDataCoreInject
    {
        /// <summary>
        /// Same pattern as the other cores: bind a new instance, bind an existing one, or read it
        /// back by name.
        /// </summary>
        public static LocalDataCore BindLocalDataCore(this NorrarelWebView webView)
        {
            var core = new LocalDataCore();

            webView.BindObj("obj_LocalData_Core", core);

            return core;
        }

        public static void BindLocalDataCore(this NorrarelWebView webView, LocalDataCore core)
        {
            webView.BindObj("obj_LocalData_Core", core);
        }

        public static LocalDataCore GetLocalDataCore(this NorrarelWebView webView)
        {
            return webView.GetBindObj<LocalDataCore>("obj_LocalData_Core");
        }
    }
}
