/*
 * Handles warehouse-transfer scanning for a page hosted in a web view. Camera reads arrive at
 * ReceiveDataEvent and are checked against the form values stored by SetForm and against
 * NORRARELHttpTransport. Accepted codes are pushed to the page, queued for upload and recorded for
 * operation counting, and the queued upload later reports back through UploadResult. SetLoginData
 * must run before OnLoad, and _deviceItemsCore must be assigned first, because OnLoad dereferences
 * both. ScanCode and DeleteOpt are the page's paths for manual entry and removal, and they share
 * the same request builder and JavaScript callbacks.
 */
using Camera;
using common;
using Global;
using HttpTransport;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using LannoZo;
using System.Media;
using NORRAREL.Automation.AcceptData;
using CefSharp;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.Model.ViewModel;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Business;
using ScanForTranWhs.ViewModels;

namespace ScanForTranWhs
{
    public class ScanForTranCore : WebCore
    {

        /// <summary>
        /// Holds the logged-in user and organisation, which are read by OnLoad, the upload request
        /// and the count record; it stays null until SetLoginData is called.
        /// </summary>
        private LoginData_Return _loginData;

        /// <summary>
        /// Keeps the page's form values under the keys carSignNo, currentwhs and to_whs; it stays
        /// null until SetForm runs, and CheckMain treats null as a missing vehicle tag.
        /// </summary>
        private Dictionary<string,object> inputModel = null;
        /// <summary>
        /// Assigned from outside before OnLoad; CameraStateChangedEvent uses it to turn camera
        /// states into the device list shown on the page.
        /// </summary>
        public DeviceItemsCore _deviceItemsCore;

        /// <summary>
        /// A single player is reused for every success sound, so a new scan's sound replaces one
        /// that is still playing.
        /// </summary>
        private SoundPlayer soundPlayer = new SoundPlayer();
        /// <summary>
        /// These voice file paths are empty until SetConfigData copies them in.
        /// </summary>
        private string strOperSuccessVoice = "";
        private string strOperFailVoice = "";
        private string strRouteFailVoice = "";
        private string strWarnVoice = "";
        private string strPackFillVoice = "";
        private string strWantedPackVoice = "";
        private string strPauseVoice = "";
        private string strStartByDVoice = "";

        /// <summary>
        /// Subscribes to the shared CodeReader for scan and camera-state events, then feeds the
        /// current camera status through the state handler once so the device list is filled before
        /// any change event arrives.
        /// </summary>
        public void OnLoad()
        {

            //检测到扫描回调
            CodeReader.GetInstance().SetOperationType("短驳").SetOrg(_loginData.orgName).ReceiveDataEvent += new CodeReader.ReceiveDataDelegate(ReceiveDataEvent);
            //相机状态发生变化回调
            CodeReader.GetInstance().CameraStateChangedEvent += new CodeReader.CameraStateChangedHandler(CameraStateChangedEvent);

            //基础建设
            CameraStateChangedEvent(CodeReader.GetInstance().GetCameraStatus().ToList());
        }

        public void SetLoginData(LoginData_Return loginData)
        {
            _loginData = loginData;
        }

        /// <summary>
        /// Only the first argument is used, and it must be the form dictionary, since the cast
        /// throws on any other type.
        /// </summary>
        public void SetForm(params object[] args)
        {
            SetInput((Dictionary<string, object>)args.GetValue(0));
        }


        private void SetInput(Dictionary<string, object> inputValue)
        {
            this.inputModel = inputValue;
        }

