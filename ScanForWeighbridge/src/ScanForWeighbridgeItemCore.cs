/*
 * Runs a truck-weighbridge page hosted in CefSharp, where JavaScript registers callbacks and
 * passes its form model in. Most public entry points store that model in SCANOBJECT. A scan goes
 * through CQQueryFacade: it checks the code type, resolves it to a vehicle-tag number, fills route
 * and tare data from the server, then weighs. Weighing either reads the scale directly or sends a
 * socket request whose answer comes back later through SetPackageData. Either way the server
 * computes loading, unloading and net weights and a serialNumber, which Upload or PrintAndUpload
 * later send; a successful upload is prepended to the history list and the form is cleared.
 */
using BizEntity;
using CefSharp;
using common;
using CommonUserControl;
using Global;
using HttpTransport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SerialPortHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using NorrarelControl;
using LannoZo;

namespace ScanForWeighbridge
{
    /// <summary>
    /// Every change to SCANOBJECT reaches the page only through the "updateformdatacallback" entry.
    /// Methods here show MessageBox dialogs, so calls are expected to run where WinForms dialogs
    /// can be shown.
    /// </summary>
    public class ScanForWeighbridgeItemCore
    {
        private Form_ScanForWeighbridge form_ScanForWeighbridge;
        /// <summary>
        /// Set from the server's weight-calculation response and sent with the upload, so a
        /// weighing must come before Upload. CleanInput and CleanWeightInput reset it to empty.
        /// </summary>
        private string serialNumber = string.Empty;
        /// <summary>
        /// Newest-first record of this session's successful uploads. Nothing in this class removes
        /// entries, and the whole list is sent to the page after each insert.
        /// </summary>
        private List<DataFormItem> DataHistoryFormlist = new List<DataFormItem>();
        /// <summary>
        /// Keys used in this class: "errormsgcallback", "datahistorycallback" and
        /// "updateformdatacallback", each filled by the matching regist_ method.
        /// </summary>
        private CallbackDictionary callbackdic = new CallbackDictionary();

        /// <summary>
        /// Holds the form state shared by every method. Entry points replace it with the model
        /// object they receive, and later callbacks such as SetPackageData and
        /// GetLastOrgSuttleWeight write into whatever object was stored last.
        /// </summary>
        private inputDataModel_WeighbridgeItem SCANOBJECT = new inputDataModel_WeighbridgeItem();


        public ScanForWeighbridgeItemCore()
        {
            // Hands GetLastOrgSuttleWeight to HttpRequestCore, which calls it with a JSON string.
            // Assigning replaces any handler set by an earlier instance, so only the latest
            // instance receives the previous-centre net weight.
            HttpRequestCore.GetLatestOrgSuttleWeightInfo = GetLastOrgSuttleWeight;
        }

        #region 解析请求API

        /// <summary>
        /// Only stores the model; no request is sent from here.
        /// </summary>
        public void sendFormDataToNet(inputDataModel_WeighbridgeItem Object)
        {
            this.SCANOBJECT = Object;
        }

        /// <summary>
        /// 得到i/o状态
        /// </summary>
        /// <returns></returns>
        public string InitIoStatus()
        {
            // The page receives the direction options as JSON text built from
            // WeighbridgeBLL.IoStatusList.
            return JsonConvert.SerializeObject(WeighbridgeBLL.IoStatusList);
        }

        /// <summary>
        /// 注册错误信息回调
        /// </summary>
        public void regist_errormsgcallback(IJavascriptCallback callback)
        {
            // Registering again under the same key replaces the earlier callback.
            this.callbackdic["errormsgcallback"] = callback;
        }

        /// <summary>
        /// 注册历史列表回调 
        /// </summary>
        public void regist_datahistorycallback(IJavascriptCallback callback)
        {
            this.callbackdic["datahistorycallback"] = callback;
        }

        /// <summary>
        /// 表单数据修改回调
        /// </summary>
        /// <param name="callback"></param>
        public void regist_updateformdata(IJavascriptCallback callback)
        {
            this.callbackdic["updateformdatacallback"] = callback;
        }

