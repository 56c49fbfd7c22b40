/*
 * Handles the get-on scan workflow for the form: checking scanned codes, building upload requests,
 * queueing them and tracking their results. A scan enters ProcessScannedPackage, which filters and
 * checks the code and then hands it to RecordGetOnScan. RecordGetOnScan turns the scan into a
 * queue entity through CreateQueueEntity, builds the request with BuildGetOnRequest and enqueues
 * it with HandleUploadCallBack as the callback. It then adds the entity to the 50-entry
 * DataHistory list. CheckCodeWithDwsSort sets m_strValidState, which ProcessScannedPackage reads
 * to reject codes marked "2". Flagged codes are reported in the background through
 * BuildAbnormalMovingPartRequest and UploadAbnormalMovingPart.
 */
using CefSharp.WinForms;
using Camera;
using common;
using Global;
using HttpTransport;
using MyTcpSocket;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using BizEntity;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;

namespace ScanForGetOn
{
    public partial class Form1 : ICameraDisplay
    {
        /// <summary>
        /// 获取摄像头监控状态
        /// </summary>
        private void HandleCameraState(string strCameraState)
        {
            // Parses the camera-state JSON into Camera_State and shows it in deviceStateControl1
            // before any socket messages are sent.
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            Camera_State stCamera = jsSerializer.Deserialize<Camera_State>(strCameraState);
            this.deviceStateControl1.RefreshState(stCamera);
            // Only the first state update after m_bFirstGet was set sends the camera handle and
            // the announcement; clearing the flag first means later updates only refresh the
            // control.
            if (m_bFirstGet)
            {
                m_bFirstGet = false;
                HKSocket.SynSendDataCallBack(SendDataType.CameraState, CameraPicture.Handle.ToString());

                // Blocks the calling thread for 200 ms between the two socket sends, so the
                // camera-handle message goes out well before the sound request.
                Thread.Sleep(200);

                // The sound payload is pipe-delimited: org code, org name, op code 131 and the
                // text "上车", in that order.
                HKSocket.SynSendDataCallBack(SendDataType.SoundPlay, m_stLoginReturn.orgCode + "|" + m_stLoginReturn.orgName + "|" + 131 + "|" + "上车");
            }
        }

        /// <summary>
        /// 判断控件中信息是否符合要求
        /// </summary>
        /// <returns>检测是否合法</returns>
        private bool ValidateScanInput()
        {
            // Checks the car sign, then the line, then the receive type, and stops at the first
            // empty one, so only one message is ever shown. For example, with both car sign and
            // line empty, only the car-sign message appears.
            bool bContinue = false;
            string strType = string.Empty;
            if (string.IsNullOrEmpty(tbx_carSignNum.Text))
            {
                strType = "车签不能为空";
                bContinue = true;
            }
            else if (string.IsNullOrEmpty(((Control)panel_line).Text))
            {
                strType = "线路不能为空";
                bContinue = true;
            }
            else if (string.IsNullOrEmpty(cbx_recvType.Text))
            {
                strType = "收发类型不能为空";
                bContinue = true;
            }
            // On any failed check, plays the failure sound, shows the reason in
            // label_scanReturnError and returns false so callers stop processing the scan.
            if (bContinue)
            {
                try
                {
                    soundPlayer.SoundLocation = strOperFailVoice;
                    soundPlayer.Load();
                    soundPlayer.Play();
                }
                catch (Exception)
                {
                    label_scanReturnError.Text = "失败提示音不存在";
                }
                // m_bNoNesseryMsg ends up true after a failed validation and false after a passing
                // one.
                m_bNoNesseryMsg = true;
                label_scanReturnError.Text = strType;
                return false;
            }
            m_bNoNesseryMsg = false;
            return true;
        }

