/*
 * Builds the JSON payloads that report unloading (get-off, op code 171) scans to the server, and
 * handles what comes back. The payloads combine one queued package entity with global login and
 * config values and with shared page state such as currentDestOrgCode, currentGeKou and
 * latticeOrgCode. DataUploadCallBack takes the server's reply and marks the matching DataHistory
 * entry as succeeded or failed. It also counts consecutive failures in nDebusOnlyFailCount and
 * broadcasts the result over the websocket server. DeleteData sends a record with a caller-chosen
 * aux op code straight through HttpFacade. QueryRecord looks up one waybill, inserts it into the
 * list and notifies the page through the bound JS callbacks.
 */
using System;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using HttpTransport;
using BizEntity;
using System.Net.WebSockets;
using CommonUserControl;
using CefSharp;
using common;
using Global;
using MyWebSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorrarelControl;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.Task;
using NORRAREL.Automation.Task.Vo;
using static Global.EnumCollection;
using LannoZo;

namespace ScanForOutbound_GetOff
{
    public partial class ScanForOutboundGetOffCore : WebCore
    {
        #region JsMethod


        /// <summary>
        /// Wraps one queued package as {"body":{"opRecord":{...}}} with auxOpCode "NEW". expType is
        /// 20 when bIsPackageCode is set and 10 otherwise. Any exception is logged and turns the
        /// result into null, so callers must handle a null request.
        /// </summary>
        private JObject NewGetDataUploadRequest(QueueGetOffEntity package_DataByQueue, bool bIsPackageCode = false, bool bIsDeviceData = false)
        {
            try
            {
                // Comma-separated flag string sent as customData.extend2: a leading "0", then the
                // auto-next-org flag, then the device-data flag. For example, auto-next-org on and
                // device data off gives "0,1,0".
                string guid = "0";
                if (GetIsAutoGetNextOrgCode())
                    guid += ",1";
                else
                    guid += ",0";
                if (bIsDeviceData)
                    guid += ",1";
                else
                    guid += ",0";

                // Suffix appended to the employee name in createUserName. It becomes "-0100" when
                // the next web point is locked, and "-X" is added for special-shaped sorting on
                // either finger lattice device type. Both can apply, giving "-0100-X".
                var userNameWz = "";//名称拼状态
                if (GetIsNextWebPointLockedValue())
                    userNameWz = "-0100";

                if (Global.GlobalConfig.IsAllowSpecialShapedSorting && isSepcialSharpCheck)
                {
                    if (Global.GlobalConfig.CurrentDeviceType == (int)EnumCollection.NORRARELDeviceType.FingerLatticeMachine ||
                        Global.GlobalConfig.CurrentDeviceType == (int)EnumCollection.NORRARELDeviceType.FingerOneReplaceThreeLatticeMachine)
                        userNameWz += "-X";
                }

                JObject customData = new JObject();
                customData.Add("extend1", Global.GlobalConfig.MonitorLoginStatus ? "1" : "0");
                customData.Add("extend2", guid);
                customData.Add("optArea", package_DataByQueue.optArea);
                customData.Add("vehiclePlateNo", GetVehiclePlateNoValue());
                // int.Parse throws if IsBackLine is not integer text; the catch above then makes
                // the whole request null.
                customData.Add("backPackageLine", int.Parse(Global.GlobalConfig.IsBackLine));

                JObject opRecord = new JObject();
                opRecord.Add("auxOpCode", "NEW");
                opRecord.Add("containerNo", package_DataByQueue.CarSignNum);
                opRecord.Add("createOrgCode", m_stLoginReturn.orgCode);
                opRecord.Add("createTerminal", Global.GlobalConfig.LocalIPv4);
                opRecord.Add("createTime", package_DataByQueue.createTime);
                opRecord.Add("createUserCode", Global.GlobalConfig.LoginInfoData.userCode);
                opRecord.Add("createUserName", Global.GlobalConfig.LoginInfoData.employeeName + userNameWz);
                opRecord.Add("customData", customData);
                // desOrgCode comes from the shared currentDestOrgCode field, while nextOrgCode
                // below comes from the entity's own NextWebPoint.
                opRecord.Add("desOrgCode", currentDestOrgCode);
                opRecord.Add("deviceType", Global.GlobalConfig.CurrentDeviceType.ToString());
                // Numeric here, whereas DeleteData sends expType as the string "10" or "20".
                opRecord.Add("expType", bIsPackageCode ? 20 : 10);
                opRecord.Add("inOutFlag", Global.GlobalConfig.InOutFlag);
                opRecord.Add("inputWeight", package_DataByQueue.PutinWeight);
                opRecord.Add("ioType", package_DataByQueue.RecvType);
                opRecord.Add("modifyTime", package_DataByQueue.modifyTime);
                opRecord.Add("nextOrgCode", package_DataByQueue.NextWebPoint);
                opRecord.Add("opCode", 171);
                opRecord.Add("orgCode", Global.GlobalConfig.LoginInfoData.orgCode);
                opRecord.Add("opStation", Global.GlobalConfig.CompName);
                opRecord.Add("pkgHeight", package_DataByQueue.height);
                opRecord.Add("pkgLength", package_DataByQueue.length);
                opRecord.Add("pkgWidth", package_DataByQueue.width);
                opRecord.Add("sourceOrgCode", Global.GlobalConfig.LoginInfoData.orgCode);
                opRecord.Add("transportTypeCode", "");
                opRecord.Add("uploadTime", package_DataByQueue.uploadTime);
                opRecord.Add("volumeWeight", package_DataByQueue.VolumnWeight);
                opRecord.Add("waybillNo", package_DataByQueue.code);
                opRecord.Add("weighWeight", package_DataByQueue.weight);

                opRecord.Add("schemeId", common.GlobalCommonConfig.schemeId);

                JObject body = new JObject();
                body.Add("opRecord", opRecord);

                JObject bodys = new JObject();
                bodys.Add("body", body);

                return bodys;
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.ToString(), "");
                return null;
            }
        }