        /// <summary>
        /// 运单信息重量请求
        /// </summary>
        /// <returns></returns>
        public void Reweigh(inputDataModel_WeighbridgeItem Object)
        {
            // WeighRequest uses input_CQ from this model, not the scan code, to decide whether
            // weighing may start. The scan code is only the key passed to the scale reader.
            this.SCANOBJECT = Object;
            WeighRequest(SCANOBJECT.input_ScanCode);
            // On the scale path WeighRequest has already pushed the form on success, so the page
            // gets it twice. On the socket path this push still carries the old weights, and the
            // new ones arrive through SetPackageData.
            this.callbackdic["updateformdatacallback"]?.ExecuteAsync(this.SCANOBJECT);
        }

        /// <summary>
        /// 加载编辑或者集中的数据
        /// </summary>
        public void Load()
        {

        }

        /// <summary>
        ///上传
        /// </summary>
        public void Upload(inputDataModel_WeighbridgeItem Object)
        {
            this.SCANOBJECT = Object;

            // 净重差值500KG限制
            if (this.SCANOBJECT.input_IoStatus == "1")
            {
                var input_SuttleWeight = string.IsNullOrEmpty(this.SCANOBJECT.input_SuttleWeight) ? "0" : this.SCANOBJECT.input_SuttleWeight;
                var input_NetWeight = string.IsNullOrEmpty(this.SCANOBJECT.input_NetWeight) ? "0" : this.SCANOBJECT.input_NetWeight;

                double weightDiff = Math.Abs(Convert.ToDouble(input_SuttleWeight) - Convert.ToDouble(input_NetWeight));
                if (weightDiff > 500)
                {
                    MessageFrm.NoticeFrmShow("本次称重（净重）与上一中心（净重）差\r\n异过大，是否继续上传！", "否", "继续上传", false);
                    // Upload goes on only when the dialog leaves MessageFrm.bIsCancel true;
                    // otherwise nothing is sent.
                    if (!MessageFrm.bIsCancel)
                    {
                        return;
                    }
                }
            }

            UPLOAD();
        }

        /// <summary>
        /// 设置包裹数据
        /// </summary>
        public void SetPackageData(Package_Data data)
        {
            // This is the return path of the socket weighing request started in WeighRequest: the
            // reported weight goes through the same server calculation as a scale reading.
            WeighResponse(data.weight.ToDouble());
        }

        /// <summary>
        /// 设置错误信息
        /// </summary>
        /// <param name="errorInfo"></param>
        public void SetErrorInfo(ErrorInfo_Data errorInfo)
        {
            // Errors whose text mentions weight clear the computed weights and serialNumber, so an
            // outdated result cannot be uploaded after a failed weighing.
            if (errorInfo.ErrorString.Contains("重量"))
            {
                CleanWeightInput();
            }
            this.callbackdic["errormsgcallback"]?.ExecuteAsync(errorInfo.ErrorString);
        }