        /// <summary>
        /// 上车数据更新
        /// </summary>
        /// <param name="package_Data"></param>
        /// <returns></returns>
        private ScanForGetOn_Input BuildGetOnRequest(QueueGetOnEntity package_Data)
        {
            // Fills a new-record ("NEW") get-on request from the queue entity and the current form
            // fields. The line comes from panel_line and the next org from tbx_nextWebPoint, so
            // the UI state at call time matters.
            ScanForGetOn_Input Request = new ScanForGetOn_Input();
            try
            {
                Request.devMac = m_strMac;
                Request.devType = "0";
                Request.body = new Body_GetOn_input();
                Request.body.mac = m_strMacAndIp;
                Request.body.aviType = 0;
                Request.body.trace = 0;
                Request.body.isFirstTransfer = 1;
                Request.body.mty = "0140";

                Request.body.opRecord = new ServerClass_GetOn();
                Request.body.opRecord.auxOpCode = "NEW";
                Request.body.opRecord.auxRouteCode = "";
                Request.body.opRecord.containerNo = tbx_carSignNum.Text;
                Request.body.opRecord.createOrgCode = m_stLoginReturn.orgCode;
                Request.body.opRecord.createTerminal = m_strIp;
                // The create, modify and upload times come from the entity; CreateQueueEntity sets
                // all three to the same millisecond value.
                Request.body.opRecord.createTime = package_Data.createTime;
                Request.body.opRecord.createUserCode = m_stLoginReturn.userCode;
                Request.body.opRecord.createUserName = m_stLoginReturn.employeeName;
                Request.body.opRecord.desOrgCode = tbx_nextWebPoint.Text;
                Request.body.opRecord.deviceType = GlobalConfig.CurrentDeviceType.ToString();
                Request.body.opRecord.expType = 10;
                Request.body.opRecord.expressContentCode = "PKG";
                Request.body.opRecord.feeAmt = "";
                Request.body.opRecord.feeFlag = 0;
                Request.body.opRecord.frequencyNo = "";
                Request.body.opRecord.inOutFlag = GlobalConfig.InOutFlag;
                Request.body.opRecord.inputWeight = "0.0";
                // ioType takes the entity's RecvType, which CreateQueueEntity has already mapped
                // through dicIoTypeForGetOn. RecordGetOnScan only overwrites RecvType after this
                // request is built, so the request keeps the mapped value.
                Request.body.opRecord.ioType = package_Data.RecvType;
                Request.body.opRecord.waybillNo = package_Data.code;
                Request.body.opRecord.modifyOrgCode = m_stLoginReturn.orgCode;
                Request.body.opRecord.modifyTerminal = "";
                Request.body.opRecord.modifyTime = package_Data.modifyTime;
                Request.body.opRecord.modifyUserCode = "";
                Request.body.opRecord.modifyUserName = "";
                Request.body.opRecord.nextOrgCode = tbx_nextWebPoint.Text;
                Request.body.opRecord.opCode = 131;
                Request.body.opRecord.orgCode = m_stLoginReturn.orgCode;
                Request.body.opRecord.uploadTime = package_Data.uploadTime;
                Request.body.opRecord.transportTypeCode = "";
                Request.body.opRecord.transferStatus = 0;
                Request.body.opRecord.remark = "GetOn";
                Request.body.opRecord.sourceOrgCode = m_stLoginReturn.orgCode;
                Request.body.opRecord.weighWeight = "0.0";
                Request.body.opRecord.pkgWidth = package_Data.width;
                Request.body.opRecord.pkgLength = package_Data.length;
                Request.body.opRecord.pkgHeight = package_Data.height;
                Request.body.opRecord.volumeWeight = "0";
                Request.body.opRecord.pkgQty = 1;
                Request.body.opRecord.lineNo = ((Control)panel_line).Text;
                Request.body.opRecord.previousOrgCode = "";
                Request.body.opRecord.routeCode = "";
                Request.body.opRecord.customData = new CustomData_GetOn();
                Request.body.opRecord.customData.inOutDiff = "1";
                Request.body.opRecord.customData.lineFrequencyNo = null;

                // otFlag follows the overtime-car checkbox at the moment the request is built.
                if (cbx_IsOverTimeCar.Checked)
                    Request.body.opRecord.customData.otFlag = (int)OvertimeFlag.OverTime;
                else
                    Request.body.opRecord.customData.otFlag = (int)OvertimeFlag.NOrmal;

                Request.body.opRecord.customData.refId = "";
                Request.body.opRecord.customData.returnPart = "";
                Request.body.opRecord.customData.vehiclePlateNo = "";
                // extend1 is "1" when monitor login status is on, otherwise "0".
                Request.body.opRecord.customData.extend1 = GlobalConfig.MonitorLoginStatus ? "1" : "0"; //上车监控状态
                Request.body.opRecord.customData.extend2 = "0";
                // extend2 is two comma-separated flags: a leading "0" and then the weight-check
                // checkbox. With the box checked it becomes "0,1"; unchecked, "0,0".
                if (ckNeedWeight.Checked)
                {
                    Request.body.opRecord.customData.extend2 += ",1"; //复核允许差值
                }
                else
                {
                    Request.body.opRecord.customData.extend2 += ",0"; //复核允许差值
                }
                Request.body.opRecord.customData.optArea = package_Data.optArea;
            }
            catch (Exception e)
            {
                // Any exception is logged and the partly filled request is still returned, so the
                // caller may receive a request with fields left unset.
                LogHelper.WriteLog("ScanForGetOn-GetDataUploadRequest-Exception： " + e, "");
            }
            return Request;
        }