        /// <summary>
        /// Builds a flat cross-belt message of type 8602 whose auxCode is the caller's opString.
        /// Lattice number, destination and lattice org code come from shared page fields.
        /// Exceptions are swallowed without logging and return null.
        /// </summary>
        private JObject CrossBeltDataUploadRequest(QueueGetOffEntity package_DataByQueue, string opString)
        {
            try
            {
                // The timestamp is taken once so that the signature and createTime are computed
                // from the same string.
                var time = common.CommonExtensions.ToStringByDateTimeFFF(DateTime.Now);
                var postData = new JObject
                {
                    { "mty", "8602" },
                    { "signature", HttpFacade.GetSignature("8602", time) },
                    { "createTime", time},
                    { "waybillNo", package_DataByQueue.code},
                    { "txId", "codevision"},
                    { "autoDeviceNo", "999"},
                    { "createUserCode", Global.GlobalConfig.LoginInfoData.userCode },
                    { "schemeId", GlobalCommonConfig.schemeId },
                    { "mac", Global.GlobalConfig.LocalMac },
                    { "latticeNo", currentGeKou },
                    { "destOrgCode", currentDestOrgCode },
                    { "latticeOrgCode", latticeOrgCode },
                    { "containerNo", package_DataByQueue.CarSignNum },
                    { "weight", package_DataByQueue.weight },//实物重量
                    { "auxCode", opString},
                    { "osdFlag",Global.GlobalConfig.MonitorLoginStatus ? "1" : "0" },
                    { "latticeThreeCode","" },
                    { "daTouBi" ,currentDaTouBi},
                    { "empCode" ,empCode },
                    { "extend1" ,""},
                    { "extend2" ,""},
                    { "extend3" ,""}
                };

                return postData;

            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Handles the server's reply to one upload: it updates the failure counter and package
        /// counter, updates the history entry and broadcasts the outcome to every websocket client.
        /// </summary>
        public void DataUploadCallBack(ExpWayBillCheckCallBackEntity callBackEntity)
        {
            //计算包裹号
            if (callBackEntity == null || callBackEntity.Response == null) { return; }//回调对象是null 直接返回
            // A success, or a failure whose extend1 is "2" or "3", resets the counter. Any other
            // failure adds one, so the counter holds the number of consecutive plain failures.
            if (callBackEntity.IsSuccess || !callBackEntity.IsSuccess && (callBackEntity.extend1 == "2" || callBackEntity.extend1 == "3"))
            {
                nDebusOnlyFailCount = 0;
            }
            else
            {
                nDebusOnlyFailCount++;
            }

            // extend1 "1" restarts the in-car package count at 1 whether or not the upload
            // succeeded.
            if (callBackEntity.extend1 == "1")
            {
                PackageNumInCar = 1;
            }

            // Response is read as Return_Common; the lines below take respMessage, respcode and
            // PDA_NO from it.
            var UploadResult = callBackEntity.Response as Return_Common;
            string strCode = callBackEntity.Request.WaybillNo;
            // Removes the R02T/R02Z marker so the code matches the history entries. The check and
            // the removal work on the upper-cased code, so "r02t123" becomes "123", while codes
            // without a marker keep their case.
            if (strCode.ToUpper().StartsWith("R02T") || strCode.ToUpper().StartsWith("R02Z"))
            {
                strCode = strCode.ToUpper().Replace("R02T", "").Replace("R02Z", "");
            }

            string NextWebPointName = null;

            //根据返回的code 去list里找这条记录,找到了改成失败或者成功
            var queryData = DataHistory.FirstOrDefault(x => x.code == strCode);
            // Only the first history entry with this code is updated; if none matches, the
            // callback still broadcasts.
            if (queryData != null)
            {
                // The list state follows IsSuccess, but the broadcast below judges success by
                // respcode "000", so the two can disagree.
                queryData.UploadStateCode = Convert.ToInt32(callBackEntity.IsSuccess ? UploadStateEnum.上传成功 : UploadStateEnum.上传失败);
                queryData.Info = UploadResult.respMessage;
                // Only for non-cross-belt uploads with auto-next-org on and a returned PDA_NO. The
                // entry then takes PDA_NO as its next web point name, and its Info becomes the
                // interceptor message if one exists for the code, else respMessage.
                if (!common.GlobalCommonConfig.isCrossBelt && GetIsAutoGetNextOrgCode() && !string.IsNullOrEmpty(UploadResult.data?.opRecord?.PDA_NO))
                {
                    queryData.NextWebPointName = UploadResult.data.opRecord.PDA_NO;
                    NextWebPointName = UploadResult?.respMessage;
                    if (_interceptorList.ContainsKey(strCode) && !string.IsNullOrEmpty(_interceptorList[strCode]))
                    {
                        NextWebPointName = _interceptorList[strCode];
                    }
                    queryData.Info = NextWebPointName;
                }
            }

            // A non-empty interceptor message for this code replaces the server message in what
            // the page shows.
            string strRetMsg = UploadResult?.respMessage;
            if (_interceptorList.ContainsKey(strCode) && !string.IsNullOrEmpty(_interceptorList[strCode]))
            {
                strRetMsg = _interceptorList[strCode];
            }

            //发送websocket
            var socketAction = new WebSocketAction
            {
                ActionName = "DataUploadCallback",
                Parameter = JsonConvert.SerializeObject(new
                {
                    strCode = strCode,
                    isSuccess = UploadResult?.respcode == "000" ? true : false,
                    strRetMsg = strRetMsg,
                    NextWebPointName = common.GlobalCommonConfig.isCrossBelt ? "" : UploadResult?.data?.opRecord?.PDA_NO
                })
            };
            // Sends to all sessions on the "/" service; Parameter is itself a JSON string, so
            // clients must parse it a second time.
            webSocketServer.WebSocketServices["/"].Sessions.Broadcast(JsonConvert.SerializeObject(socketAction));
        }

        #endregion

        #region 操作方法

        #region 上传

        /// <summary>
        /// Sends one record with aux op code opType to HttpFacade.NewGetOff. It returns 0 on
        /// success, 2 when respcode is "101", and 1 on any other failure or exception; strRet is
        /// set only when the server reports failure.
        /// </summary>
        private int DeleteData(QueueGetOffEntity model, string opType, ref string strRet)
        {
            try
            {
                string expType = "10";
                // Split() with no arguments splits on whitespace, so a code containing spaces is
                // checked as several codes. A 200 result of type CODE0002 switches expType to
                // "20".
                NORRAREL.Automation.AcceptData.CheckResult checkResultTemp = NORRAREL.Automation.AcceptData.NORRARELHttpTransport.CheckCodesAndType(model.code.Split(), "171", GetCarSignNumValue(), false);
                if (checkResultTemp.ResultCode == "200" && checkResultTemp.Type == "CODE0002")
                {
                    expType = "20";
                }

                // Unlike NewGetDataUploadRequest, extend2 is left empty here and no suffix is
                // added to createUserName.
                var customData = new JObject
                {
                    { "extend1", Global.GlobalConfig.MonitorLoginStatus ? "1" : "0" },
                    { "extend2", "" },
                    { "optArea", model.optArea},
                    { "vehiclePlateNo", GetVehiclePlateNoValue() },
                    { "backPackageLine", int.Parse(Global.GlobalConfig.IsBackLine)}
                };

                // Both desOrgCode and nextOrgCode use the record's NextWebPoint rather than the
                // shared destination field.
                JObject opRecord = new JObject {
                    { "auxOpCode", opType },
                    { "containerNo", model.CarSignNum },
                    { "createOrgCode", m_stLoginReturn.orgCode },
                    { "createTerminal", Global.GlobalConfig.LocalIPv4 },
                    { "createTime", model.createTime },
                    { "createUserCode", Global.GlobalConfig.LoginInfoData.userCode },
                    { "createUserName", Global.GlobalConfig.LoginInfoData.employeeName },
                    { "customData", customData },
                    { "desOrgCode", model.NextWebPoint },
                    { "deviceType", Global.GlobalConfig.CurrentDeviceType.ToString() },
                    { "expType", expType },
                    { "inOutFlag", Global.GlobalConfig.InOutFlag },
                    { "inputWeight", model.PutinWeight },
                    { "ioType", model.RecvType },
                    { "modifyTime", model.modifyTime },
                    { "nextOrgCode", model.NextWebPoint },
                    {"opCode", 171},
                    { "orgCode", Global.GlobalConfig.LoginInfoData.orgCode },
                    { "pkgHeight", model.height },
                    { "pkgLength", model.length },
                    { "pkgWidth", model.width },
                    { "sourceOrgCode", Global.GlobalConfig.LoginInfoData.orgCode},
                    { "transportTypeCode", ""},
                    { "uploadTime", model.uploadTime},
                    { "volumeWeight", model.VolumnWeight },
                    { "waybillNo", model.code },
                    { "weighWeight", model.weight },
                    { "schemeId", GlobalCommonConfig.schemeId },
                    { "opStation", Global.GlobalConfig.CompName }
                };

                JObject body = new JObject { { "opRecord", opRecord } };

                JObject bodys = new JObject {
                    { "body", body }
                };

                //增加mac字段
                bodys["devMac"] = Global.GlobalConfig.LocalMac;
                // devMac is placed at the top level of the envelope, beside "body", not inside
                // opRecord.
                BaseResponse<JObject> ret = new HttpFacade().NewGetOff(bodys);
                if (!ret.isSuccess)
                {
                    strRet = ret.respMessage;
                    SetErrorMsg(ret.respMessage);

                    if (ret.respcode == "101")
                    {
                        return 2;
                    }
                    LogHelper.WriteLog("ScanForOutbound_Getoff " + ret.respMessage, "");
                    return 1;
                }

                return 0;
            }
            catch (Exception ex)
            {
                // The exception is dropped without logging and strRet keeps its previous value.
                return 1;
            }

        }
        #endregion

        #region 解析

        /// <summary>
        /// Maps a query reply into the display model. Missing weights and dimensions become "0",
        /// the scan time is the current clock, and the destination name is the page's current value
        /// rather than anything in the reply.
        /// </summary>
        public CODE_DATA GetCodeDataFromRecord(Record_Return_Data record_Return_Data)
        {
            CODE_DATA mCodeData = new CODE_DATA
            {
                strCode = record_Return_Data.data.busiData.wayBillNo,
                strCarCode = record_Return_Data.data.busiData.containerNo,
                strPreWebPoint = record_Return_Data.data.busiData.previousOrgCode,
                strNextWebPoint = record_Return_Data.data.busiData.nextOrgCode,
                NextWebPointName = GetNextWebPointNameValue(), //目的网点名称  
                PreviousWebPointName = "",
                strGetWeight = record_Return_Data.data.busiData.weighWeight == null ? "0" : record_Return_Data.data.busiData.weighWeight,
                strVolumnWeight = record_Return_Data.data.busiData.volumnWeight == null ? "0" : record_Return_Data.data.busiData.volumnWeight,
                strLength = record_Return_Data.data.busiData.pkgLength == null ? "0" : record_Return_Data.data.busiData.pkgLength,
                strWidth = record_Return_Data.data.busiData.pkgWidth == null ? "0" : record_Return_Data.data.busiData.pkgWidth,
                strHeight = record_Return_Data.data.busiData.pkgHeight == null ? "0" : record_Return_Data.data.busiData.pkgHeight,
                strScanTime = common.Clock.GetNow().ToString("yyyy-MM-dd HH:mm:ss"),
                strState = "已上传",
                strTip = "",
                strInputWeight = record_Return_Data.data.busiData.inputWeight,
                strEffectiveTypeCode = record_Return_Data.data.busiData.effectiveTypeCode,
                strIOType = record_Return_Data.data.busiData.ioType
            };
            return mCodeData;
        }

        /// <summary>
        /// 从单号返回结果获取页面需要数据 模型
        /// </summary>
        /// <param name="record_Return_Data"></param>
        /// <returns></returns>
        public QueueGetOffEntity GetQueueDataFromRecord(Record_Return_Data record_Return_Data)
        {
            // Uses the same mapping as GetCodeDataFromRecord but builds a list entity that starts
            // marked as uploaded successfully.
            QueueGetOffEntity mCodeData = new QueueGetOffEntity
            {
                code = record_Return_Data.data.busiData.wayBillNo,
                CarSignNum = record_Return_Data.data.busiData.containerNo,
                PreviousWebPoint = record_Return_Data.data.busiData.previousOrgCode,
                NextWebPoint = record_Return_Data.data.busiData.nextOrgCode,
                NextWebPointName = GetNextWebPointNameValue(), //目的网点名称 
                PreviousWebPointName = "",
                weight = record_Return_Data.data.busiData.weighWeight == null ? "0" : record_Return_Data.data.busiData.weighWeight,
                VolumnWeight = record_Return_Data.data.busiData.volumnWeight == null ? "0" : record_Return_Data.data.busiData.volumnWeight,
                length = record_Return_Data.data.busiData.pkgLength == null ? "0" : record_Return_Data.data.busiData.pkgLength,
                width = record_Return_Data.data.busiData.pkgWidth == null ? "0" : record_Return_Data.data.busiData.pkgWidth,
                height = record_Return_Data.data.busiData.pkgHeight == null ? "0" : record_Return_Data.data.busiData.pkgHeight,
                ScanTime = Clock.GetNow(),
                UploadStateCode = Convert.ToInt32(UploadStateEnum.上传成功),
                Info = "",
                PutinWeight = record_Return_Data.data.busiData.inputWeight,
                EffectiveTypeCode = record_Return_Data.data.busiData.effectiveTypeCode,
                RecvType = record_Return_Data.data.busiData.ioType
            };

            return mCodeData;
        }

        #endregion

        #region 查询

        /// <summary>
        /// Looks up one waybill by code and, if it is found, adds it to the list, plays the success
        /// sound and asks the page to select it.
        /// </summary>
        private void QueryRecord(string strCode)
        {
            // Only the exact empty string is rejected with a notice; whitespace-only input is
            // still queried.
            if (strCode == "")
            {
                MessageFrm.NoticeFrmShow("请输入实物条码！", "", "", false);
                return;
            }

            //查询去掉广东安化码的一样，直接全部当成字符串，不转规整化之后的单号
            Code_Check_Input code_Check_Input = new Code_Check_Input();

            Record_Return_Data record_Return_Data = new Record_Return_Data();

            code_Check_Input.devMac = m_strMac;
            code_Check_Input.devType = "0";//设备类型 0-pc软件 1-手持
            code_Check_Input.body.queryValue = strCode;//查询单号
            code_Check_Input.body.queryType = "9";//根据单号查询
            code_Check_Input.body.viewType = "1";//返回包裹录入基本数据
            code_Check_Input.body.extend1 = "171";//操作码
            code_Check_Input.body.extend2 = "";
            code_Check_Input.body.extend3 = "";
            // "OK" is the only success value; on anything else the reply's respMessage is shown
            // and the returned string is logged.
            string retstr = myHttpTransport.QueryRecordByCode(code_Check_Input, ref record_Return_Data);
            if (retstr != "OK")
            {
                SetErrorMsg(record_Return_Data.respMessage);
                LogHelper.WriteLog("ScanForOutbound_Getoff " + retstr, "");
                return;
            }

            // A reply that succeeds but carries no waybill number means the record is no longer
            // stored locally.
            if (record_Return_Data.data.busiData.wayBillNo == null)
            {
                SetErrorMsg("该单本地库已不存在");
                return;
            }

            // Both models are built from the same reply; only the queue entity goes into the list,
            // and the display model supplies the code to select.
            CODE_DATA mCodeData = GetCodeDataFromRecord(record_Return_Data);

            InsertDataToList(GetQueueDataFromRecord(record_Return_Data));

            // 播放成功提示音
            try
            {
                // A missing or unreadable sound file only shows a message; the selection below
                // still runs.
                soundPlayer.SoundLocation = strOperSuccessVoice;
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch (Exception e)
            {
                SetErrorMsg("成功提示音不存在");
            }

            // Does nothing when the page has not bound the SelectEntity callback.
            SelectEntity?.ExecuteAsync(new object[] { mCodeData.strCode });
            return;
        }
        #endregion

        #region 清空

        /// <summary>
        /// Asks the page to clear its data through the bound callback and does nothing if the
        /// callback is unbound.
        /// </summary>
        private void ClearData()
        {
            SetClearData?.ExecuteAsync();
        }
        #endregion
        #endregion

        #region web socket
        /// <summary>
        /// 界面显示包裹信息
        /// </summary>
        public void SetWebSocketVolumn(WebSocketVolumnInfo webSocketVolumnInfo)
        {
            // The volume info is serialized here only for the log line.
            string strJsonData = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(webSocketVolumnInfo);
            LogHelper.WriteLog("收到websockert体积信息:" + strJsonData, "");

            // Passes the waybill number and its length, width and height to the page table, which
            // matches the row by waybill number.
            SetTableWLH?.ExecuteAsync(new object[] { webSocketVolumnInfo.wayBillNo, webSocketVolumnInfo.length, webSocketVolumnInfo.width, webSocketVolumnInfo.height });
        }
        #endregion
    }
}