        /// <summary>
        /// 车签号扫描
        /// </summary>
        /// <param name="Object"></param>
        public void CQQueryFacade(inputDataModel_WeighbridgeItem Object)
        {
            // Sending an empty string clears any error still shown on the page before a new scan
            // is handled.
            this.callbackdic["errormsgcallback"]?.ExecuteAsync(""); //清除报错信息

            this.SCANOBJECT = Object;
            string cqOrCode = SCANOBJECT.input_ScanCode;
            if (string.IsNullOrEmpty(cqOrCode))
            {
                MessageBox.Show("车签号不能为空", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // 检查输入的是否为车签号或者运单号
            CheckResult checkRet = NORRARELHttpTransport.CheckCodesAndType(cqOrCode.Split(), null, null, false);
            if (checkRet.ResultCode == "200")
            {
                // A CODE0004 code is used exactly as scanned. A CODE0018 code is replaced by the
                // tag number that DoWithCarInfoCode looks up, passing extend1 "1" when
                // input_IoStatus is "2" and "2" otherwise. Any other type is rejected.
                if (checkRet.Type == "CODE0004")
                {
                    // 运单条码
                }
                else if (checkRet.Type == "CODE0018")
                {
                    // 车签条码
                    if (this.SCANOBJECT.input_IoStatus == "2")
                    {
                        cqOrCode = DoWithCarInfoCode(cqOrCode, "1");
                    }
                    else
                    {
                        cqOrCode = DoWithCarInfoCode(cqOrCode, "2");
                    }
                    // DoWithCarInfoCode returns empty both when the lookup fails and when the
                    // response has no extend1, and both cases stop here.
                    if (string.IsNullOrEmpty(cqOrCode))
                    {
                        MessageBox.Show("未查询到车签号，请重扫或直接扫描车\r\n签号条码！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("条码错误", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                MessageBox.Show("条码错误", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // 根据扫描条码查询车签信息
            var res = HttpBLL.GetCQInfoByCode(cqOrCode);
            if (res == null || !res.isSuccess)
            {
                // res may be null here, so the message uses ?. and shows empty text for the
                // missing parts.
                MessageBox.Show("车签查询失败, 错误信息:" + res?.respMessage + "，错误代码：" + res?.respcode, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Each field becomes "" when the response has no data or an empty value, so the page
            // never receives null for these fields.
            SCANOBJECT.input_CarNumber = res.data == null || string.IsNullOrEmpty(res.data.carNumber) ? "" : res.data.carNumber;
            SCANOBJECT.input_CarNumberExtend = res.data == null || string.IsNullOrEmpty(res.data.carNumberExtend) ? "" : res.data.carNumberExtend;
            SCANOBJECT.input_LineCode = res.data == null || string.IsNullOrEmpty(res.data.lineCode) ? "" : res.data.lineCode;
            SCANOBJECT.input_LineName = res.data == null || string.IsNullOrEmpty(res.data.lineName) ? "" : res.data.lineName;
            SCANOBJECT.input_SourceOrgCode = res.data == null || string.IsNullOrEmpty(res.data.sourceOrgCode) ? "" : res.data.sourceOrgCode;
            SCANOBJECT.input_SourceOrgCodeName = res.data == null || string.IsNullOrEmpty(res.data.sourceOrgCodeName) ? "" : res.data.sourceOrgCodeName;
            SCANOBJECT.input_TareWeight = res.data != null && !string.IsNullOrEmpty(res.data.tareWeight.ToString()) ? res.data.tareWeight.ToString() : "";
            // input_CQ holds the resolved tag number, which for a CODE0018 scan differs from what
            // was scanned. Every later weighing and upload uses this value.
            SCANOBJECT.input_CQ = cqOrCode;

            // Weighing starts right after the lookup; the scan box is then emptied and the filled
            // form is pushed in one update.
            WeighRequest(cqOrCode);
            SCANOBJECT.input_ScanCode = "";
            this.callbackdic["updateformdatacallback"]?.ExecuteAsync(this.SCANOBJECT);
        }

        #endregion

        #region 对内私有函数

        /// <summary>
        /// 根据条码查询车牌信息
        /// </summary>
        /// <param name="carCodeInfo"></param>
        private string DoWithCarInfoCode(string carCodeInfo, string inOut = "1")
        {
            // Returns the extend1 value of the response data, or "" when it is absent. Any
            // exception, including a null response or null data, is logged and also yields "",
            // which callers treat as "tag not found".
            string info = string.Empty;
            try
            {
                JObject jObject = new JObject()
                {
                    {"queryValue",carCodeInfo},
                    {"queryType","30"},
                    {"viewType",""},
                    {"extend1",inOut},
                    {"extend2",""},
                    {"extend3",""},
                };
                BaseRequest<JObject> plateRouteInfoRequest = new BaseRequest<JObject>()
                {
                    devMac = GlobalConfig.LocalMac,
                    devType = GlobalConfig.CurrentDeviceType.ToString(),
                    body = jObject
                };
                BaseResponse<JObject> resultResponse = new HttpTransport.HttpFacade().GetCqNoByCpNo(plateRouteInfoRequest);
                JObject jObject1 = resultResponse.data;
                if (jObject1.Property("extend1") != null)
                {
                    info = jObject1.Value<string>("extend1");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("地磅称重 DoWithCarInfoCode" + ex);
            }
            return info;
        }

        /// <summary>
        /// 发送响应
        /// </summary>
        private void WeighResponse(double weight)
        {
            // Unlike the scale path in WeighRequest, the weight keeps default ToString formatting
            // and the tare is sent as stored, even when empty. When the calculation fails the form
            // is still pushed, so the page shows the new gross weight without derived weights.
            this.SCANOBJECT.input_RoughWeight = weight.ToString();
            var res = HttpBLL.Weight(this.SCANOBJECT.input_CQ, this.SCANOBJECT.input_IoStatus, this.SCANOBJECT.input_RoughWeight, this.SCANOBJECT.input_TareWeight);
            if (res == null || !res.isSuccess)
            {
                MessageBox.Show("计算重量失败, 错误信息:" + res?.respMessage + "，错误代码：" + res?.respcode, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.callbackdic["updateformdatacallback"]?.ExecuteAsync(this.SCANOBJECT);
                return;
            }
            this.SCANOBJECT.input_UnloadingWeight = res.data.unloadingWeight;
            this.SCANOBJECT.input_LoadingWeight = res.data.loadingWeight;
            this.SCANOBJECT.input_SuttleWeight = res.data.suttleWeight;
            this.SCANOBJECT.input_WeightDate = res.data.weighingTimeStr;
            this.callbackdic["updateformdatacallback"]?.ExecuteAsync(this.SCANOBJECT);
            // serialNumber is replaced only on success; a failed calculation leaves the previous
            // one in place.
            this.serialNumber = res.data.serialNumber;
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        private void WeighRequest(string key)
        {
            // Weighing needs a resolved tag number first. CQQueryFacade sets it before calling
            // here, and Reweigh relies on the model it receives.
            if (string.IsNullOrEmpty(this.SCANOBJECT.input_CQ))
            {
                MessageBox.Show("车签号不能为空", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // When WeighConfig is off, the request is sent through the form's static socket with
            // the default waybill number. WeighRequest then returns with no weights, and they
            // arrive later via SetPackageData.
            if (GlobalConfig.WeighConfig.On)
            {
                // 敦南称重
                double weight = 0;
                try
                {
                    // Exceptions from the scale reader end the weighing with an error box; the
                    // form keeps its previous values.
                    weight = GetWeight(key);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("取重错误:" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // A negative reading counts as failure. Zero passes here, but UPLOAD later rejects
                // a gross weight that is not above 0.
                if (weight < 0)
                {
                    MessageBox.Show("取重错误", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // 称重成功
                this.SCANOBJECT.input_RoughWeight = weight.ToString("0.00");


                // An empty tare is sent as "0" on this path only; the stored field stays empty.
                var _input_TareWeight = string.IsNullOrEmpty(this.SCANOBJECT.input_TareWeight) ? "0" : this.SCANOBJECT.input_TareWeight;
                var res = HttpBLL.Weight(this.SCANOBJECT.input_CQ, this.SCANOBJECT.input_IoStatus, this.SCANOBJECT.input_RoughWeight, _input_TareWeight);
                if (res == null || !res.isSuccess)
                {
                    MessageBox.Show("计算重量失败, 错误信息:" + res?.respMessage + "，错误代码：" + res?.respcode, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                this.SCANOBJECT.input_UnloadingWeight = res.data.unloadingWeight;
                this.SCANOBJECT.input_LoadingWeight = res.data.loadingWeight;
                this.SCANOBJECT.input_SuttleWeight = res.data.suttleWeight;
                this.SCANOBJECT.input_WeightDate = res.data.weighingTimeStr;
                this.callbackdic["updateformdatacallback"]?.ExecuteAsync(this.SCANOBJECT);
                this.serialNumber = res.data.serialNumber;
            }
            else
            {
                // VDR称重
                Form_ScanForWeighbridge.HKSocket.SynSendDataCallBack(SendDataType.Weigh, WeighbridgeBLL.DefaultWaybillNo);
            }
        }

        // 用于抽取重量的正则
        private static Regex regex = new Regex(@"\d{8}", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        /// <summary>
        /// 获取重量
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        private double GetWeight(string code)
        {
            // The scan key and the shared regex, which matches any run of eight digits, go to
            // Weigh.GetStableWeight. Its exceptions reach WeighRequest.
            return Weigh.GetStableWeight(code, regex);
        }

        /// <summary>
        /// 上传
        /// </summary>
        private BaseResponse<UploadWeightResponse> UPLOAD()
        {
            // Returns null on every failed check or failed request, which PrintAndUpload reads as
            // "nothing to print".
            if (string.IsNullOrEmpty(SCANOBJECT.input_CQ))
            {
                MessageBox.Show("车签号不能为空", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            // A gross weight of 0 or below, or none at all, means no weighing has happened yet.
            if (string.IsNullOrEmpty(SCANOBJECT.input_RoughWeight) || SCANOBJECT.input_RoughWeight.ToDouble() <= 0)
            {
                MessageBox.Show("请称重", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            // Negative derived weights are collected so one dialog can name all of them.
            List<string> lessThan0Text = new List<string>();
            if (SCANOBJECT.input_SuttleWeight.ToDouble() < 0)
            {
                lessThan0Text.Add("净重");
            }
            if (SCANOBJECT.input_LoadingWeight.ToDouble() < 0)
            {
                lessThan0Text.Add("装车重量");
            }
            if (SCANOBJECT.input_UnloadingWeight.ToDouble() < 0)
            {
                lessThan0Text.Add("卸车重量");
            }
            if (lessThan0Text.Any())
            {
                // Example: net -20 and loading -5 produce "净重,装车重量小于0" followed by the continue
                // question.
                string msg = string.Format("{0}小于0\r\n是否继续上传", string.Join(",", lessThan0Text));
                DialogResult result = new CustomDialogButton2().ShowMsg(msg, "否", "继续上传", 120, 120);
                // Only a Cancel result from this dialog lets the upload go on; any other result
                // aborts it.
                if (result != DialogResult.Cancel)
                    return null;
            }

            BaseRequest<UploadWeightRequest> request = GetCurrentUploadWeightRequest();
            BaseResponse<UploadWeightResponse> ret = new HttpFacade().UploadWeight(request);
            if (ret == null || !ret.isSuccess)
            {
                MessageBox.Show("上传失败, 错误信息:" + ret?.respMessage + "，错误代码：" + ret?.respcode, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            // Here the upload succeeded but nothing came back, so the history is not updated and
            // the form is not cleared.
            if (ret.data == null)
            {
                MessageBox.Show("上传成功，数据返回失败。", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            // History is updated before the form is cleared, because CleanInput empties SCANOBJECT
            // and serialNumber.
            InsertMyDataView(ret.data);
            CleanInput();
            return ret;
        }

        /// <summary>
        /// 获取称重上传请求参数
        /// </summary>
        /// <returns></returns>
        private BaseRequest<UploadWeightRequest> GetCurrentUploadWeightRequest()
        {
            // Header values such as aviType, isFirstTransfer, mty and trace are fixed. opRecord
            // copies the form, the current user from ServiceConfigHelper and serialNumber from the
            // last weight calculation.
            return new BaseRequest<UploadWeightRequest>
            {
                devMac = GlobalConfig.LocalMac,
                devType = GlobalConfig.CurrentDeviceType.ToString(),
                body = new UploadWeightRequest
                {
                    aviType = 0,
                    isFirstTransfer = 1,
                    mac = GlobalConfig.LocalMacIPv4,
                    mty = "0140",
                    trace = 0,
                    opRecord = new UploadWeightOpRecordRequest
                    {
                        carNumber = SCANOBJECT.input_CarNumber,
                        carNumberExtend = SCANOBJECT.input_CarNumberExtend,
                        containerNo = SCANOBJECT.input_CQ,
                        ioStatus = SCANOBJECT.input_IoStatus,
                        lineCode = SCANOBJECT.input_LineCode,
                        lineName = SCANOBJECT.input_LineName,
                        loadingWeight = SCANOBJECT.input_LoadingWeight,
                        opUserCode = ServiceConfigHelper.CurrentUserInfo.userCode,
                        opUserName = ServiceConfigHelper.CurrentUserInfo.employeeName,
                        roughWeight = SCANOBJECT.input_RoughWeight,
                        serialNumber = serialNumber,
                        sourceOrgCode = SCANOBJECT.input_SourceOrgCode,
                        sourceOrgCodeName = SCANOBJECT.input_SourceOrgCodeName,
                        suttleWeight = SCANOBJECT.input_SuttleWeight,
                        tareWeight = SCANOBJECT.input_TareWeight,
                        unloadingWeight = SCANOBJECT.input_UnloadingWeight,
                        weighingTimeStr = SCANOBJECT.input_WeightDate,
                    },
                }
            };
        }

        // 打印小票上传
        public void PrintAndUpload(inputDataModel_WeighbridgeItem Object)
        {
            // The same previous-centre check as in Upload, except that a difference of exactly 500
            // already prompts.
            this.SCANOBJECT = Object;

            // 净重差值500KG限制
            if (this.SCANOBJECT.input_IoStatus == "1")
            {
                var input_SuttleWeight = string.IsNullOrEmpty(this.SCANOBJECT.input_SuttleWeight) ? "0" : this.SCANOBJECT.input_SuttleWeight;
                var input_NetWeight = string.IsNullOrEmpty(this.SCANOBJECT.input_NetWeight) ? "0" : this.SCANOBJECT.input_NetWeight;

                double weightDiff = Math.Abs(Convert.ToDouble(input_SuttleWeight) - Convert.ToDouble(input_NetWeight));
                if (weightDiff >= 500)
                {
                    MessageFrm.NoticeFrmShow("本次称重（净重）与上一中心（净重）差\r\n异过大，是否继续上传！", "否", "继续上传", false);
                    if (!MessageFrm.bIsCancel)
                    {
                        return;
                    }
                }
            }

            // The try covers upload, mapping and printing, so an exception in any of them is
            // logged and shown rather than thrown back to the page.
            try
            {
                BaseResponse<UploadWeightResponse> uploadRet = UPLOAD();
                // Nothing is printed unless the upload returned data.
                if (uploadRet == null || uploadRet.data == null) return;
                // The ticket is built from the server's response rather than from the form, which
                // UPLOAD has already cleared by this point. Direction and status codes are turned
                // into display text.
                var PrintInfo_WeighbridgeModel = DataConvertHelper.Map<WeighbridgeEntity>(uploadRet.data);
                PrintInfo_WeighbridgeModel.ioStatusText = WeighbridgeBLL.GetIoStatusText(PrintInfo_WeighbridgeModel.ioStatus);
                PrintInfo_WeighbridgeModel.statusText = WeighbridgeBLL.GetStatusText(PrintInfo_WeighbridgeModel.status);

                // All PrintTicket does happens in its constructor; the instance is not kept.
                new PrintTicket(PrintInfo_WeighbridgeModel);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("打印失败:" + ex.ToString());
                MessageBox.Show("打印失败, 错误信息:" + ex.Message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 向js插入上传结果
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool InsertMyDataView(UploadWeightResponse data)
        {
            //带着历史列表的更新
            this.DataHistoryFormlist.Insert(0, new DataFormItem
            {
                containerNo = data.containerNo,
                ioStatus = WeighbridgeBLL.GetIoStatusText(data.ioStatus),
                roughWeight = data.roughWeight,
                tareWeight = data.tareWeight,
                suttleWeight = data.suttleWeight,
                loadingWeight = data.loadingWeight,
                unloadingWeight = data.unloadingWeight,
                weighingTimeStr = data.weighingTimeStr,
                lineName = data.lineName,
                sourceOrgCodeName = data.sourceOrgCodeName,
                carNumber = data.carNumber,
                carNumberExtend = data.carNumberExtend,
                serialNumber = data.serialNumber,
                opOrgName = data.opOrgName,
                opUserName = data.opUserName,
                status = data.status == "1" ? "已上传" : "未上传",
                memo = data.memo
            });
            // Each upload adds one row with status "1" shown as "已上传" and any other value as
            // "未上传". The whole list is then sent to the page, and the method always returns true.
            this.callbackdic["datahistorycallback"]?.ExecuteAsync(this.DataHistoryFormlist);
            return true;
        }

        /// <summary>
        /// 清空重量录入
        /// </summary>
        private void CleanInput()
        {
            // Every field is emptied except input_IoStatus, so the next vehicle is handled with
            // the same direction.
            SCANOBJECT.input_CQ = string.Empty;
            SCANOBJECT.input_CarNumber = string.Empty;
            SCANOBJECT.input_CarNumberExtend = string.Empty;
            SCANOBJECT.input_LineCode = string.Empty;
            SCANOBJECT.input_LineName = string.Empty;
            SCANOBJECT.input_SourceOrgCode = string.Empty;
            SCANOBJECT.input_SourceOrgCodeName = string.Empty;
            SCANOBJECT.input_RoughWeight = string.Empty;
            SCANOBJECT.input_TareWeight = string.Empty;
            SCANOBJECT.input_SuttleWeight = string.Empty;
            SCANOBJECT.input_LoadingWeight = string.Empty;
            SCANOBJECT.input_UnloadingWeight = string.Empty;
            SCANOBJECT.input_WeightDate = string.Empty;
            SCANOBJECT.input_NetWeight = string.Empty;
            SCANOBJECT.input_ScanCode = string.Empty;

            // The page is updated before serialNumber is reset; the page never receives
            // serialNumber.
            this.callbackdic["updateformdatacallback"]?.ExecuteAsync(SCANOBJECT);
            serialNumber = string.Empty;
        }

        /// <summary>
        /// 清空计算重量
        /// </summary>
        private void CleanWeightInput()
        {
            // Only weighing results are cleared. Tag, route, tare and previous-centre net weight
            // stay, so the same vehicle can be reweighed without rescanning.
            SCANOBJECT.input_RoughWeight = "";
            SCANOBJECT.input_SuttleWeight = "";
            SCANOBJECT.input_LoadingWeight = "";
            SCANOBJECT.input_UnloadingWeight = "";
            SCANOBJECT.input_WeightDate = "";
            serialNumber = string.Empty;

            this.callbackdic["updateformdatacallback"]?.ExecuteAsync(SCANOBJECT);
        }

        private void GetLastOrgSuttleWeight(string obj)
        {
            // Expects JSON shaped as {"data":{"latestOrgSuttleWeight":...}}. Without a "data"
            // property nothing changes.
            LogHelper.WriteLog("进场地磅称重返回值为：" + obj);
            try
            {
                JObject jObject = (JObject)JsonConvert.DeserializeObject(obj);
                if (jObject.Property("data") != null)
                {
                    // input_NetWeight is the value the 500 kg difference check in Upload and
                    // PrintAndUpload compares against.
                    this.SCANOBJECT.input_NetWeight = jObject.Value<JObject>("data").Value<string>("latestOrgSuttleWeight");
                    this.callbackdic["updateformdatacallback"]?.ExecuteAsync(this.SCANOBJECT);
                }
            }
            catch (Exception ex)
            {
                // Malformed JSON or an unexpected shape is only logged; input_NetWeight keeps its
                // previous value.
                LogHelper.WriteLog("GetLastOrgSuttleWeight 转换失败" + ex);
            }
        }

        #endregion
    }
}