        /// <summary>
        /// Validates the form, checks the code type, shows the item on the page, then queues the
        /// upload and the statistics record. Nothing is queued when validation or the type check
        /// fails.
        /// </summary>
        public void ReceiveDataEvent(Camera.Data data)
        {
            var errormsg = CheckMain();
            if (!string.IsNullOrEmpty(errormsg))
            {
                GetJavascriptCallback("SetErrorMessage")?.ExecuteAsync(errormsg);
                return;
            }
            // CodeInfo is the scanned code; it is sent as a one-element array for type lookup.
            var code = data.CodeInfo;//使用ocr识别到的快递快递单号，去快递单号平台核实
            var packageItem = NORRARELHttpTransport.CheckCodesAndType(new[] { code });
          
            // Only the types CODE0001 and CODE0002 go on; any other type is logged and dropped
            // without telling the page.
            if (packageItem.Type != "CODE0001" && packageItem.Type != "CODE0002")
            {
                LogHelper.WriteLog("仅支持运单号或者包号", "");
                return;
            }
            var showListPackageItem = new ShowListPackageItem
            {
                NorrarelCode = data.CodeInfo,
                ScanTime = DateTime.Now.ToStringByDateTimeFFF(),
            };
            // The row is shown on the page before the upload. Its result arrives later through
            // UploadItemResult and is matched by waybillNo.
            GetJavascriptCallback("UploadItem")?.ExecuteAsync(showListPackageItem);
            var req = GetUploadRequest(showListPackageItem.NorrarelCode);
           
            // UploadResult runs when the queued check finishes. The count record queued next joins
            // the two warehouses into extend4, so currentwhs "A" and to_whs "B" give "A#B".
            ExpWayBillCheckBLL.EnqueueFacade(new ExpWayBillCheckQueueEntity
            {
                Request = req,
                OpCode = NORRAREL.Automation.Model.HttpModel.OpCodeEnum.ScanForTran,
                WaybillNo = data.CodeInfo,
                devType =  GlobalConfig.CurrentDeviceType + "",
                CallBack = UploadResult
            });
            //接口统计
            OperationCountBLL.EnqueueFacade(new NORRAREL.Automation.Model.HttpModel.BaseOperationCountEntity()
            {
                ID = Guid.NewGuid().ToString("N"),
                request = new NORRAREL.Automation.Model.HttpModel.BaseOperationCountRequest()
                {
                    compMac = GlobalConfig.LocalMac,
                    compIP = GlobalConfig.LocalIPv4,
                    devType = GlobalConfig.CurrentDeviceType.ToString(),
                    userCode = _loginData.userCode,
                    userName = _loginData.employeeName,
                    opCode = (int)NORRAREL.Automation.Model.HttpModel.OpCodeEnum.ScanForTran,
                    waybillNo = data.CodeInfo,
                    containerNo = this.inputModel["carSignNo"].ToString(),
                    orgCode = _loginData.orgCode,
                    orgName = _loginData.orgName,
                    prevOrgCode = "",
                    nextOrgCode = "",
                    destOrgCode = "",
                    latticeOrgCode = "",
                    latticeOrgName = "",
                    datoubi = "",
                    latticeThreeCode = "",
                    sourceOrgCode = "",
                    ioType = "01",
                    expType = GetExpType(data.CodeInfo),
                    optArea = "",
                    latticeNo = "",
                    effectiveTypeCode = "",
                    volume = "0,0,0",
                    weighWeight = "",
                    inputWeight = "",
                    optTime = Utils.GetLongTimeStamp(DateTime.Now),
                    extend1 = "",
                    extend2 = "",
                    extend3 = "",
                    extend4 = string.Format("{0}#{1}", this.inputModel["currentwhs"], this.inputModel["to_whs"]),
                    extend5 = ""
                }
            });
        }