        /// <summary>
        /// 上车上传数据
        /// </summary>
        /// <param name="entity">上车数据</param>
        /// <returns>上传结果</returns>
        private int SendGetOnDeleteRequest(QueueGetOnEntity entity)
        {
            // Sends a "DELETE" get-on record for an already queued entity and returns 0 on
            // success, 2 when the server answers respcode "101", and 1 on any other failure or
            // exception. Unlike BuildGetOnRequest, it takes the car sign and next org from the
            // entity rather than the form.
            int nRet = 0;
            try
            {
                int nOpcode = 131;
                ScanForGetOn_Input stSendData = new ScanForGetOn_Input();
                string strAuxOpCode = "DELETE";
                Return_Common stCommon = new Return_Common();
                stSendData.devMac = m_strMac;
                stSendData.devType = "0";
                stSendData.body = new Body_GetOn_input();
                stSendData.body.mac = m_strMacAndIp;
                stSendData.body.aviType = 0;
                stSendData.body.trace = 0;
                stSendData.body.isFirstTransfer = 1;
                stSendData.body.mty = "0140";

                stSendData.body.opRecord = new ServerClass_GetOn();
                stSendData.body.opRecord.auxOpCode = strAuxOpCode;
                stSendData.body.opRecord.auxRouteCode = entity.code;
                stSendData.body.opRecord.containerNo = entity.CarSignNum;
                stSendData.body.opRecord.createOrgCode = m_stLoginReturn.orgCode;
                stSendData.body.opRecord.createTerminal = m_strIp;
                // Subtracting the tick count of the Unix epoch and dividing by 10,000 ticks per
                // millisecond gives Unix time in milliseconds. For example, one second past the
                // epoch is 10,000,000 ticks more, which yields 1000.
                stSendData.body.opRecord.createTime = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000; 
                stSendData.body.opRecord.createUserCode = m_stLoginReturn.userCode;
                stSendData.body.opRecord.createUserName = m_stLoginReturn.employeeName;
                stSendData.body.opRecord.desOrgCode = entity.NextWebPoint;
                stSendData.body.opRecord.deviceType = GlobalConfig.CurrentDeviceType.ToString();
                stSendData.body.opRecord.expType = 10;
                stSendData.body.opRecord.expressContentCode = "PKG";
                stSendData.body.opRecord.feeAmt = "";
                stSendData.body.opRecord.feeFlag = 0;
                stSendData.body.opRecord.frequencyNo = "FC21090104";
                stSendData.body.opRecord.inputWeight = "0.0";
                stSendData.body.opRecord.ioType = entity.RecvType;
                stSendData.body.opRecord.waybillNo = entity.code;
                stSendData.body.opRecord.modifyOrgCode = m_stLoginReturn.orgCode;
                stSendData.body.opRecord.modifyTerminal = "";
                stSendData.body.opRecord.modifyTime = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000; 
                stSendData.body.opRecord.modifyUserCode = "";
                stSendData.body.opRecord.modifyUserName = "";
                stSendData.body.opRecord.nextOrgCode = entity.NextWebPoint;
                stSendData.body.opRecord.opCode = nOpcode;
                stSendData.body.opRecord.orgCode = m_stLoginReturn.orgCode;
                stSendData.body.opRecord.uploadTime = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000;
                stSendData.body.opRecord.transportTypeCode = "";
                stSendData.body.opRecord.transferStatus = 0;
                stSendData.body.opRecord.remark = "GetOn";
                stSendData.body.opRecord.sourceOrgCode = m_stLoginReturn.orgCode;
                stSendData.body.opRecord.weighWeight = "0.0";
                stSendData.body.opRecord.pkgWidth = entity.width;
                stSendData.body.opRecord.pkgLength = entity.length;
                stSendData.body.opRecord.pkgHeight = entity.height;
                stSendData.body.opRecord.volumeWeight = entity.VolumnWeight;
                stSendData.body.opRecord.pkgQty = 1;
                stSendData.body.opRecord.lineNo = "";
                stSendData.body.opRecord.previousOrgCode = "";
                stSendData.body.opRecord.routeCode = "";
                stSendData.body.opRecord.customData = new CustomData_GetOn();
                stSendData.body.opRecord.customData.inOutDiff = "1";
                stSendData.body.opRecord.customData.lineFrequencyNo = "";

                if (cbx_IsOverTimeCar.Checked)
                    stSendData.body.opRecord.customData.otFlag = (int)OvertimeFlag.OverTime;
                else
                    stSendData.body.opRecord.customData.otFlag = (int)OvertimeFlag.NOrmal;

                stSendData.body.opRecord.customData.refId = "";
                stSendData.body.opRecord.customData.returnPart = "";
                stSendData.body.opRecord.customData.vehiclePlateNo = "";
                stSendData.body.opRecord.customData.optArea = entity.optArea;
                // extend1 here carries the get-on auto mode from the system config as an integer
                // string, not the monitor status used by BuildGetOnRequest.
                stSendData.body.opRecord.customData.extend1 = ((int)ToolsSystemConfig.GetAutoMode(GetonOrGetoff.GetonOrGetoff_GetOn)).ToString();
                stSendData.body.opRecord.customData.extend2 = "0";

                MyHttpTransport myHttpTransport = new MyHttpTransport();
                // Only an "OK" return counts as success; otherwise the server message from
                // stCommon is shown on the form before the error code is chosen.
                if (myHttpTransport.GetOn(stSendData, ref stCommon, ((BasePackageEntity)entity).IsPackage, 1) != "OK")
                {
                    label_scanReturnError.Text = stCommon.respMessage;
                    // Respcode "101" is the only server answer mapped to 2, so callers can tell it
                    // apart from other failures (1).
                    if (stCommon.respcode == "101")
                    {
                        nRet = 2;
                    }
                    else
                    {
                        nRet = 1;
                    }
                }
                else
                {
                    nRet = 0;
                }
            }
            catch (Exception e)
            {
                // Exceptions during building or sending are logged and reported as the generic
                // failure code 1.
                LogHelper.WriteLog("ScnForGetOn:UploadDataFromDgvToServer()" + e, "");
                nRet = 1;
            }
            return nRet;
        }

