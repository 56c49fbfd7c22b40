/*
 * Turns station events into queued records and upload requests. UploadExceptionTime and the
 * no-lattice branch of OutboundGetoffPortCallBack put exception records on their business-layer
 * queues. The port callback also settles the control state m_strCtlState ("1", "2" or "3") and may
 * send it to HKSocket. setParam and SetConfigData store login identity, sound paths and system
 * type for later use: GetDataUploadRequest reads the login fields, and CheckMainData plays the
 * stored failure sound. SetPackageQueueModel turns raw package data into a queue entity, and
 * GetDataUploadRequest maps that entity onto the upload input, so the entity must be built first.
 */
using NORRAREL.Automation.Model.BusinessModel;
using System;
using System.Linq;
using System.Windows.Forms;
using common;
using HttpTransport;
using System.Media;
using Global;
using MyWebSocket;
using NORRAREL.Automation.Business;
using BizEntity;
using MyTcpSocket;
using LannoZo;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.Model.HttpModel;
using Newtonsoft.Json;

namespace ScanForOutbound_GetOff
{
    public partial class ScanForOutboundGetOffCore : LannoZo.WebCore
    {
        /// <summary>
        /// Builds a JSON body describing one exception interval, wraps it in a BaseRequest with
        /// this device's MAC and type, and enqueues it; nothing is sent from here. Any exception
        /// during building is logged and the record is dropped.
        /// </summary>
        public void UploadExceptionTime(long startTime, long stopTime, int type, int exceptionDetailType = 0, int expExceptionDetailType = 0, string code = null)
        {
            try
            {
                var data = new JObject();
                data.Add("compName", Global.GlobalConfig.CompName);
                data.Add("compIp", Global.GlobalConfig.LocalIPv4);
                // int.Parse throws when InOutFlag is empty or not numeric; the catch below then
                // swallows it and nothing is queued.
                data.Add("inOutFlag", int.Parse(Global.GlobalConfig.InOutFlag));
                data.Add("throughMode", 0);
                data.Add("waybillNo", code);
                data.Add("exceptionType", type);
                data.Add("exceptionDetail", exceptionDetailType);
                data.Add("expExceptionDetail", expExceptionDetailType);
                data.Add("exceptionStartTime", startTime);
                data.Add("exceptionStopTime", stopTime);
                // Interval is the plain difference in the caller's units, e.g. start 1000 and stop
                // 4500 give 3500.
                data.Add("intervalTime", stopTime - startTime);
                data.Add("extend1", this.GetCarSignNumValue());
                // The destination org code goes out only when a waybill code was passed; with a
                // null or empty code extend2 is null.
                data.Add("extend2", string.IsNullOrEmpty(code) ? null : currentDestOrgCode);
                data.Add("extend3", null);
                var req = new BaseRequest<JObject>()
                {
                    devMac = Global.GlobalConfig.LocalMac,
                    devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                    body = data
                };
                // The request is converted to a JObject so the queue holds a JSON token rather
                // than the typed request.
                ExceptionHandingTimeBLL.QueueException.Enqueue(JObject.FromObject(req));
            }
            catch (Exception ex)
            {
                common.LogHelper.WeighWriteLog("【下车】UploadExceptionTime 异常" + ex.ToString());
            }
        }