        /// <summary>
        /// 参入值录入检查
        /// </summary>
        /// <returns></returns>
        private string  CheckMain()
        {
            // Checks the fields in a fixed order and returns the first failure's message, or an
            // empty string when all pass. A value counts as missing only if it is null or equal to
            // an empty string, so whitespace passes.
            object  tmp;
            if (inputModel == null)
                return "车签不能为空";
            inputModel.TryGetValue("carSignNo",out tmp);
            if (tmp ==null || tmp.Equals(""))
                return "车签不能为空";
            inputModel.TryGetValue("currentwhs", out tmp);
            if (tmp == null || tmp.Equals(""))
                return "请选择当前库房";
            inputModel.TryGetValue("to_whs", out tmp);
            if (tmp == null || tmp.Equals(""))
                return "请选择交件库房";
            return "";
        }

    
        /// <summary>
        /// Plays the success sound only when the response reports success. Either way, it reports
        /// the waybill and outcome back to the page.
        /// </summary>
        private void UploadResult(NORRAREL.Automation.Model.BusinessModel.ExpWayBillCheckCallBackEntity obj)
        {
            var resp = (obj.Response as NORRAREL.Automation.Model.HttpModel.BaseResponse<Newtonsoft.Json.Linq.JObject>);
            if (resp.isSuccess) {
                this.PlaySuccessSound();
            }
            // The waybill number comes from the request that was sent, so the page row can be
            // matched even when the response carries none.
            var showlist_param = new
            {
                waybillNo = (obj.Request.Request as NORRAREL.Automation.Model.ViewModel.TranWhsRequest).RequestBody.RequestOpRecord.WaybillNo,
                isSuccess = resp.isSuccess ? "上传成功" : "上传失败",
                respMessage = resp.respMessage
            };

            GetJavascriptCallback("UploadItemResult")?.ExecuteAsync(showlist_param);
        }


        /// <summary>
        /// Copies all eight voice paths from stSoundPath and always returns true.
        /// </summary>
        public bool SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            this.strOperSuccessVoice = stSoundPath.strOperSuccessVoice;
            this.strOperFailVoice = stSoundPath.strOperFailVoice;
            this.strRouteFailVoice = stSoundPath.strRouteFailVoice;
            this.strWarnVoice = stSoundPath.strWarnVoice;
            this.strPackFillVoice = stSoundPath.strPackFillVoice;
            this.strWantedPackVoice = stSoundPath.strWantedPackVoice;
            this.strPauseVoice = stSoundPath.strPauseVoice;
            this.strStartByDVoice = stSoundPath.strStartByDVoice;
            return true;
        }