        private void NoOpHandler()
        {
        }
        /// <summary>
        /// 异常走件上传数据请求
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private BaseRequest<AbnormalMovingPartRequest> BuildAbnormalMovingPartRequest(string code, string strInfo, [Optional] string strIoTypeName)
        {
            // Builds the abnormal-item report for a code. The io type is chosen from the code
            // prefix or from the given type name, and the prefix is then stripped from the waybill
            // number.
            string ioType = string.Empty;
            try
            {      
                // The prefix checks are case-sensitive: "R02T" selects the "退回" entry and "R02Z"
                // the "更址" entry, each only when that key exists in dicIoTypeForGetOn.
                if (code.StartsWith("R02T"))
                {
                    if (dicIoTypeForGetOn.ContainsKey("退回"))
                    {
                        ioType = dicIoTypeForGetOn["退回"];
                    }
                }
                else if (code.StartsWith("R02Z"))
                {
                    if (dicIoTypeForGetOn.ContainsKey("更址"))
                    {
                        ioType = dicIoTypeForGetOn["更址"];
                    }
                }
                else
                {
                    // Codes without either prefix use the caller's type name, but only when it is
                    // non-empty and present in the dictionary; otherwise ioType stays empty.
                    if (!string.IsNullOrEmpty(strIoTypeName) && dicIoTypeForGetOn.ContainsKey(strIoTypeName))
                        ioType = dicIoTypeForGetOn[strIoTypeName];
                }
                // Upper-cases the code and removes both prefixes anywhere in it. For example,
                // "R02T12345" becomes "12345" with ioType taken from the "退回" entry.
                code = code.ToUpper().Replace("R02T", "").Replace("R02Z", "");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("上车，异常走件接口GetAbnormalMovingPartUploadRequest处理失败" + ex, "");
            }
            // The request is built even if the prefix handling above threw and was logged; in that
            // case code and ioType keep whatever values they had reached.
            BaseRequest<AbnormalMovingPartRequest> Request = new BaseRequest<AbnormalMovingPartRequest>();
            Request.devMac = GlobalConfig.LocalMac;
            Request.devType = GlobalConfig.CurrentDeviceType.ToString();
            Request.body = new AbnormalMovingPartRequest();
            Request.body.nextOrgCode = tbx_nextWebPoint.Text;
            Request.body.opCode = "131";
            Request.body.orgCode = m_stLoginReturn.orgCode;
            Request.body.createTime = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000; 
            Request.body.containerNo = tbx_carSignNum.Text;
            Request.body.empCode = m_stLoginReturn.userCode;
            // An empty io type is sent as null rather than as an empty string.
            Request.body.ioType = string.IsNullOrEmpty(ioType) ? null : ioType;
            Request.body.effectiveTypeCode = null;
            Request.body.previousOrgCode = null;
            Request.body.frequencyNo = null;
            Request.body.waybillNo = code;
            Request.body.weight = null;
            // deviceType carries the caller's message text (strInfo), such as the wanted-check or
            // sort-query message, rather than a device type.
            Request.body.deviceType = strInfo;
            return Request;
        }