        /// <summary>
        /// Decides the control state for one parcel from the port reply. A daTouBi starting with
        /// "-" gives "2". Lattice 0 outside mode 1 gives "3" when a supplementary code is needed
        /// and "2" otherwise, and it also records an exception. Every other case gives "1". The
        /// state is only sent to HKSocket when extend1 is "1".
        /// </summary>
        public void OutboundGetoffPortCallBack(MyWebSocket.Return_Port_Websocket stReturnData)
        {
            bool bFlag = false;

            // bFlag stays false for a null extend1 or for any value other than "1", so the state
            // is computed but not sent.
            if (stReturnData.data.extend1 != null)
            {
                if (stReturnData.data.extend1 == "1")
                {
                    bFlag = true;
                }
                else if (stReturnData.data.extend1 == "0")
                {
                    bFlag = false;
                }
            }

            // Cleared first so a state left over from the previous parcel cannot be sent by
            // mistake.
            m_strCtlState = "";
            common.LogHelper.WriteLog("*****websoket return data: " + stReturnData.data.wayBillNo, "");
            // The negative daTouBi check is tested before the lattice number, so a negative value
            // gives "2" even when latticeNo is 0.
            if (!string.IsNullOrEmpty(stReturnData.data.daTouBi) && stReturnData.data.daTouBi.StartsWith("-"))
            {
                //DIC格口为负数 拉力电眼异常
                m_strCtlState = "2"; //留件方式抬杆
            }
            else
            {
                m_strCtlState = "1"; //供件
                // In mode 1 a zero lattice number is not treated as missing, and the state stays
                // "1".
                if (stReturnData.data.latticeNo == 0 && nCurrentMode != 1)
                {
                    #region          格口号缺省 返回格口号为0
                    if (this.m_bNeedSuppleCode)
                    {
                        m_strCtlState = "3";
                    }
                    else
                    {
                        m_strCtlState = "2"; //留件方式抬杆
                    }
                    #region//无格口号
                    // The enclosing branch already requires nCurrentMode != 1, so every parcel
                    // reaching this point shows the message and queues the exception.
                    if (this.nCurrentMode != 1 || this.nCurrentMode == 0)
                    {
                        var mes = "无格口号 " + stReturnData.data.daTouBi + " " + stReturnData.data.wayBillNo;
                        SetErrorMsg(mes);
                        common.LogHelper.WriteLog("*****" + mes, "");
                        QueueHelp<ExceptionEntity> inQueue = ExceptionBLL.QueueException;
                        // optTime subtracts the tick count of the Unix epoch and divides by 10000,
                        // giving milliseconds since 1970-01-01 UTC. opCode 171 matches the opCode
                        // used in GetDataUploadRequest.
                        ExceptionEntity exceptionEntity = new ExceptionEntity
                        {
                            OpCodeEnum = NORRAREL.Automation.Model.HttpModel.OpCodeEnum.SendException,
                            bussinessType = string.IsNullOrEmpty(Global.GlobalConfig.InOutFlag) ? 1 : int.Parse(Global.GlobalConfig.InOutFlag),
                            devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                            waybillNo = stReturnData.data.wayBillNo,
                            unusualCode = "Err_108",
                            unusualMsg = "无格口号",
                            cqNumber = this.GetCarSignNumValue(),
                            optTime = (common.Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000L,
                            opCode = 171,
                            Extend2 = currentDestOrgCode
                        };
                        inQueue.Enqueue(exceptionEntity);
                    }

                    // Only waybills already tracked in codeInterceptioLevel are raised to level 2;
                    // unknown waybills are not added.
                    if (this.codeInterceptioLevel.ContainsKey(stReturnData.data.wayBillNo))
                    {
                        codeInterceptioLevel[stReturnData.data.wayBillNo].level = 2;
                    }
                    #endregion
                    // m_nTemp is set only on this zero-lattice path; the other paths leave its
                    // previous value.
                    m_nTemp = 2; //扫描三段码形式只为拉杆
                    #endregion
                }
            }

            if (bFlag)
            {
                // State "3" is never sent over the socket; it is lowered to "2" first.
                if (m_strCtlState == "3")
                {
                    m_strCtlState = "2";
                }
                HKSocket.SynSendDataCallBack(SendDataType.PassState, m_strCtlState);
            }
        }

        //设置登录参数是，返回PDA信息
        public bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp, int m_lUserID)
        {
            // Stores connection identity and a copy of the login fields. GetDataUploadRequest
            // later reads m_strMac, m_strMacAndIp and these login fields, so this must run before
            // any upload request is built. Always returns true.
            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;

            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.employeeName = stLoginReturn.employeeName;

            m_locallUserID = m_lUserID;

            return true;
        }

        private void InitTaskWebSocket()
        {
            // Does nothing when SetTaskWsPort is null; the call's result is not awaited here.
            SetTaskWsPort?.ExecuteAsync();
        }

        public void SetCameraState(string strCameraState)
        {
            // Passes the camera state string straight to HandleCameraState.
            HandleCameraState(strCameraState);
        }