        /// <summary>
        /// Load reads the file synchronously before Play starts asynchronously. Any exception is
        /// swallowed, so a sound problem never stops the result from reaching the page.
        /// </summary>
        private void PlaySuccessSound()
        {
            try
            {
                this.soundPlayer.SoundLocation = this.strOperSuccessVoice;
                this.soundPlayer.Load();
                this.soundPlayer.Play();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the upload request from the form values and login data; auxOpCode is "NEW" for
        /// scans and "DELETE" when called from DeleteOpt.
        /// </summary>
        private TranWhsRequest GetUploadRequest(string norrarelCode, string auxOpCode = "NEW")
        {
            // One timestamp is taken so that CreateTime and UploadTime are identical.
            var currentTime = Utils.GetLongTimeStamp(DateTime.Now); 
            
            return new TranWhsRequest
            {
                DevMac = GlobalConfig.LocalMac,
                RequestBody = new TranWhsRequest.Body
                {
                    IsFirstTransfer = "1",
                    RequestOpRecord = new TranWhsRequest.Body.OpRecord
                    {
                        AuxOpCode = auxOpCode,
                        OpCode = (int)NORRAREL.Automation.Model.HttpModel.OpCodeEnum.ScanForTran,
                        WaybillNo = norrarelCode,
                        ContainerNo = (string)this.inputModel["carSignNo"],
                        CreateOrgCode = _loginData.orgCode,
                        OrgCode = _loginData.orgCode,
                        CreateUserCode = _loginData.userCode,
                        CreateUserName = _loginData.employeeName,
                        CreateTerminal = GlobalData.LocalIPv4,
                        CreateTime = currentTime,
                        InOutFlag = GlobalConfig.InOutFlag,
                        ExpType = GetExpType(norrarelCode),
                        DeviceType = GlobalConfig.CurrentDeviceType + "",
                        CurrentWarehouse = (string)this.inputModel["currentwhs"],
                        DeliveryWarehouse = (string)this.inputModel["to_whs"],
                        UploadTime = currentTime
                    }
                }
            };
        }
        

        /// <summary>
        /// 手工输入
        /// </summary>
        /// <param name="code"></param>
        public void ScanCode(string code)
        {
            // Logs the manually typed code before checking it with the same type lookup that
            // camera scans use.
            LogHelper.WriteLog("手扫条码: " + code, "");
            var packageItem = NORRARELHttpTransport.CheckCodesAndType(new[] { code }, "137", code);
            // Any result code other than "200" shows an error on the page. A "404" replaces the
            // service's message with the fixed invalid-number text.
            if (packageItem.ResultCode != "200")
            {
                LogHelper.WriteLog("输入条码非法，条码：" + code + "返回条码类型为：" + packageItem.Type, "");
                string err_msg = packageItem.Info;
                if (packageItem.ResultCode == "404")
                {
                    err_msg = "【5】非法-非法单号" + code;
                }
                GetJavascriptCallback("SetErrorMessage")?.ExecuteAsync(err_msg);
            }
            // This check runs even after an error. A CODE0004 result puts the code into the page's
            // carSignNo field and does not upload it.
            if (packageItem.Type == "CODE0004")
            {
                GetJavascriptCallback("SetFormItem")?.ExecuteAsync("carSignNo", code);
            }       

        }

        //根据单号或者包号获取运单类型
        private int GetExpType(string packageItemNorrarelCode)
        {
            //R02开头是国际件，YT开头是高铁件，其他是代理件
            if (packageItemNorrarelCode.StartsWith("R02") || packageItemNorrarelCode.StartsWith("YT"))
            {
                // Codes starting with "R02" or "YT" map to Intel. For example,
                // "R02TYT2819016315061" and "YT123" give Intel, while "123" falls through to
                // Agent.
                return (int)Global.TransType.Intel;
            }
            return (int)Global.TransType.Agent;
        }

        /// <summary>
        /// 相机状态发生变化回调
        /// </summary>
        public void CameraStateChangedEvent(List<CameraState> states)
        {
            // RefreshState merges the new states into the device list, which is then pushed to the
            // page as an array.
            var list = _deviceItemsCore.RefreshState(states);
            _deviceItemsCore.SetDeviceItems(list.ToArray());
            
        }

        /// <summary>
        /// 自动填充当前库房字段
        /// </summary>
        /// <returns></returns>
        public string GetCurrentWhs()
        {
            // Returns the configured storeroom so the page can fill in the current-warehouse
            // field.
            return GlobalConfig.CompInfo.StoreRoom;
        }

        /// <summary>
        /// 删除库房操作
        /// </summary>
        /// <param name="waybillNo"></param>
        public void DeleteOpt(string waybillNo)
        {
          
            // Sends the same request shape as a scan, with AuxOpCode "DELETE", and sends its
            // result to DeleteUploadResult instead of UploadResult.
            var req = GetUploadRequest(waybillNo,"DELETE");
          
            
            ExpWayBillCheckBLL.EnqueueFacade(new ExpWayBillCheckQueueEntity
            {
                Request = req,
                OpCode = NORRAREL.Automation.Model.HttpModel.OpCodeEnum.ScanForTran,
                WaybillNo = waybillNo,
                devType = GlobalConfig.CurrentDeviceType + "",
                CallBack = DeleteUploadResult
            });
        }

        /// <summary>
        /// Unlike UploadResult, it plays no sound. It adds AuxOpCode "del" so the page's
        /// UploadItemResult handler can tell a removal from an upload.
        /// </summary>
        private void DeleteUploadResult(NORRAREL.Automation.Model.BusinessModel.ExpWayBillCheckCallBackEntity obj)
        {
            var resp = (obj.Response as NORRAREL.Automation.Model.HttpModel.BaseResponse<Newtonsoft.Json.Linq.JObject>);
            var showlist_param = new
            {
                waybillNo = (obj.Request.Request as NORRAREL.Automation.Model.ViewModel.TranWhsRequest).RequestBody.RequestOpRecord.WaybillNo,
                isSuccess = resp.isSuccess ? "上传成功" : "上传失败",
                respMessage = resp.respMessage,
                AuxOpCode = "del"
            };

            GetJavascriptCallback("UploadItemResult")?.ExecuteAsync(showlist_param);
        }
    }
}
