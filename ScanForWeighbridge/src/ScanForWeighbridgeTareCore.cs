/*
 * Runs a tare-weighing screen hosted in a CefSharp page. The page registers JavaScript callbacks,
 * sends a scanned vehicle tag or plate, and receives form updates through those callbacks. A
 * scanned code is resolved by HTTP lookups into a plate, and the vehicle data goes into
 * SCANOBJECT. A weight is then taken from a local scale, or requested over a socket and delivered
 * later through SetPackageData. Upload and PrintAndUpload send the tare record, add it to a
 * history list and clear the form. Every public entry except SetPackageData and SetErrorInfo
 * replaces SCANOBJECT first, so one of them must run before a weight arrives.
 */
using BizEntity;
using common;
using CommonUserControl;
using CefSharp;
using Global;
using HttpTransport;
using MyTcpSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SerialPortHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.Model.HttpModel;
using LannoZo;
using NorrarelControl;

namespace ScanForWeighbridge
{
    public class ScanForWeighbridgeTareCore
    {
        /// <summary>
        /// Upload history, newest first. Nothing here removes entries, and the whole list is sent
        /// to the page after each insert.
        /// </summary>
        private List<DataForm> DataHistoryForm = new List<DataForm>();

        /// <summary>
        /// Holds page callbacks under fixed keys; the regist_ methods and every lookup must use the
        /// same key strings.
        /// </summary>
        private CallbackDictionary callbackdic = new CallbackDictionary();

        /// <summary>
        /// Current form state. Private helpers change it in place and push it back through the
        /// update callback.
        /// </summary>
        private inputDataModel_WeighbridgeTare SCANOBJECT { get; set; }

        public void SetPackageData(Package_Data data)
        {
            WeighResponse(data.weight.ToDouble());
        }

        public void regist_errormsgcallback(IJavascriptCallback callback)
        {
            callbackdic["errormsgcallback"] = callback;
        }

        public void regist_updateformdata(IJavascriptCallback callback)
        {
            callbackdic["updateformdatacallback"] = callback;
        }

        public void regist_datahistorycallback(IJavascriptCallback callback)
        {
            callbackdic["datahistorycallback"] = callback;
        }

        public void regist_choosewhichcartype(IJavascriptCallback callback)
        {
            callbackdic["choosewhichcartypecallback"] = callback;
        }