        /// <summary>
        /// 异常走件上传数据
        /// </summary>
        /// <param name="strCode">运单号</param>
        /// <returns></returns>
        private void UploadAbnormalMovingPart(string strCode, string strInfo, [Optional] string strIoTypeName)
        {
            try
            {
                // Builds and sends the report and only logs the outcome; callers run it in
                // Task.Run and do not wait for it, so failures never reach the scan flow.
                BaseRequest<AbnormalMovingPartRequest> abnormalMovingPartUploadRequest = BuildAbnormalMovingPartRequest(strCode, strInfo, strIoTypeName);
                HttpFacade facade = new HttpFacade();
                BaseResponse<AbnormalMovingPartResponse> vipCode = facade.AbnormalMovingPartDataUpload(abnormalMovingPartUploadRequest);
                if (!vipCode.isSuccess)
                {
                    LogHelper.WriteLog("异常走件上传失败" + vipCode.respMessage, "");

                }
                else
                {
                    LogHelper.WriteLog("异常走件上传成功" + vipCode.respMessage, "");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("异常走件方法调用异常" + ex, "");
            }
        }

        /// <summary>
        ///根据车签查询车牌
        /// </summary>
        private void QueryPlateNumberByCarSign(string carcode)
        {
            try
            {
                // Queries the car-sign record (queryType "17", viewType "1") and writes the plate
                // number into tbx_CarNumInfo; all outcomes other than a found plate are only
                // logged.
                JObject para = new JObject();
                para.Add("viewType", "1");
                para.Add("queryValue", carcode);
                para.Add("queryType", "17");
                var requestBody = new BaseRequest<JObject>
                {
                    devMac = GlobalConfig.LocalMac,
                    devType = GlobalConfig.CurrentDeviceType.ToString(),
                    body = para
                };
                var response = new HttpTransport.HttpFacade().NewGetCQInfoByCode(requestBody);
                // A failed or missing response is logged, and processing continues to the data
                // check below, which then handles the null data.
                if (response == null || !response.isSuccess)
                {
                    LogHelper.WriteLog("车签查询失败, 错误信息:" + response?.respMessage + "，错误代码：" + response?.respcode + "警告", "");
                }

                JObject data = response?.data;
                // No data, or data that lacks both plate properties, leaves tbx_CarNumInfo
                // unchanged and only logs a message.
                if (data == null || (data.Property("carNumber") == null && data.Property("carNumberExtend") == null))
                {
                    LogHelper.WriteLog("查询不到该车签对应的运营单，请创单后再进行过磅！", "");
                }
                else
                {
                    //优先取出carNumberExtend
                    if (data.Property("carNumberExtend") != null)
                    {
                        // carNumberExtend wins when it is non-empty. When it is present but empty,
                        // the code falls through to carNumber; for example, carNumberExtend ""
                        // with carNumber set shows carNumber.
                        var temp = data.Value<string>("carNumberExtend");
                        if (!string.IsNullOrEmpty(temp))
                        {
                            this.tbx_CarNumInfo.Text = temp;
                            return;
                        }
                    }
                    //再去取carNumber
                    if (data.Property("carNumber") != null)
                    {
                        this.tbx_CarNumInfo.Text = data.Value<string>("carNumber");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("根据车签查询车牌接口异常" + ex.ToString(), "");
            }

            return;
        }

        /// <summary>
        /// 查询包件或运单重量
        /// </summary>
        /// <param name="operationCode"></param>
        /// <param name="packageCode"></param>
        /// <returns></returns>
        private string QueryPackageWeight(string operationCode, string packageCode)
        {
            // Returns the "weight" property of the check-again query as a string. It returns an
            // empty string when the request fails or the property is absent, and callers treat
            // empty as "no weight".
            var did = string.Empty;
            var para = new JObject();
            para.Add("queryValue", packageCode);
            para.Add("queryType", operationCode);
            para.Add("viewType", null);
            para.Add("extend1", null);
            para.Add("extend2", null);
            para.Add("extend3", null);
            var requestBody = new BaseRequest<JObject>
            {
                devMac = GlobalConfig.LocalMac,
                devType = GlobalConfig.CurrentDeviceType.ToString(),
                body = para
            };
            var facade = new HttpFacade();
            BaseResponse<JObject> response = facade.CheckAgainForPackage(requestBody);
            // The response is used without a null check, so CheckAgainForPackage is expected to
            // return an object here.
            if (response.isSuccess)
            {
                var channel = response.data;
                if (channel.Property("weight") != null)
                {
                    did = channel.Value<string>("weight");
                }
            }
            else
            {
                LogHelper.WriteLog("包件重量复核请求失败，" + response.respMessage, "");
            }
            return did;
        }

        /// <summary>
        /// 检查差值是否在范围内
        /// </summary>
        /// <param name="weight">秤重</param>
        /// <param name="code">运单号</param>
        private bool CheckWeightDifference(double weight, string code)
        {
            // The scale weights -1 and -2 are treated as "no scale connected": a notice asks the
            // user to turn off weight checking and the scan is rejected.
            if (weight == -1 || weight == -2)
            {
                NorrarelControl.MessageFrm.NoticeFrmShow($"还未连接电子秤，请关闭包重量\r\n复核哦", "");
                return false;
            }
            // Query type "110" is passed through to QueryPackageWeight unchanged.
            var strFlow = QueryPackageWeight("110", code);
            // A missing server weight becomes -1, which disables the comparison below; non-empty
            // text must parse as a number.
            var packageWgt = string.IsNullOrEmpty(strFlow) ? -1 : double.Parse(strFlow);
            double difference = Math.Abs(packageWgt - weight);
            double PermitWeight = string.IsNullOrEmpty(txbTempWeight.Text.Trim()) ? -1 : double.Parse(txbTempWeight.Text.Trim());
            // Rejects only when both the server weight and the allowed difference are known and
            // the gap exceeds it. For example, server 2.5, scale 2.0 and allowed 0.3 give a
            // difference of 0.5, which is rejected; with allowed 0.5 the scan passes.
            if (-1 != packageWgt && PermitWeight != -1 && difference > PermitWeight)
            {
                NorrarelControl.MessageFrm.NoticeFrmShow($"重量差异 {difference} KG，请核实", "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 扫描巴枪串口数据
        /// </summary>
        /// <param name="stPackageData"></param>
        /// <returns></returns>
        private bool ProcessScannedPackage(Package_DataByQueueGetOn stPackageData)
        {
            // Runs one scanned code through filtering, validation, the optional weight check and
            // the legality and wanted checks, then records it. It returns true only when
            // RecordGetOnScan has been called.
            bool bIsBagCode = false;

            LogHelper.WriteLog("ScanGetOff_GetHKInfo;" + new JavaScriptSerializer().Serialize(stPackageData), "");

            // Upper-cases and trims the code in place, so every later prefix check and lookup sees
            // the normalized value.
            stPackageData.code = stPackageData.code.ToUpper().Trim();
            // Split() with no arguments splits on whitespace, so a code containing an internal
            // space is checked as several codes.
            var checkInfo = NORRARELHttpTransport.CheckCodesAndType(stPackageData.code.Split(), null, null, false);
            // A result of type "CODE0004" is logged as a car sign and dropped before validation,
            // so scanning a car sign never enters the queue.
            if (checkInfo.ResultCode == "200" && checkInfo.Type == "CODE0004")
            {
                LogHelper.WriteLog("上车扫描到车签，过滤", "");
                return false;
            }
            // Form-field validation runs after the car-sign filter, so car signs are dropped
            // silently while other codes can show a validation error.
            if (!ValidateScanInput())
                return false;
            // The camera print job is queued before the weight and legality checks, so it is
            // queued even for codes rejected below.
            CameraBLL.EnqueueFacade(new CameraPrintCodeEntity
            {
                WayBillNo = stPackageData.code,
                OpCodeEnum = OpCodeEnum.GetOn,
                UserName = m_stLoginReturn.employeeName,
                NextOrgCode = tbx_nextWebPoint.Text,
                OpName = "上车"
            });
            // Only "CODE0002" codes are weight-checked, and only when the bag-weight checkbox is
            // on; a failed check rejects the scan.
            if (checkInfo.Type == "CODE0002" && cbIsCheckBagWeight.Checked)
            {
                double weight = GetWeight(stPackageData.code);
                if (!CheckWeightDifference(weight, stPackageData.code))
                {
                    return false;
                }
            }

            // Shows the code in the scan box and selects it so the next scan replaces it; the box
            // is cleared at the end only on success.
            tbx_scanArea.Text = stPackageData.code;
            tbx_scanArea.Focus();
            tbx_scanArea.SelectAll();
            label_scanReturnError.Text = "";
            // Outside offline mode, a state of "2" left by CheckCodeWithDwsSort rejects the scan
            // with the failure sound.
            if (ToolsSystemConfig.GetConfig(null).ModeInfo.Mode_Type != BizEntity.ModeType.离线模式 && m_strValidState == "2")
            {
                PlayFailSoundQuietly();
                label_scanReturnError.Text += "非法件";
                return false;
            }
            var checkWantedResponse = new HttpBLL().CheckWanted(stPackageData.code);

            // A wanted hit plays the failure sound, shows the message and starts a background
            // abnormal report, but does not stop the scan; the code is still recorded below.
            if (checkWantedResponse.IsSuccess)
            {
                PlayFailSoundQuietly();
                label_scanReturnError.Text = checkWantedResponse.Msg;
                //异常走件上传
                var normalMovingTask = Task.Run(() =>
                 {
                     UploadAbnormalMovingPart(stPackageData.code, checkWantedResponse.Msg, cbx_recvType.Text);
                 });
            }

            if (stPackageData.code.ToUpper().StartsWith("R02T") || stPackageData.code.ToUpper().StartsWith("R02Z"))
            {
                stPackageData.code.ToUpper().Replace("R02T", "").Replace("R02Z", "");
            }
            // The car sign and next org copied onto the scan data here are carried by
            // CreateQueueEntity into the queued entity.
            tbx_packetCode.Text = stPackageData.code;
            stPackageData.CarSignNum = this.tbx_carSignNum.Text;
            stPackageData.NextWebPoint = ((Control)this.sC_NextorgSelect).Text;
            stPackageData.optArea = "";
            // The same "CODE0002" type that triggers the weight check marks the scan as a bag code
            // for the queue entity and request.
            if (checkInfo.Type == "CODE0002")
            {
                bIsBagCode = true;
            }
            // Recording queues the upload, updates history and counters and plays the success
            // sound; the scan box is then cleared for the next code.
            RecordGetOnScan(stPackageData, bIsBagCode);
            tbx_scanArea.Text = "";
            return true;
        }

        /// <summary>
        /// 将包件条码维护到界面列表
        /// </summary>
        /// <param name="package_DataByQueue"></param>
        private void AddToScanHistory(QueueGetOnEntity package_DataByQueue)
        {
            // The newest entry goes to index 0, so DataHistory runs from newest to oldest.
            DataHistory.Insert(0, package_DataByQueue);

            // Trims from the end, so only the 50 most recent scans remain; a 51st insert drops the
            // oldest entry.
            while (DataHistory.Count > 50)
            {
                DataHistory.RemoveAt(DataHistory.Count - 1);
            }
            // Selects the first grid row and makes it current, so the newest scan is highlighted.
            if (DataHistory.Count > 0)
            {
                this.dataGridView1.Rows[0].Selected = true;
                this.dataGridView1.CurrentCell = this.dataGridView1.Rows[0].Cells[0];
            }
        }

        /// <summary>
        /// 入列
        /// </summary>
        /// <param name="stPackageData">包件数据</param>
        /// <param name="bIsBagCode">是否包号</param>
        private void RecordGetOnScan(Package_DataByQueueGetOn stPackageData, bool bIsBagCode)
        {
            // Builds the entity first, because BuildGetOnRequest reads its mapped RecvType, code
            // and times.
            QueueGetOnEntity package_DataByQueue = CreateQueueEntity(stPackageData, bIsBagCode);

            var request_package = BuildGetOnRequest(package_DataByQueue);
            // Queues the request for background checking and upload; HandleUploadCallBack receives
            // the result. WaybillNo is the code before prefix stripping, which the callback strips
            // again.
            ExpWayBillCheckBLL.EnqueueFacade(new ExpWayBillCheckQueueEntity
            {
                CallBack = HandleUploadCallBack,
                Id = Guid.NewGuid().ToString(),
                Request = request_package,
                WaybillNo = package_DataByQueue.code,
                devType = nMode.ToString(),
                bIsPackageCode = bIsBagCode,
                latticeNo = "",
                destOrgCode = "",
                sourceOrgCode = "",
                OpCode = OpCodeEnum.GetOn
            });

            // After the request has been queued, RecvType is replaced by a display name instead of
            // the mapped value, and the prefix is stripped. The history row therefore shows the
            // readable type and bare number.
            if (package_DataByQueue.code.StartsWith("R02T"))
            {
                if (dicIoTypeForGetOn.ContainsKey("退回"))
                {
                    package_DataByQueue.RecvType = "退回";
                }
                else
                {
                    package_DataByQueue.RecvType = cbx_recvType.Text;
                }
                // Stripping makes the history code match the stripped code that
                // HandleUploadCallBack looks up; for example, "R02Z678" is stored as "678".
                package_DataByQueue.code = package_DataByQueue.code.ToUpper().Replace("R02T", "").Replace("R02Z", "");
            }
            else if (package_DataByQueue.code.StartsWith("R02Z"))
            {
                if (dicIoTypeForGetOn.ContainsKey("更址"))
                {
                    package_DataByQueue.RecvType = "更址";
                }
                else
                {
                    package_DataByQueue.RecvType = cbx_recvType.Text;
                }
                package_DataByQueue.code = package_DataByQueue.code.ToUpper().Replace("R02T", "").Replace("R02Z", "");
            }
            else
            {
                package_DataByQueue.RecvType = cbx_recvType.Text;
            }

            AddToScanHistory(package_DataByQueue);
            PlaySuccessSoundQuietly();
            // Unless the receive-type lock is checked, the combo box resets to "正常" after each
            // recorded scan.
            if (!checkBox_recvTypeLock.Checked)
                cbx_recvType.Text = "正常";
            // Both the total scan count and the in-car package count rise by one per recorded
            // scan; HandleUploadCallBack may later reset the in-car count.
            nTotalScanNum++;
            label_totalScanNum.Text = nTotalScanNum.ToString();
            PackageNumInCar++;
            label_PackageNumInCar.Text = PackageNumInCar.ToString();
        }


        /// <summary>
        /// 设置包件队列数据
        /// </summary>
        /// <param name="query"></param>
        /// <param name="bIsBagCode"></param>
        /// <returns></returns>
        private QueueGetOnEntity CreateQueueEntity(Package_DataByQueueGetOn query, bool bIsBagCode = false)
        {
            // Maps the receive type through dicIoTypeForGetOn, using the prefix-specific entry for
            // "R02T" or "R02Z" codes when present, and copies the scan data into a new queue
            // entity.
            if (query.code.StartsWith("R02T"))
            {
                if (dicIoTypeForGetOn.ContainsKey("退回"))
                {
                    query.RecvType = dicIoTypeForGetOn["退回"];
                }
                else
                {
                    // Indexes the dictionary directly with the combo text, so the current receive
                    // type is expected to be a key of dicIoTypeForGetOn.
                    query.RecvType = dicIoTypeForGetOn[cbx_recvType.Text];
                }

            }
            else if (query.code.StartsWith("R02Z"))
            {
                if (dicIoTypeForGetOn.ContainsKey("更址"))
                {
                    query.RecvType = dicIoTypeForGetOn["更址"];
                }
                else
                {
                    query.RecvType = dicIoTypeForGetOn[cbx_recvType.Text];
                }

            }
            else
            {
                query.RecvType = dicIoTypeForGetOn[cbx_recvType.Text];
            }
            //获取当前时间戳
            long time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;

            // createTime, modifyTime and uploadTime share one millisecond timestamp, and the line
            // comes from panelLineName at the moment of the call.
            QueueGetOnEntity basePackageEntityGetOn = new QueueGetOnEntity
            {
                CarSignNum = query.CarSignNum,
                cbxFee = query.cbxFee,
                code = query.code,
                DataType = query.DataType,
                EffectiveTypeCode = query.EffectiveTypeCode,
                height = query.height,
                length = query.length,
                mac = query.mac,
                NextWebPoint = query.NextWebPoint,
                PreviousWebPoint = query.PreviousWebPoint,
                PutinWeight = query.PutinWeight,
                RecvType = query.RecvType,
                Str10 = query.Str10,
                Str9 = query.Str9,
                VolumnWeight = query.VolumnWeight,
                weight = query.weight,
                width = query.width,
                createTime = time,
                modifyTime = time,
                uploadTime = time,
                ScanTime = DateTime.Now,
                Line = panelLineName.Text
            };
            ((BasePackageEntity)basePackageEntityGetOn).IsPackage = bIsBagCode;
            basePackageEntityGetOn.optArea = query.optArea;
            // New entities start as NotUpload; HandleUploadCallBack later sets Success or Fail on
            // the matching history entry.
            basePackageEntityGetOn.UploadStateCode = Convert.ToInt32(UploadStateEnum.NotUpload);
            return basePackageEntityGetOn;
        }
        /// <summary>
        /// 包件入队后回调上传
        /// </summary>
        /// <param name="callBackEntity"></param>
        private void HandleUploadCallBack(ExpWayBillCheckCallBackEntity callBackEntity)
        {
            // Callbacks without an entity or response are ignored and leave counters, history and
            // the form as they are.
            if (callBackEntity == null || callBackEntity.Response == null)
            {
                return;
            }
            // An extend1 of "1" resets the in-car package count to 1.
            if (callBackEntity.extend1 == "1")
            {
                PackageNumInCar = 1;
            }
            // Success, or a failure whose extend1 is "2", resets nGetOnOnlyFailCount to 0; any
            // other failure adds one. For example, three failures in a row leave it at 3.
            if (callBackEntity.IsSuccess || (!callBackEntity.IsSuccess && callBackEntity.extend1 == "2"))
            {
                nGetOnOnlyFailCount = 0;
            }
            else
            {
                nGetOnOnlyFailCount++;
            }
            Return_Common scanForGetOnOutPut = callBackEntity.Response as Return_Common;
            // Strips the prefixes from the queued waybill number so it matches the stripped code
            // stored in DataHistory.
            var code = callBackEntity.Request.WaybillNo;
            if (code.ToUpper().StartsWith("R02T") || code.ToUpper().StartsWith("R02Z"))
            {
                code = code.ToUpper().Replace("R02T", "").Replace("R02Z", "");
            }
            // Updates only the first history entry with that code, and only if it is still among
            // the kept 50.
            var package = DataHistory.FirstOrDefault(x => x.code == code);
            if (package != null)
            {
                if (!string.IsNullOrEmpty(scanForGetOnOutPut?.data?.opRecord?.PDA_NO))
                {
                    package.NextWebPoint = scanForGetOnOutPut.data.opRecord.PDA_NO;
                }

                package.UploadStateCode = Convert.ToInt32(callBackEntity.IsSuccess ? UploadStateEnum.Success : UploadStateEnum.Fail);
                package.Info = scanForGetOnOutPut?.respMessage;
            }
            // Invoke runs clearData on the thread that owns the form's handle and waits for it to
            // finish.
            this.Invoke(new Action(() =>
            {
                clearData();
            }));
        }
        /// <summary>
        ///扫描单号
        /// </summary>
        /// <param name="strCode">单号</param>
        private bool CheckCodeWithDwsSort(CodeCheck_Data strCode)
        {
            // Runs the sort query for a code and records the result in m_strValidState: "1" for
            // legal, "2" for a code in the interceptor list. ProcessScannedPackage reads this
            // state.
            try
            {
                if (!ValidateScanInput())
                    return false;

                #region 单号缓存参数初始化，发送串口数据

                // Clears the state first, so a failed query leaves neither "1" nor "2" behind.
                m_strValidState = "";

                #region 上车合法性检验

                // Builds the sort query with the code, MAC and the auto mode from the system
                // config; the extend fields are sent empty.
                DWS_Sort_Input strSendData = new DWS_Sort_Input();
                DWS_Sort_Return stDwsSortReturn = new DWS_Sort_Return();
                strSendData.devMac = m_strMac;
                strSendData.devType = "0";
                strSendData.body.autoMode = ((int)ToolsSystemConfig.GetAutoMode(GetonOrGetoff.GetonOrGetoff_GetOff)).ToString();
                strSendData.body.wayBillNo = strCode.code;
                strSendData.body.mac = m_strMacAndIp;
                strSendData.body.extend1 = "";
                strSendData.body.extend2 = "";
                strSendData.body.extend3 = "";

                var retVal = myHttpTransport.DwsSortQuery(strSendData, ref stDwsSortReturn, false);
                // A non-"OK" result plays the failure sound, shows the server message, logs the
                // result and rejects the code.
                if (retVal != "OK")
                {
                    soundPlayer.SoundLocation = strOperFailVoice;
                    try
                    {
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (Exception)
                    {
                        label_scanReturnError.Text = "失败提示音不存在";
                    }
                    label_scanReturnError.Text = stDwsSortReturn.respMessage;

                    LogHelper.WriteLog("ScanForGetOn " + retVal, "");
                    return false;
                }

                //是否为非法件
                if (GlobalConfig.InterceptorCode.Split(',').Contains(stDwsSortReturn.data.DA_TOU_BI))
                {
                    // A sort result found in the comma-separated interceptor list marks the code
                    // "2", shows the message with the code, plays the wanted sound and reports the
                    // code in the background.
                    m_strValidState = "2";       //非法单号

                    label_scanReturnError.Text = stDwsSortReturn.respMessage + strCode.code;

                    // The wanted-item sound is set before the background report starts and is
                    // played just after.
                    soundPlayer.SoundLocation = strWantedPackVoice;
                    var normalMovingTask = Task.Run(() =>
                    {
                        UploadAbnormalMovingPart(strCode.code, stDwsSortReturn.respMessage, cbx_recvType.Text);
                    });
                    try
                    {
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (Exception)
                    {
                        label_scanReturnError.Text = "失败提示音不存在";
                    }
                }
                else
                {
                    // Any sort result outside the interceptor list marks the code as legal.
                    m_strValidState = "1";       //合法单号
                }

                #endregion

                tbx_scanArea.Focus();
                tbx_scanArea.SelectAll();
                // When m_bNeedSuppleCode is set, only legal codes are sent to the monitor and an
                // intercepted code returns false. Otherwise the monitor is told to clear, whatever
                // the state.
                if (m_bNeedSuppleCode)
                {
                    if (m_strValidState == "1")
                        HKSocket.SynSendDataCallBack(SendDataType.MonitorShow, strCode.code);
                    else
                        return false;
                }
                else
                {
                    HKSocket.SynSendDataCallBack(SendDataType.MonitorClear, strCode.code);
                }
                #endregion
            }
            catch (Exception e)
            {
                // Any exception is logged and the code is rejected with false.
                LogHelper.WriteLog("ScanForGetOn: SetCodeCheck(CodeCheck_Data strCode) " + e, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 播放失败提示语音
        /// </summary>
        private void PlayFailSoundQuietly()
        {
            // Plays the failure sound and ignores all errors, such as a missing sound file, so the
            // scan flow is never interrupted.
            try
            {
                soundPlayer.SoundLocation = strOperFailVoice;
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 播放成功提示语音
        /// </summary>
        private void PlaySuccessSoundQuietly()
        {
            try
            {
                // Plays the success sound with all errors ignored, in the same way as the failure
                // sound.
                soundPlayer.SoundLocation = strOperSuccessVoice;
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch (Exception)
            {
            }
        }
    }
}