        //设置参数
        public bool SetConfigData(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            // Copies the prompt sound paths used elsewhere, e.g. strOperFailVoice by
            // CheckMainData. Paths are stored as given, without checking that the files exist.
            // Always returns true.
            strOperSuccessVoice = stSoundPath.strOperSuccessVoice;   //操作成功提示音路径
            strOperFailVoice = stSoundPath.strOperFailVoice;      //操作失败提示音路径
            strRouteFailVoice = stSoundPath.strRouteFailVoice;     //路由失败提示音路径
            strWarnVoice = stSoundPath.strWarnVoice;          //警告提示音路径
            strPackFillVoice = stSoundPath.strPackFillVoice;      //需要填写大小包提示音路径
            strWantedPackVoice = stSoundPath.strWantedPackVoice;    //拦件提示音路径
            strPauseVoice = stSoundPath.strPauseVoice;         //暂停提示音路径
            strStartByDVoice = stSoundPath.strStartByDVoice;       //继续下车提示音路径
            // Intercept sounds are keyed by negative codes -101, -102, -103 and -105. A path that
            // is empty or missing on disk is skipped, so an earlier entry for that code stays in
            // place.
            AddToInterceptVoiceDct("-101", stSoundPath.strReturnVoice);
            AddToInterceptVoiceDct("-102", stSoundPath.strChangeAddressVoice);
            AddToInterceptVoiceDct("-103", stSoundPath.strInterceptDeliveryVoice);
            AddToInterceptVoiceDct("-105", stSoundPath.strDiscardVoice);
            // Layer sounds 1 to 7 are handed to VoiceLayerHelper under the same keys that
            // VoiceLayerCallBack later passes as soundFloor.
            common.VoiceLayerHelper.SetConfig("1", stSoundPath.strTipVoiceLayer1);
            common.VoiceLayerHelper.SetConfig("2", stSoundPath.strTipVoiceLayer2);
            common.VoiceLayerHelper.SetConfig("3", stSoundPath.strTipVoiceLayer3);
            common.VoiceLayerHelper.SetConfig("4", stSoundPath.strTipVoiceLayer4);
            common.VoiceLayerHelper.SetConfig("5", stSoundPath.strTipVoiceLayer5);
            common.VoiceLayerHelper.SetConfig("6", stSoundPath.strTipVoiceLayer6);
            common.VoiceLayerHelper.SetConfig("7", stSoundPath.strTipVoiceLayer7);


            // m_iScanSystem and m_strSystemType are overwritten on every call, like the sound
            // paths above.
            m_iScanSystem = iSysType;
            m_strSystemType = strSystemType;

            return true;
        }

        private void AddToInterceptVoiceDct(string errorCode, string path)
        {
            if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
            {
                // The indexer replaces an existing entry instead of throwing on a duplicate key,
                // so SetConfigData can be called more than once.
                interceptVoiceDict[errorCode] = path;
            }
        }

        //数据校验:对车签、收发类型非空进行校验
        private bool CheckMainData()
        {
            // bReturn is true when validation fails; the method itself returns the opposite, true
            // meaning the data is valid.
            bool bReturn = false;
            string strMessage = "";

            // The car sign is checked first, so when both values are missing only the car-sign
            // message is shown.
            if (string.IsNullOrEmpty(GetCarSignNumValue()))
            {
                strMessage = "车签不能为空";
                bReturn = true;
            }
            else if (string.IsNullOrEmpty(GetRecvTypeValue()) && ioTypes.Count < 1)
            {
                // An empty receive type is only an error when ioTypes is also empty; with any
                // ioTypes entry, validation passes.
                strMessage = "收发类型不能为空";
                bReturn = true;
            }
            else
            {
                bReturn = false;
            }

            if (bReturn)
            {
                try
                {
                    //提示音
                    soundPlayer.SoundLocation = strOperFailVoice;
                    // Load reads the file synchronously and throws if the path is missing or bad,
                    // which leads to the missing-sound message below.
                    soundPlayer.Load();
                    soundPlayer.Play();
                }
                catch (Exception)
                {
                    SetErrorMsg("失败提示音不存在");
                }
                // m_bNoNesseryMsg records whether the last check failed; it is reset to false on
                // success.
                m_bNoNesseryMsg = true;
                // The validation message is set after any sound error message, so it is the last
                // one set.
                SetErrorMsg(strMessage);
                return false;
            }
            else
            {
                m_bNoNesseryMsg = false;
                return true;
            }
        }