        /// <summary>
        /// Clears the page's error text, then checks the scan. The code counts as a tag when the
        /// server check succeeds, or as a plate when the plate pattern matches; the tag path wins
        /// when both match.
        /// </summary>
        public void QueryFacade(inputDataModel_WeighbridgeTare Object)
        {
            if (callbackdic["errormsgcallback"] != null)
            {
                callbackdic["errormsgcallback"].ExecuteAsync(new object[1] { "" });
            }
            SCANOBJECT = Object;
            if (string.IsNullOrEmpty(SCANOBJECT.input_ScanCode))
            {
                MessageBox.Show("条码不能为空", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            bool isTag = false;
            // Split() with no separator splits on whitespace, so a scan with spaces is checked as
            // several codes. A tag needs result code "200" and type "CODE0004".
            CheckResult checkResult = NORRARELHttpTransport.CheckCodesAndType(SCANOBJECT.input_ScanCode.Split(), null, null, false);
            if (checkResult.ResultCode == "200" && checkResult.Type == "CODE0004")
            {
                isTag = true;
            }
            bool isPlate = WeighbridgeBLL.RegularByCP(SCANOBJECT.input_ScanCode);
            if (!isTag && !isPlate)
            {
                MessageBox.Show("条码错误", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (isTag)
            {
                CQQuery(SCANOBJECT.input_ScanCode);
            }
            else if (isPlate)
            {
                CPQuery(SCANOBJECT.input_ScanCode);
            }
            // CPQuery has already pushed the form on success, so the page gets it twice. When a
            // lookup fails early, this push sends whatever was filled before the failure.
            if (callbackdic["updateformdatacallback"] != null)
            {
                callbackdic["updateformdatacallback"].ExecuteAsync(SCANOBJECT);
            }
        }

        /// <summary>
        /// Resolves a vehicle tag to its tractor plate (carNumber) and trailer plate
        /// (carNumberExtend), then weighs the chosen plate through CPQuery.
        /// </summary>
        private void CQQuery(string cqNo)
        {
            BaseResponse<GetCQInfoByCodeResponse> cQInfoByCode = HttpBLL.GetCQInfoByCode(cqNo);
            if (cQInfoByCode == null || !cQInfoByCode.isSuccess)
            {
                MessageBox.Show("车签查询失败, 错误信息:" + cQInfoByCode?.respMessage + "，错误代码：" + cQInfoByCode?.respcode, "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Null-conditional reads cover a missing data object. With neither plate there is no
            // order to weigh against, so it stops here.
            if (string.IsNullOrEmpty(cQInfoByCode?.data?.carNumber) && string.IsNullOrEmpty(cQInfoByCode?.data?.carNumberExtend))
            {
                MessageBox.Show("查询不到该车签对应的运营单，请创单后再进行过磅！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // When both plates exist the operator chooses: OK weighs the tractor, Cancel weighs
            // the trailer, and any other dialog result weighs nothing.
            if (!string.IsNullOrEmpty(cQInfoByCode.data.carNumber) && !string.IsNullOrEmpty(cQInfoByCode.data.carNumberExtend))
            {
                string text = $"车牌号码为{cQInfoByCode.data.carNumber}，挂车车牌为{cQInfoByCode.data.carNumberExtend}。\r\n请选择";
                DialogResult dialogResult = new CustomDialogButton2().ShowMsg(text, cQInfoByCode.data.carNumber, cQInfoByCode.data.carNumberExtend, 120, 120);
                if (dialogResult == DialogResult.OK)
                {
                    CPQuery(cQInfoByCode.data.carNumber);
                }
                else if (dialogResult == DialogResult.Cancel)
                {
                    CPQuery(cQInfoByCode.data.carNumberExtend);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(cQInfoByCode.data.carNumber))
                {
                    CPQuery(cQInfoByCode.data.carNumber);
                    return;
                }
                if (!string.IsNullOrEmpty(cQInfoByCode.data.carNumberExtend))
                {
                    CPQuery(cQInfoByCode.data.carNumberExtend);
                    return;
                }
            }
        }

        /// <summary>
        /// Copies sign, type and previous tare from the plate lookup, then starts weighing. If data
        /// is null, those fields keep their old values.
        /// </summary>
        private void CPQuery(string cpNo)
        {
            BaseResponse<GetCarInfoByCodeResponse> carInfoByCode = HttpBLL.GetCarInfoByCode(cpNo);
            if (carInfoByCode == null || !carInfoByCode.isSuccess)
            {
                MessageBox.Show("车牌查询失败, 错误信息:" + carInfoByCode?.respMessage + "，错误代码：" + carInfoByCode?.respcode, "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (carInfoByCode.data != null)
            {
                SCANOBJECT.input_CarSign = carInfoByCode.data.carSign;
                SCANOBJECT.input_CarType = carInfoByCode.data.carType;
                SCANOBJECT.input_OldTareWeight = carInfoByCode.data.tareWeight.ToString();
            }
            // The plate must be set before WeighRequest, which refuses to weigh without it.
            SCANOBJECT.input_LicensePlateNumber = cpNo;
            WeighRequest(cpNo);
            // Clearing the scan code readies the field for the next scan; it also makes Reweigh
            // pass an empty key later.
            SCANOBJECT.input_ScanCode = "";
            if (callbackdic["updateformdatacallback"] != null)
            {
                callbackdic["updateformdatacallback"].ExecuteAsync(SCANOBJECT);
            }
        }

        /// <summary>
        /// Stores the weight with plain ToString, unlike the "0.00" format of the local path: 12.5
        /// becomes "12.5" here but "12.50" there.
        /// </summary>
        private void WeighResponse(double weight)
        {
            SCANOBJECT.input_TareWeight = weight.ToString();
            SCANOBJECT.input_WeightDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (callbackdic["updateformdatacallback"] != null)
            {
                callbackdic["updateformdatacallback"].ExecuteAsync(SCANOBJECT);
            }
        }

        /// <summary>
        /// Takes the weight in one of two ways, chosen by GlobalConfig.WeighConfig.On. If it is on,
        /// the scale is read synchronously. If it is off, a socket request is sent and no weight is
        /// set here.
        /// </summary>
        private void WeighRequest(string key)
        {
            if (string.IsNullOrEmpty(SCANOBJECT.input_LicensePlateNumber))
            {
                MessageBox.Show("车牌号不能为空", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (GlobalConfig.WeighConfig.On)
            {
                double weight;
                try
                {
                    weight = GetWeight(key);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("取重错误:" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                // A negative reading means no weight. Zero passes this check, but Upload later
                // rejects it.
                if (weight < 0.0)
                {
                    MessageBox.Show("重量无法获取", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                SCANOBJECT.input_TareWeight = weight.ToString("0.00");
                SCANOBJECT.input_WeightDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            else
            {
                SendDataType sendType = SendDataType.WeighRequest;
                // Sends the default waybill number, not the plate. The key argument is not used in
                // this branch.
                Form_ScanForWeighbridge.HKSocket.SynSendDataCallBack(sendType, WeighbridgeBLL.DefaultWaybillNo, null);
            }
        }

        private double GetWeight(string code)
        {
            return Weigh.GetStableWeight(code);
        }

        /// <summary>
        /// Stores the page's edited form so later steps work on the operator's values. Returns true
        /// in the code shown.
        /// </summary>
        public bool SendFormDataToNet(inputDataModel_WeighbridgeTare val)
        {
            try
            {
                SCANOBJECT = val;
                return true;
            }
            catch (Exception arg)
            {
                LogHelper.WriteLog("地磅称重界面发送数据到界面出现错误" + arg, "");
                return false;
            }
        }

        /// <summary>
        /// Plate autocomplete. It asks the base-data service for up to five plates containing the
        /// typed text and returns JSON with the matches and the query echoed back, so the page can
        /// match a reply to its input.
        /// </summary>
        public string QueryCP(string Object)
        {
            try
            {
                List<string> list = new List<string>();
                BaseRequest<BaseDataQueryRequest> request = new BaseRequest<BaseDataQueryRequest>
                {
                    devMac = GlobalConfig.LocalMac,
                    devType = "0",
                    body = new BaseDataQueryRequest
                    {
                        dbType = "1",
                        columns = "VEHICLE_PLATE_NO",
                        tableName = "t_exp_vehicle",
                        condition = "VEHICLE_PLATE_NO like '%" + Object?.Replace("'", "''") + "%'",
                        descs = "",
                        ascs = "",
                        current = "",
                        size = "5"
                    }
                };
                BaseResponse<BaseDataQueryResponse> baseResponse = new HttpFacade().BaseDataQuery(request);
                // A failed response is only logged; the method still returns JSON with an empty
                // list.
                if (!baseResponse.isSuccess)
                {
                    LogHelper.WriteLog("查询失败" + baseResponse.respMessage, "");
                }
                else
                {
                    // The records token is serialized, stripped of line breaks and parsed again as
                    // an array. Records without the plate column are skipped.
                    JObject jObject = (JObject)baseResponse.data.busiData;
                    JArray jArray = JArray.Parse(CleanString(jObject["records"].ToString()));
                    foreach (JObject item in jArray)
                    {
                        if (item.Property("VEHICLE_PLATE_NO") != null)
                        {
                            list.Add(item["VEHICLE_PLATE_NO"].ToString());
                        }
                    }
                }
                return JsonConvert.SerializeObject(new QueryCPResponse
                {
                    CPList = list,
                    query = Object
                });
            }
            catch (ArgumentOutOfRangeException ex)
            {
                LogHelper.WriteLog(ex.ToString(), "");
                return JsonConvert.SerializeObject(new QueryCPResponse
                {
                    CPList = new List<string>(),
                    query = Object
                });
            }
        }

        private string CleanString(string newStr)
        {
            return newStr.Replace("\n", "").Replace("\r", "");
        }

        /// <summary>
        /// Upload shows its own messages, so a null result or null data just ends here with nothing
        /// printed. The ticket is built from server-returned values because Upload has already
        /// cleared the form.
        /// </summary>
        public void PrintAndUpload(inputDataModel_WeighbridgeTare Object)
        {
            try
            {
                SCANOBJECT = Object;
                BaseResponse<UploadTareWeightResponse> val = Upload(Object);
                if (val == null || val.data == null)
                {
                    return;
                }
                DataForm tarePrintDataModel = new DataForm
                {
                    carNumber = val.data.carNumber,
                    carSign = val.data.carSign,
                    carType = val.data.carType,
                    opOrgName = val.data.opOrgName,
                    tareWeight = val.data.tareWeight,
                    weighDate = val.data.weighDate
                };
                // Printing happens when PrintTicket is constructed; failures land in the catch
                // below, which both logs them and shows them.
                new PrintTicket(tarePrintDataModel);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("打印失败:" + ex.ToString(), "");
                MessageBox.Show("打印失败, 错误信息:" + ex.Message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Checks the plate and a positive tare, then sends the record. On success it shows the
        /// success text, records the history, clears the form and pushes it. On any failure it
        /// returns null.
        /// </summary>
        public BaseResponse<UploadTareWeightResponse> Upload(inputDataModel_WeighbridgeTare Object)
        {
            SCANOBJECT = Object;
            if (string.IsNullOrEmpty(SCANOBJECT.input_LicensePlateNumber))
            {
                MessageBox.Show("车牌不能为空", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
            // Both an empty string and a non-positive value stop the upload; for example "0" or
            // "-3.5" asks the operator to weigh first.
            if (string.IsNullOrEmpty(SCANOBJECT.input_TareWeight) || SCANOBJECT.input_TareWeight.ToDouble() <= 0.0)
            {
                MessageBox.Show("请称重", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
            if (SCANOBJECT.input_TareWeight.ToString().ToDouble() <= 0.0)
            {
                MessageBox.Show("请称重", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
            BaseRequest<UploadTareWeightRequest> uploadTareWeightRequest = GetUploadTareWeightRequest(SCANOBJECT);
            BaseResponse<UploadTareWeightResponse> baseResponse = new HttpFacade().UploadTareWeight(uploadTareWeightRequest);
            if (baseResponse == null || !baseResponse.isSuccess)
            {
                MessageBox.Show("上传失败, 错误信息:" + baseResponse?.respMessage + "，错误代码：" + baseResponse?.respcode, "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
            // The success text goes into the error-message slot, which QueryFacade clears at the
            // next scan.
            if (callbackdic["errormsgcallback"] != null)
            {
                callbackdic["errormsgcallback"].ExecuteAsync(new object[1] { "操作成功" });
            }
            if (baseResponse.data != null)
            {
                InsertMyDataView(baseResponse.data);
            }
            // CleanInput already pushes the cleared form, so this push sends it again.
            CleanInput();
            if (callbackdic["updateformdatacallback"] != null)
            {
                callbackdic["updateformdatacallback"].ExecuteAsync(SCANOBJECT);
            }
            return baseResponse;
        }

        /// <summary>
        /// Reweighs using the plate already on the form; in local mode the current scan code is the
        /// key, which is empty after a successful CPQuery.
        /// </summary>
        public void Reweigh(inputDataModel_WeighbridgeTare Object)
        {
            SCANOBJECT = Object;
            WeighRequest(SCANOBJECT.input_ScanCode);
            if (callbackdic["updateformdatacallback"] != null)
            {
                callbackdic["updateformdatacallback"].ExecuteAsync(SCANOBJECT);
            }
        }

        /// <summary>
        /// Resets every form field after a successful upload. This and CleanWeightInput check the
        /// key and use ?. before calling back; the other methods index directly.
        /// </summary>
        private void CleanInput()
        {
            SCANOBJECT.input_LicensePlateNumber = string.Empty;
            SCANOBJECT.input_CarSign = string.Empty;
            SCANOBJECT.input_CarType = string.Empty;
            SCANOBJECT.input_OldTareWeight = string.Empty;
            SCANOBJECT.input_TareWeight = string.Empty;
            SCANOBJECT.input_WeightDate = string.Empty;
            SCANOBJECT.input_ScanCode = string.Empty;
            if (callbackdic.ContainsKey("updateformdatacallback"))
            {
                callbackdic["updateformdatacallback"]?.ExecuteAsync(SCANOBJECT);
            }
        }

        /// <summary>
        /// Clears only the weight and its time, keeping plate and vehicle data so the operator can
        /// reweigh.
        /// </summary>
        private void CleanWeightInput()
        {
            SCANOBJECT.input_TareWeight = "";
            SCANOBJECT.input_WeightDate = "";
            if (callbackdic.ContainsKey("updateformdatacallback"))
            {
                callbackdic["updateformdatacallback"]?.ExecuteAsync(SCANOBJECT);
            }
        }

        /// <summary>
        /// Maps status "1" to the uploaded label and anything else, null included, to not-uploaded.
        /// Puts the record at the front and sends the whole list; it always returns true.
        /// </summary>
        private bool InsertMyDataView(UploadTareWeightResponse data)
        {
            DataForm item = new DataForm
            {
                carNumber = data.carNumber,
                tareWeight = data.tareWeight,
                weighDate = data.weighDate,
                carSign = data.carSign,
                carType = data.carType,
                opOrgName = data.opOrgName,
                opUserName = data.opUserName,
                status = ((data.status == "1") ? "已上传" : "未上传"),
                memo = data.memo
            };
            DataHistoryForm.Insert(0, item);
            if (callbackdic.ContainsKey("datahistorycallback"))
            {
                callbackdic["datahistorycallback"]?.ExecuteAsync(DataHistoryForm);
            }
            return true;
        }

        /// <summary>
        /// The header and message fields are fixed values. The operator comes from the current
        /// user, and the form strings are copied unchanged, so the tare keeps the format of
        /// whichever weighing path produced it.
        /// </summary>
        private BaseRequest<UploadTareWeightRequest> GetUploadTareWeightRequest(inputDataModel_WeighbridgeTare Object)
        {
            return new BaseRequest<UploadTareWeightRequest>
            {
                devMac = GlobalConfig.LocalMac,
                devType = "0",
                body = new UploadTareWeightRequest
                {
                    aviType = 0,
                    isFirstTransfer = 1,
                    mac = GlobalConfig.LocalMacIPv4,
                    mty = "0140",
                    trace = 0,
                    opRecord = new UploadTareWeightOpRecordRequest
                    {
                        carNumber = Object.input_LicensePlateNumber,
                        opUserCode = HttpTransport.ServiceConfigHelper.CurrentUserInfo.userCode,
                        opUserName = HttpTransport.ServiceConfigHelper.CurrentUserInfo.employeeName,
                        tareWeight = Object.input_TareWeight,
                        carSign = Object.input_CarSign,
                        carType = Object.input_CarType,
                        weighDate = Object.input_WeightDate
                    }
                }
            };
        }

        /// <summary>
        /// An error whose text contains the word for weight also clears the weight and time, so no
        /// earlier reading stays on the form to upload. The message is shown in every case.
        /// </summary>
        public void SetErrorInfo(ErrorInfo_Data errorInfo)
        {
            if (errorInfo.ErrorString.Contains("重量"))
            {
                CleanWeightInput();
            }
            MessageBox.Show(errorInfo.ErrorString, "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }
}
