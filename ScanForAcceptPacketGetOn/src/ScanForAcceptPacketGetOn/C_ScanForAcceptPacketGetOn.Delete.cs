/*
 * Removes one scanned parcel from a loading session. The parcel is identified by car label and
 * displayed scan code. The method looks the record up in the backend DataHistory list and sends a
 * DELETE operation record for it through HttpFacade.TakingTruckUpload. Only on a success code does
 * it drop the record from both the page list dataHistoryOnForms and DataHistory. It then lowers
 * the shared scan and in-car counters and the total weight, writes them into SCANOBJECT, and
 * pushes SCANOBJECT, a status message and the page list to the callbacks in callbackdic.
 */
using System;
using System.Linq;
using NORRAREL.Automation.Model.HttpModel;

namespace ScanForAcceptPacketGetOn
{
    public partial class C_ScanForAcceptPacketGetOn
    {
        #region 执行单条删除
        /// <summary>
        /// Expects _dynamic to be indexable by "carlabel" and "scancode". Every early return leaves
        /// both lists, the counters and SCANOBJECT unchanged.
        /// </summary>
        public void deletedatahistory(dynamic _dynamic)
        {

            if (_dynamic == null) return;
            common.LogHelper.WriteLog("揽发合一:执行删除动作：车签：" + _dynamic["carlabel"] + "，条码为：" + _dynamic["scancode"], "");
            //根据车签和凭证查找数据
            var dataHistoryEntity = DataHistory.Where(dh => (dh.CarSignNum == _dynamic["carlabel"])
              && (DisplayCode(dh.code) == _dynamic["scancode"])
              ).FirstOrDefault();
            // The page sends the display code, so the stored code goes through DisplayCode, as in
            // InsertDataToList, and is then matched exactly.
            if (dataHistoryEntity == null)
            {
                // A missing record is only logged; the page gets no message.
                common.LogHelper.WriteLog("揽发合一:没有找到要删除的记录", "");
                return;
            }
            if (dataHistoryEntity?.UploadStateName == "未上传")
            {
                // A record still in the 未上传 state is refused with a message before any request is
                // built, so no server call is made.
                callbackdic["errormsgcallback"]?.ExecuteAsync("未上传，不能删除");
                return;
            }
            // Both devMac here and mac in the body take m_strMac with colons turned into hyphens,
            // so "AA:BB:CC" becomes "AA-BB-CC".
            BaseRequest<TakingTruckUploadRequest> request = new BaseRequest<TakingTruckUploadRequest>
            {
                devMac = m_strMac.Replace(":", "-"),
                devType = Global.GlobalConfig.CurrentDeviceType.ToString()
            };
            // The body copies the stored record's car label, waybill code, weights, dimensions,
            // times, line and employee and customer data. It takes the operator fields from the
            // login result m_stLoginReturn and marks the operation with auxOpCode DELETE.
            TakingTruckUploadRequest body = new TakingTruckUploadRequest
            {
                mac = m_strMac.Replace(":", "-"),
                aviType = ConstCode.IntZero,
                trace = ConstCode.IntZero,
                isFirstTransfer = ConstCode.IntOne,
                mty = "0240",
                opRecord = new OpRecord
                {
                    auxOpCode = "DELETE",
                    auxRouteCode = ConstCode.NumZero,
                    containerNo = dataHistoryEntity?.CarSignNum,
                    createOrgCode = m_stLoginReturn.orgCode,
                    createTerminal = m_strIp,
                    createTime = dataHistoryEntity.createTime,
                    createUserCode = m_stLoginReturn.userCode,
                    createUserName = m_stLoginReturn.userName,
                    desOrgCode = dataHistoryEntity?.strDestOrgCode,
                    deviceType = "CV-PC",
                    expType = 10,
                    expressContentCode = "PKG",
                    feeAmt = "0.0",
                    feeFlag = ConstCode.IntZero,
                    frequencyNo = "",
                    inputWeight = dataHistoryEntity?.PutinWeight,
                    ioType = "01",
                    waybillNo = dataHistoryEntity.code,
                    modifyOrgCode = m_stLoginReturn.orgCode,
                    modifyTerminal = "",
                    modifyTime = dataHistoryEntity.modifyTime,
                    modifyUserCode = "",
                    modifyUserName = "",
                    nextOrgCode = dataHistoryEntity.NextOrgCode,
                    opCode = ConstCode.Num310131,
                    orgCode = m_stLoginReturn.orgCode,
                    uploadTime = dataHistoryEntity.uploadTime,
                    transportTypeCode = ConstCode.NumOne,
                    transferStatus = ConstCode.IntZero,
                    remark = "10020007",
                    sourceOrgCode = m_stLoginReturn.orgCode,
                    weighWeight = dataHistoryEntity.weight,
                    pkgWidth = dataHistoryEntity.width,
                    pkgLength = dataHistoryEntity.length,
                    pkgHeight = dataHistoryEntity.height,
                    volumeWeight = dataHistoryEntity.VolumnWeight.ToString(),
                    pkgQty = ConstCode.IntOne,
                    lineNo = dataHistoryEntity.LineCode,
                    previousOrgCode = "",
                    routeCode = "",
                    customData = new CustomData
                    {
                        takingEffectiveTime = "C005",
                        takingEmployeeCode = dataHistoryEntity.strEmployeeId,
                        employeeName = dataHistoryEntity.strEmployeeName,
                        takingCustomerCode = dataHistoryEntity.strCustomerId,
                        customerName = dataHistoryEntity.strCustomerName,
                        frequency = "",
                        inOutDiff = "1",
                        lineFrequencyNo = "",
                        otFlag = 0,
                        refId = "",
                        returnPart = "",
                        vehiclePlateNo = "",
                        extend1 = "",
                        extend2 = "",
                        extend3 = "",
                    }
                }
            };
            request.body = body;

            // The call is synchronous, so local state is only touched after the server has
            // answered.
            BaseResponse<TakingTruckUploadResponse> p_response = new HttpTransport.HttpFacade().TakingTruckUpload(request);
            // Any code other than ConstCode.Num000 counts as failure. The server's message goes to
            // the page, and the log shows the list sizes, which are still unchanged.
            if (p_response.respcode != ConstCode.Num000)
            {
                callbackdic["errormsgcallback"]?.ExecuteAsync(p_response.respMessage);
                common.LogHelper.WriteLog("揽发合一:执行删除动作异常，接口code返回" + p_response.respcode + "：车签：" + _dynamic["carlabel"] + "，条码为：" + _dynamic["scancode"] + ",页面剩余：" + dataHistoryOnForms.Count() + "条数据，后台剩余：" + DataHistory.Count() + "条数据", "");
                return;

            }
            //从页面显示的Datahistory中去掉该条数据
            var dataHistoryonjob = dataHistoryOnForms.Where(obj => (obj.carlabel == _dynamic["carlabel"])
          && (obj.scancode == _dynamic["scancode"])
          ).FirstOrDefault();
            // Both lists match the display code exactly; Remove with null
            // just returns false.
            dataHistoryOnForms.Remove(dataHistoryonjob);
            //从后台的DataHistorylist中去掉该条数据
            var dataHistorylistein = DataHistory.Where(obj => (obj.CarSignNum == _dynamic["carlabel"])
               && (DisplayCode(obj.code) == _dynamic["scancode"])
               ).FirstOrDefault();
            // This uses the same predicate as the first lookup, so it removes the same first
            // matching record found there.
            DataHistory.Remove(dataHistorylistein);

            //扫描总数减1；
            nTotalScanNum--;
            // Both counters drop by one on every successful response, even if one of the lists
            // held no matching row.
            PackageNumInCar--;
            // The weight comes from the page row's weighweight string, and nothing is subtracted
            // when no page row matched. For example, a total of 20.0 and a row of "3.5" leave
            // 16.5.
            dWholeWeight = dWholeWeight - (dataHistoryonjob == null ? 0d : double.Parse(dataHistoryonjob.weighweight));
            SCANOBJECT["totalscancount"] = nTotalScanNum.ToString();
            SCANOBJECT["piecescountincar"] = PackageNumInCar.ToString();
            // The "{0:F}" format gives two decimals in the current culture, so 16.5 is shown as
            // "16.50".
            SCANOBJECT["totalweight"] = string.Format("{0:F}", dWholeWeight);
            common.LogHelper.WriteLog("揽发合一:执行删除动作结束，接口code返回" + p_response.respcode + "：车签：" + _dynamic["carlabel"] + "，条码为：" + _dynamic["scancode"] + ",页面剩余：" + dataHistoryOnForms.Count() + "条数据，后台剩余：" + DataHistory.Count() + "条数据", "");
            // The callbacks run in this order: the updated counters, then the success message,
            // then the refreshed page list.
            callbackdic["scanareacallback"]?.ExecuteAsync(SCANOBJECT);
            callbackdic["errormsgcallback"]?.ExecuteAsync("删除成功");
            callbackdic["datahistorycallback"]?.ExecuteAsync(dataHistoryOnForms);

            return;
        }
        #endregion
    }
}