        //分层播报
        public void VoiceLayerCallBack(VoiceLayerInfo stVoiceLayerInfo)
        {
            // Runs on the thread pool so the caller does not wait for display and playback. Values
            // "1" to "7" show the floor number; any other value shows nothing but still goes to
            // PlaySoundFloor.
            Task.Run(() =>
            {
                common.LogHelper.WriteLog("返回分层数为:" + stVoiceLayerInfo.soundFloor, "");
                try
                {
                    //提示音
                    switch (stVoiceLayerInfo.soundFloor)
                    {
                        case "1":
                            //更新界面显示
                            this.SetErrorMsg(string.Format("   {0}层", "1"));
                            break;
                        case "2":
                            //更新界面显示
                            this.SetErrorMsg(string.Format("   {0}层", "2"));
                            break;
                        case "3":
                            //更新界面显示
                            this.SetErrorMsg(string.Format("   {0}层", "3"));
                            break;
                        case "4":
                            //更新界面显示
                            this.SetErrorMsg(string.Format("   {0}层", "4"));
                            break;
                        case "5":
                            //更新界面显示
                            this.SetErrorMsg(string.Format("   {0}层", "5"));
                            break;
                        case "6":
                            //更新界面显示
                            this.SetErrorMsg(string.Format("   {0}层", "6"));
                            break;
                        case "7":
                            //更新界面显示
                            this.SetErrorMsg(string.Format("   {0}层", "7"));
                            break;
                    }
                    // A playback failure is caught here, so the outer catch only logs errors from
                    // logging or the display step.
                    try
                    {
                        common.VoiceLayerHelper.PlaySoundFloor(stVoiceLayerInfo.soundFloor);
                    }
                    catch (Exception)
                    {
                        SetErrorMsg("成功提示音不存在");
                    }
                }
                catch (Exception ex)
                {
                    common.LogHelper.WriteLog("PlayLayerVoice error" + ex, "");
                }
            });
        }

        //封装包的实体信息
        private common.QueueGetOffEntity SetPackageQueueModel(Package_Data package_Data, bool bIsBagCode)
        {
            // Builds the queue entity for one scanned package from the device data plus the
            // current UI values (car sign, next web point, input weight, receive type).
            common.QueueGetOffEntity entity = new common.QueueGetOffEntity();
            entity.code = package_Data.code;
            // Decimal.Parse throws on a null, empty or non-numeric dimension, and nothing here
            // catches it. Formatting pads to two decimals, e.g. "12.3" gives "12.30" and "7" gives
            // "7.00"; weight is passed through unchanged.
            entity.height = Decimal.Parse(package_Data.height).ToString("0.00");
            entity.weight = package_Data.weight;
            entity.length = Decimal.Parse(package_Data.length).ToString("0.00");
            entity.width = Decimal.Parse(package_Data.width).ToString("0.00");
            entity.mac = package_Data.mac;
            entity.DataType = package_Data.DataType;
            entity.PreviousWebPointName = "";
            // The next web point name is filled only when automatic next-org lookup is on;
            // NextWebPoint itself is always taken from the UI.
            if (!GetIsAutoGetNextOrgCode())
            {
                entity.NextWebPointName = "";
            }
            else
            {
                entity.NextWebPointName = GetNextWebPointNameValue();
            }
            entity.CarSignNum = GetCarSignNumValue();
            entity.PreviousWebPoint = "";
            entity.NextWebPoint = GetNextWebPointValue();



            entity.PutinWeight = GetPutinWeightValue();
            entity.VolumnWeight = "0";
            entity.cbxFee = "";
            DateTime dtime = DateTime.Now;
            // Uses the server time stored for this code when present and non-empty, otherwise
            // local time. Convert.ToDateTime throws on a malformed serverTime.
            var cisTime = codeInterceptioLevel.ContainsKey(package_Data.code) && !string.IsNullOrEmpty(codeInterceptioLevel[package_Data.code].serverTime) ? Convert.ToDateTime(codeInterceptioLevel[package_Data.code].serverTime) : DateTime.Now;
            var span = cisTime - dtime;
            // Server time wins only when it differs from local time by more than 20 seconds. For
            // example, server 10:00:30 against local 10:00:00 is 30 s, so server time is used; at
            // 10:00:15 it is 15 s, so local time is used.
            if (Math.Abs(span.TotalSeconds) > 20)
            {
                entity.createTime = (cisTime.ToUniversalTime().Ticks - 621355968000000000L) / 10000L;
            }
            else
            {
                entity.createTime = (dtime.ToUniversalTime().Ticks - 621355968000000000L) / 10000L;
            }
            // Create, modify and upload times share one value, in milliseconds since the Unix
            // epoch.
            entity.modifyTime = entity.createTime;
            entity.uploadTime = entity.createTime;
            entity.EffectiveTypeCode = "";
            // Codes prefixed R02T take the dicIoType key whose value is 退回, and R02Z the key for
            // 更址. If that value is absent they fall back to the UI receive type. With several keys
            // sharing the value, FirstOrDefault returns the first in enumeration order.
            if (package_Data.code.StartsWith("R02T"))
            {
                if (this.dicIoType.ContainsValue("退回"))
                {
                    entity.RecvType = this.dicIoType.FirstOrDefault(ioType => ioType.Value == "退回").Key;
                }
                else
                {
                    entity.RecvType = GetRecvTypeValue();
                }
            }
            else if (package_Data.code.StartsWith("R02Z"))
            {
                if (this.dicIoType.ContainsValue("更址"))
                {
                    entity.RecvType = this.dicIoType.FirstOrDefault(ioType => ioType.Value == "更址").Key;
                }
                else
                {
                    entity.RecvType = GetRecvTypeValue();
                }
            }
            else
            {
                entity.RecvType = GetRecvTypeValue();
            }

            entity.ScanTime = common.Clock.GetNow();
            // New entities start as not uploaded; UploadStateCode holds the enum's integer value.
            entity.UploadStateCode = Convert.ToInt32(common.UploadStateEnum.NotUpload);
            // bIsBagCode is copied as given, with no check against the code format.
            entity.IsPackage = bIsBagCode;
            entity.optArea = "";

            return entity;
        }

        private BizEntity.ScanForGetOff_Input GetDataUploadRequest(common.QueueGetOffEntity package_DataByQueue, bool bIsDeviceData = false)
        {
            // Maps a queue entity onto the upload input, filling fixed protocol values and the
            // login identity stored by setParam. On an exception the error is logged and the
            // partly filled object is still returned, never null.
            BizEntity.ScanForGetOff_Input stUploadData = new BizEntity.ScanForGetOff_Input();
            try
            {
                stUploadData.devMac = m_strMac;
                stUploadData.devType = "0";
                stUploadData.body.mac = m_strMacAndIp;
                stUploadData.body.aviType = 0;
                stUploadData.body.trace = 0;
                stUploadData.body.isFirstTransfer = 1;
                stUploadData.body.mty = "0140";
                stUploadData.body.opRecord.auxOpCode = "NEW";
                stUploadData.body.opRecord.auxRouteCode = "";
                stUploadData.body.opRecord.containerNo = package_DataByQueue.CarSignNum;
                stUploadData.body.opRecord.createOrgCode = m_stLoginReturn.orgCode;
                stUploadData.body.opRecord.createTerminal = Global.GlobalConfig.LocalIPv4;
                stUploadData.body.opRecord.createTime = package_DataByQueue.createTime;
                stUploadData.body.opRecord.createUserCode = m_stLoginReturn.userCode;
                stUploadData.body.opRecord.createUserName = m_stLoginReturn.employeeName;
                // desOrgCode, nextOrgCode and customData.repairCode all carry the entity's
                // NextWebPoint.
                stUploadData.body.opRecord.desOrgCode = package_DataByQueue.NextWebPoint;
                stUploadData.body.opRecord.deviceType = Global.GlobalConfig.CurrentDeviceType.ToString();
                stUploadData.body.opRecord.expType = 10;
                stUploadData.body.opRecord.expressContentCode = "PKG";
                stUploadData.body.opRecord.feeAmt = "";
                stUploadData.body.opRecord.feeFlag = 0;
                stUploadData.body.opRecord.frequencyNo = "";
                stUploadData.body.opRecord.waybillNo = package_DataByQueue.code;
                stUploadData.body.opRecord.ioType = package_DataByQueue.RecvType;
                stUploadData.body.opRecord.lineNo = "";
                stUploadData.body.opRecord.modifyOrgCode = "";
                stUploadData.body.opRecord.modifyTerminal = "";
                stUploadData.body.opRecord.modifyTime = package_DataByQueue.modifyTime;
                stUploadData.body.opRecord.modifyUserCode = "";
                stUploadData.body.opRecord.modifyUserName = "";
                stUploadData.body.opRecord.nextOrgCode = package_DataByQueue.NextWebPoint;
                stUploadData.body.opRecord.orgCode = m_stLoginReturn.orgCode;
                stUploadData.body.opRecord.uploadTime = package_DataByQueue.uploadTime;
                stUploadData.body.opRecord.transportTypeCode = "";
                stUploadData.body.opRecord.transferStatus = 0;
                stUploadData.body.opRecord.previousOrgCode = package_DataByQueue.PreviousWebPoint;
                stUploadData.body.opRecord.remark = "10010001";
                stUploadData.body.opRecord.sourceOrgCode = m_stLoginReturn.orgCode;
                stUploadData.body.opRecord.weighWeight = package_DataByQueue.weight;
                stUploadData.body.opRecord.pkgWidth = package_DataByQueue.width;
                stUploadData.body.opRecord.inputWeight = package_DataByQueue.PutinWeight;
                stUploadData.body.opRecord.pkgLength = package_DataByQueue.length;
                stUploadData.body.opRecord.pkgHeight = package_DataByQueue.height;
                stUploadData.body.opRecord.volumeWeight = package_DataByQueue.VolumnWeight;
                // opCode 171 is the same operation code that the no-lattice exception record uses.
                stUploadData.body.opRecord.opCode = 171;
                stUploadData.body.opRecord.pkgQty = 1;
                stUploadData.body.opRecord.customData.effectiveTypeCode = package_DataByQueue.EffectiveTypeCode;
                stUploadData.body.opRecord.customData.status = "";
                stUploadData.body.opRecord.customData.type = 0;   //类型提出来作为公共字段
                stUploadData.body.opRecord.routeCode = "";
                stUploadData.body.opRecord.customData.line = "0"; //line code 暂时传0
                stUploadData.body.opRecord.customData.repairCode = package_DataByQueue.NextWebPoint;
                stUploadData.body.opRecord.customData.pdaNo = "";
                stUploadData.body.opRecord.customData.needArrTruck = 0;
                // extend1 is "1" when the monitor login status flag is set, otherwise "0".
                stUploadData.body.opRecord.customData.extend1 = Global.GlobalConfig.MonitorLoginStatus ? "1" : "0";
                // extend2 is built as three comma-separated flags. The middle one marks automatic
                // next-org lookup and the last marks device data, e.g. auto lookup on with device
                // data gives "0,1,1", and both off gives "0,0,0".
                if (GetIsAutoGetNextOrgCode())
                {
                    stUploadData.body.opRecord.customData.extend2 = "0,1";
                }
                else
                {
                    stUploadData.body.opRecord.customData.extend2 = "0,0";
                }
                if (bIsDeviceData)
                {
                    stUploadData.body.opRecord.customData.extend2 += ",1";
                }
                else
                {
                    stUploadData.body.opRecord.customData.extend2 += ",0";
                }
                // inOutFlag is copied as the raw config string, unlike UploadExceptionTime, which
                // parses it to an int.
                stUploadData.body.opRecord.inOutFlag = Global.GlobalConfig.InOutFlag;
                stUploadData.body.opRecord.customData.optArea = package_DataByQueue.optArea;
                return stUploadData;
            }
            catch (Exception ex)
            {
                common.LogHelper.WriteLog("ScanForOutbound_GetOff-GetDataUploadRequest-Exception： " + ex, "");
            }

            return stUploadData;
        }
    }
}
