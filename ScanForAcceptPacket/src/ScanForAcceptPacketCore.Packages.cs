/*
 * Runs the accept-scan flow for packages: it checks each scanned package, records it on the form
 * and queues its upload. ProcessScannedPackage and ProcessNewAcceptPackage upper-case and trim the
 * barcode and check its type with the gateway. They then settle a weight and apply weight limits,
 * with ProcessScannedPackage also applying interception checks. Both write the checked weight back
 * into the package as a two-decimal string before handing it to the enqueue step, which parses
 * that string again. The enqueue step updates running counters and the scan history shown on the
 * form, and resets the shared SCANOBJECT input model. It then queues an upload request built from
 * the package. Rejections either report a message through the callbackdic UI callbacks or become
 * abnormal-report items.
 */
using BizEntity;
using common;
using common.Managers;
using common.Models;
using HttpTransport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SerialPortHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using NorrarelControl;
using LannoZo;

namespace ScanForAcceptPacket
{
    public partial class ScanForAcceptPacketCore
    {
        /// <summary>
        /// Fills an upload request from a dequeued package plus this instance's MAC, IP and login
        /// data; it never returns null, because any exception is only logged and the partly filled
        /// request is still returned.
        /// </summary>
        private ScanForAcceptPacket_Input BuildUploadRequest(QueueAcceptPacketEntity dequeData)
        {
            ScanForAcceptPacket_Input scanForAcceptPacket_Input = new ScanForAcceptPacket_Input();
            // Anything thrown below, such as Double.Parse on an empty or non-numeric weight, ends
            // filling at that point and leaves the remaining fields at their defaults.
            try
            {
					scanForAcceptPacket_Input.devMac = m_strMac;
                scanForAcceptPacket_Input.devType = "0";
                scanForAcceptPacket_Input.body.mac = m_strMacAndIp;
                scanForAcceptPacket_Input.body.aviType = 0;
                scanForAcceptPacket_Input.body.trace = 0;
                scanForAcceptPacket_Input.body.isFirstTransfer = 1;
                #region 三期揽收上传API预览
                // Fixed message type code for this request; it is sent as-is.
                scanForAcceptPacket_Input.body.mty = "0330";

                scanForAcceptPacket_Input.body.opRecord.waybillNo = dequeData.code;
                scanForAcceptPacket_Input.body.opRecord.createTerminal = m_strIp;
                scanForAcceptPacket_Input.body.opRecord.createTime = dequeData.createTime;
                scanForAcceptPacket_Input.body.opRecord.desOrgCode = dequeData.strDestOrgCode;
                scanForAcceptPacket_Input.body.opRecord.pkgLength = dequeData.length;
                scanForAcceptPacket_Input.body.opRecord.pkgHeight = dequeData.height;
                scanForAcceptPacket_Input.body.opRecord.pkgWidth = dequeData.width;
                scanForAcceptPacket_Input.body.opRecord.weighWeight = dequeData.weight;

                //没有重量就再支持把当前数据里的重量拿一下
                if (Double.Parse(scanForAcceptPacket_Input.body.opRecord.weighWeight) == 0)
                {
                    // A stored weight of 0 is replaced by a fresh reading for the same code,
                    // formatted with two decimals, so a reading of 3.456 is sent as "3.46".
                    scanForAcceptPacket_Input.body.opRecord.weighWeight = this.GetWeight(dequeData.code).ToString("0.00");
                }

                scanForAcceptPacket_Input.body.opRecord.takingCustomerCode = dequeData.strCustomerId;
                scanForAcceptPacket_Input.body.opRecord.takingEmployeeCode = dequeData.strEmployeeId;

                
                // The effective-time field takes the queued cbxFee value, which CreateQueueEntity
                // fills from SCANOBJECT.input_TakingEffectiveTime.
                scanForAcceptPacket_Input.body.opRecord.takingEffectiveTime = dequeData.cbxFee;

                {
                    LogHelper.WriteLog("***timeType" + SCANOBJECT.input_TakingEffectiveTime, "");
                }



                if (SCANOBJECT.checked_Voice == true)
                {
                    scanForAcceptPacket_Input.body.opRecord.extend2 = "0";
                }
                else
                {
                    scanForAcceptPacket_Input.body.opRecord.extend2 = "0";
                }
                scanForAcceptPacket_Input.body.opRecord.daTouBi = "";
                scanForAcceptPacket_Input.body.opRecord.takingCustomerCode = dequeData.strCustomerId;
                scanForAcceptPacket_Input.body.opRecord.customerName = dequeData.strCustomerName;
                scanForAcceptPacket_Input.body.opRecord.takingEmployeeCode = dequeData.strEmployeeId;
                scanForAcceptPacket_Input.body.opRecord.employeeName = dequeData.strEmployeeName;
                scanForAcceptPacket_Input.body.opRecord.frequency = dequeData.EffectiveTypeCode;

                // Joins the logged-in user's code and name with a semicolon, for example "U01;Li".
                scanForAcceptPacket_Input.body.opRecord.extend4 = m_stLoginReturn.userCode + ";" + m_stLoginReturn.userName;

                scanForAcceptPacket_Input.body.opRecord.opStation = Global.GlobalConfig.CompName;
                // The monitor login status is sent as the string "1" or "0" rather than as a
                // boolean.
                scanForAcceptPacket_Input.body.opRecord.osdFlag = Global.GlobalConfig.MonitorLoginStatus ? "1" : "0";
                scanForAcceptPacket_Input.body.opRecord.deviceType = Global.GlobalConfig.CurrentDeviceType.ToString();
                scanForAcceptPacket_Input.body.opRecord.schemeId = dequeData.schemeId;
                // The R02T test is made first, so a code that passes both helpers is flagged
                // "R02T"; a code that passes neither is flagged "NONE".
                scanForAcceptPacket_Input.body.opRecord.returnFlag = HttpTransport.R02TZService.R02TZHelper.IsR02T(dequeData.code) ? "R02T" : HttpTransport.R02TZService.R02TZHelper.IsR02Z(dequeData.code) ? "R02Z" : "NONE";
                #endregion
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ScanForAcceptPacket-GetDataUploadRequest-Exception： " + ex, "");
            }
            // The request is returned even after a caught exception, so callers cannot tell a
            // partial request from a complete one.
            return scanForAcceptPacket_Input;
        }

        private void AdjustListViewHeight(ListView listView, int height)
        {


        }

        /// <summary>
        /// 上传QueueAcceptPacketEntity数据
        /// </summary>
        /// <param name="stPackageData"></param>
        private void FacadeEnqueue2(BizEntity.Package_Data stPackageData)
        {
            // Counts the package, pushes the new statistics to the form, and clears the
            // per-package inputs that are not pinned by their checkboxes. It then writes a history
            // row or an audit-page record, and finally queues the upload request with
            // DataUploadCallBack as its completion callback.
            LogHelper.WriteLog("start FacadeEnqueue:" + stPackageData.code, "");
            //转换队列实体
          

            QueueAcceptPacketEntity qapModel = SetPackageQueueModel(stPackageData);


            // The queued weight must parse as a double, because this line is outside any try
            // block; an exception here would stop the method before anything is queued.
            dWholeWeight += Double.Parse(qapModel.weight);
            nTotalScanNum++;
            PackageNumInCar++;

            List<KeyValuePair<string, string>> nameValueCollection = new List<KeyValuePair<string, string>>();
            nameValueCollection.Add(new KeyValuePair<string, string>("totalScanCount", nTotalScanNum.ToString()));
            nameValueCollection.Add(new KeyValuePair<string, string>("piecesCountInCar", PackageNumInCar.ToString()));
            // "{0:F}" uses the current culture's default fixed-point precision, which is usually
            // two decimals, so a running total of 12.5 is shown as "12.50".
            nameValueCollection.Add(new KeyValuePair<string, string>("totalWeight", string.Format("{0:F}", dWholeWeight)));

            // The null-conditional only guards a null callback; a missing dictionary key would
            // still throw here.
            callbackdic["statisticaldatacallback"]?.ExecuteAsync(nameValueCollection);

            //清空数据
            if (!SCANOBJECT.checked_CustomNow)
            {
                // Customer, destination and dimension inputs survive to the next scan only while
                // their "keep" checkbox is ticked; otherwise they return to empty or "0".
                SCANOBJECT.input_Custom = "";
                SCANOBJECT.input_CustomNow = "";
            }
            if (!SCANOBJECT.checked_DestinationOrgNow)
            {
                SCANOBJECT.input_DestinationOrg = "";
                SCANOBJECT.input_DestinationOrgNow = "";
            }

            if (!SCANOBJECT.checked_InputLength)
            {
                SCANOBJECT.input_Length = "0";
            }
            if (!SCANOBJECT.checked_InputWidth)
            {
                SCANOBJECT.input_Width = "0";
            }
            if (!SCANOBJECT.checked_InputHeight)
            {
                SCANOBJECT.input_Height = "0";
            }

            // The scan code and all weight inputs are always reset, whatever the checkboxes say.
            SCANOBJECT.input_ScanCode = "";
            SCANOBJECT.input_WeighWeight = "0";
            SCANOBJECT.input_PutInWeight = "0";
            SCANOBJECT.input_VolumeWeight = "0";

            //界面复位
            callbackdic["scanareacallback"]?.ExecuteAsync(SCANOBJECT);

            // The success sound plays only when the voice option is off.
            if (SCANOBJECT.checked_Voice == false)
            {
                PlaySuccessSound();
            }

            try
            {
                // PassOrder is raised before the form is updated, so its subscribers see each
                // package even when the history update below throws.
                PassOrder?.Invoke(qapModel.code, Convert.ToDouble(qapModel.weight));
                //只有TsMode开启且设备类型为8号设备的时候才会被执行
                if (Global.GlobalConfig.TsMode && Global.GlobalConfig.CurrentDeviceType == (int?)DevTypeEnum.audit)
                {
                    LogHelper.WriteLog("准备向页面写入数据", "");
                    // In the audit branch the sequence number is incremented before use, while the
                    // history branch uses it first and increments afterwards.
                    SequenceNo = SequenceNo + 1;
                    DwsSortQueryResponseNew DWSResponse = null;
                    //时效转件流程中有用到
                    if (CommonData.ModeNewItems.TryGetValue(qapModel.code, out ModeNewItem modeNewItem))
                    {
                        if (modeNewItem.Response is DwsSortQueryResponseNew response)
                        {
                            DWSResponse = response;
                        }
                    }
                    // The sorting port comes from the DWS response cached in
                    // CommonData.ModeNewItems for this code; when there is no cached entry it is
                    // serialized as null.
                    var useraa = JsonConvert.SerializeObject(new
                    {
                        index = SequenceNo,
                        isSuccess = true,
                        mailType = 1,
                        code = qapModel.code,
                        employeeName = qapModel.strEmployeeName,
                        customerName = qapModel.strCustomerName,
                        cbxFee = qapModel.strCbxFee,
                        destOrgName = qapModel.strDestOrgName,
                        weight = qapModel.weight,
                        sortingPort = DWSResponse?.LATTICE_NO,
                        length = qapModel.length,
                        width = qapModel.width,
                        height = qapModel.height,
                        scanTime = DateTime.Now.ToStringByDateTimeFFF(),
                        reportSuccessFlag = "未上传",
                        info = ""
                    });
                    // The audit page receives the record as a JSON string rather than as an
                    // object.
                    dWSCore.ReceiveDataSetPackageDataFunc(useraa);
                }
                else
                {
                    //构造历史记录
                    DataHistoryOnForm dataHistoryOnForm = new DataHistoryOnForm();
                    dataHistoryOnForm.index = (SequenceNo).ToString();
                    // The code shown in history is upper-cased with the R02T and R02Z markers
                    // removed, so "r02tAB12" is shown as "AB12".
                    dataHistoryOnForm.code = qapModel.code.ToUpper().Replace("R02T", "").Replace("R02Z", "");
                    dataHistoryOnForm.strCbxFee = qapModel.strCbxFee;
                    dataHistoryOnForm.strDestOrgName = string.IsNullOrEmpty(qapModel.strDestOrgName) ? "" : qapModel.strDestOrgName;
                    dataHistoryOnForm.state = qapModel.UploadStateName;
                    dataHistoryOnForm.weight = qapModel.weight;
                    dataHistoryOnForm.volumnWeight = qapModel.VolumnWeight.ToString();
                    dataHistoryOnForm.height = qapModel.height;
                    dataHistoryOnForm.length = qapModel.length;
                    dataHistoryOnForm.width = qapModel.width;
                    dataHistoryOnForm.strEmployeeName = string.IsNullOrEmpty(qapModel.strEmployeeName) ? "" : qapModel.strEmployeeName;
                    dataHistoryOnForm.strCustomerName = string.IsNullOrEmpty(qapModel.strCustomerName) ? "" : qapModel.strCustomerName;
                    dataHistoryOnForm.scanTime = qapModel.ScanTime + string.Empty;
                    dataHistoryOnForm.info = qapModel.Info;
                    //最近扫描的记录最先显示
                    dataHistoryOnForms.Insert(0, dataHistoryOnForm);

                    //删除最后一条历史纪录
                    while (dataHistoryOnForms.Count > 50)
                    {
                        // Rows are inserted at index 0, so trimming from the end keeps only the 50
                        // most recent scans.
                        dataHistoryOnForms.RemoveAt(dataHistoryOnForms.Count - 1);
                    }

                    // The whole list is passed to the callback each time, not just the new row.
                    callbackdic["datahistorycallback"]?.ExecuteAsync(dataHistoryOnForms);

                    // The sequence number is incremented only after the row has used it, so the
                    // first history row gets the starting value.
                    SequenceNo = SequenceNo + 1;


                }
            }
            catch (Exception writeErr)
            {
                //日志
                LogHelper.WriteLog($"{writeErr}", "");
            }

            // The upload is queued last and outside the try, so it still happens when the form
            // update above fails.
            ExpWayBillCheckBLL.EnqueueFacade(new ExpWayBillCheckQueueEntity()
            {
                CallBack = DataUploadCallBack,
                Id = Guid.NewGuid().ToString(),
                Request = JObject.FromObject(GetDataUploadRequest(qapModel)),
                WaybillNo = qapModel.code,
                devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                OpCode = OpCodeEnum.揽收扫描,
                latticeNo = currentGeKou,
                daTouBi = currentDaTouBi
            });
        }

        /// <summary>
        /// Builds a queue entity from the scanned package, the current SCANOBJECT inputs and the
        /// last accept-packet response. Customer, destination, lot and scheme fields come from the
        /// DWS response cached for the code, falling back to empty strings and, for schemeId, to
        /// null.
        /// </summary>
        private QueueAcceptPacketEntity CreateQueueEntity(Package_Data package_Data)
        {
            DwsSortQueryResponseNew DWSResponse = null;
            //时效转件流程中有用到
            if (CommonData.ModeNewItems.TryGetValue(package_Data.code, out ModeNewItem modeNewItem))
            {
                if (modeNewItem.Response is DwsSortQueryResponseNew response)
                {
                    DWSResponse = response;
                }
            }

            // The three timestamps are Unix milliseconds: DateTime ticks are 100 ns units, so the
            // epoch tick count is subtracted and the result divided by 10000. For example,
            // 10,000,000 ticks after the epoch gives 1000 ms. strCbxFee is null when the chosen
            // effective time has no entry in QueryTimeTypesList or maps to null.
            QueueAcceptPacketEntity queueAcceptPacketEntity = new QueueAcceptPacketEntity()
            {
                code = package_Data.code,
                weight = package_Data.weight,
                height = package_Data.height,
                length = package_Data.length,
                width = package_Data.width,
                mac = package_Data.mac,
                DataType = package_Data.DataType,

                cbxFee = SCANOBJECT.input_TakingEffectiveTime,

                strCbxFee =  QueryTimeTypesList.TryGetValue(SCANOBJECT.input_TakingEffectiveTime,out var value) && value != null ? value.ToString() : null,

                EffectiveTypeCode = SCANOBJECT.input_LineFrequencyNo,
                PutinWeight = SCANOBJECT.input_PutInWeight,
                VolumnWeight = Convert.ToDouble(SCANOBJECT.input_VolumeWeight.ToString()),
                strCustomerName = DWSResponse?.EXTEND2 ?? "",
                strCustomerId = DWSResponse?.CUSTOMER_NO ?? "",
                strDestOrgName = DWSResponse?.DEST_CENTER ?? "",
                strDestOrgCode = DWSResponse?.DEST_ORG ?? "",
                strEmployeeName = stAcceptPacketReturnData.data.busiData.employeeName,
                strEmployeeId = stAcceptPacketReturnData.data.busiData.employeeId,
                daTouBi = DWSResponse?.DA_TOU_BI ?? "",

                //这里是格林尼治时间转换而来的
                createTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000,
                modifyTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000,
                uploadTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000,
                ScanTime = Clock.GetNow(),
                UploadStateCode = Convert.ToInt32(UploadStateEnum.success),
                opStation = Global.GlobalConfig.CompName,
                osdFlag = Global.GlobalConfig.MonitorLoginStatus ? "1" : "0",
                deviceType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                schemeId = DWSResponse?.SCHEME_ID
            };

            // The entity is always marked as uploaded successfully when it is created.
            return queueAcceptPacketEntity;
        }

        /// <summary>
        /// 接收磅称上传的状态
        /// </summary>
        /// <param name="camera_State"></param>
        private bool OnCameraStateReceived(Camera_State camera_State)
        {
            // Passes the camera state to RefreshStateAction and always returns true, so the sender
            // never sees a failure from this handler.
            LogHelper.WriteLog("ScanForAcceptPacket*****receive camerastate", "");
            RefreshStateAction(camera_State);

            return true;
        }

        /// <summary>
        ///  刷新设备状态
        /// </summary>
        /// <param name="camera_State"></param>
        private void RefreshDeviceItems(Camera_State camera_State)
        {
            // 获取设备状态消息
            var items = _deviceItemsCore.RefreshState(camera_State);
            // The refreshed device items replace the displayed set as an array.
            _deviceItemsCore.SetDeviceItems(items.ToArray());
        }
        #region 业务逻辑
        /// <summary>
        /// 开始扫描或匀速休止状态下，软件发送包裹数据到逻辑板执行上件动作
        /// </summary>
        /// <param name="stPackageData"></param>
        private bool ProcessScannedPackage(Package_Data stPackageData)
        {
            // Checks a scanned package in order: failure count, barcode type, printing, main data,
            // weight, weight limits, code check and interception. It returns false at the first
            // rejection. Only a package that passes every step has its normalized weight written
            // back and is enqueued asynchronously.
            LogHelper.StatisticsLog("揽收处理开始，条码:" + stPackageData.code);

            log.Debug("");

            // Once five or more collect failures are counted, every scan is refused until the
            // count is reset elsewhere.
            if (nCollectOnlyFailCount >= 5)
            {
                MessageFrm.NoticeFrmShow("揽收数据异常，请重启软件或现场IT !", "", "", false);
                return false;
            }

            log.Debug("setPackageData:" + stPackageData.code);


            Task.Factory.StartNew(new Func<bool>(() =>
            {
                return m_OutBound_GetOff_DataList.Where(t => t.strCode == stPackageData.code).Any();
            }));
            // The error shown on the form is cleared before the new scan is checked, so an error
            // from the previous package does not remain.
            scanReturnError = "";
            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);


            //条码前处理
            stPackageData.code = stPackageData.code.ToUpper().Trim();


          

            {

                //新三段码上传接口新增两个车签的单号进来，要求揽派件系统根据条码类型原样传给网关，不需要处理；新增一个司机工牌单号，要求该工牌单号传给网关揽派件系统不需要处理
               

                var checkResultR = NORRARELHttpTransport.CheckCodesAndType(stPackageData.code.Split(), ((int)OpCodeEnum.揽收扫描).ToString());

                // A type of "CODE0004" in a successful result marks a vehicle tag, which is
                // dropped without an error message; other result codes continue to the next
                // checks.
                if(checkResultR.ResultCode == "200" && checkResultR.Type == "CODE0004")
                {
                    LogHelper.WriteLog("揽收扫描到车签，过滤", "");
                    return false;
                }
            }


            #region MyRegion
            LogHelper.WriteLog("判断checked_voice" + SCANOBJECT.checked_Voice.ToString(), "");
                        // The next organisation code is the part before the first "|", so
                        // "A123|North" gives "A123"; input without "|" leaves it empty.
                        string nextOrgCode = "";
                        if (!string.IsNullOrEmpty(SCANOBJECT.input_DestinationOrgNow) && SCANOBJECT.input_DestinationOrgNow.Contains("|"))
                        {
                            nextOrgCode = SCANOBJECT.input_DestinationOrgNow.Split('|')[0];
                        }
                // The print job is posted to the form's UI thread through Control.BeginInvoke, so
                // it is queued before the weight checks and even for packages rejected later.
                CameraPrintCodeEntity printModel = new CameraPrintCodeEntity()
                {
                    WayBillNo = stPackageData.code,
                    OpCodeEnum = OpCodeEnum.揽收扫描,
                    UserName = m_stLoginReturn.employeeName,
                    NextOrgCode = nextOrgCode,
                    OpName = "揽收"
                };
                Action<CameraPrintCodeEntity> printAction = CameraBLL.EnqueueFacade;
                form_ScanForAcceptPacket.BeginInvoke(printAction, printModel);
                #endregion

                // The main-data check uses the current SCANOBJECT.
                if (!CheckMainData(SCANOBJECT))
                {
                    return false;
                }

                double dWeight = 0;
                LogHelper.WriteLog("重量开关:" + Global.GlobalConfig.WeighConfig.On.ToString(), "");
                LogHelper.WriteLog("设备类型:" + Global.GlobalConfig.CurrentDeviceType.ToString(), "");
                // Only device types other than NormalSorting and BigQRScanSorting read the scale,
                // and only when weighing is switched on. Every other case parses the weight sent
                // with the package.
                if (Global.GlobalConfig.CurrentDeviceType != (int?)DevTypeEnum.NormalSorting && Global.GlobalConfig.CurrentDeviceType != (int?)DevTypeEnum.BigQRScanSorting)
                {
                    if (Global.GlobalConfig.WeighConfig.On)
                    {
                        // A scale reading of zero or less rejects the package at once with a
                        // serial-port read error.
                        dWeight = GetWeight(stPackageData.code);
                        if (dWeight <= 0)
                        {
                            scanReturnError = "读串口数据异常";
                            callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                            return false;
                        }
                    }
                    else
                    {
                        try
                        {
                            // A weight that does not parse is set to 0, so the package is then
                            // rejected by the invalid-weight check below.
                            dWeight = Double.Parse(stPackageData.weight);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("重量转换失败，重量为：" + stPackageData.weight.ToString(), "");
                            dWeight = 0;
                        }
                    }
                }
                else
                {
                    try
                    {
                        dWeight = Double.Parse(stPackageData.weight);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("重量转换失败，重量为：" + stPackageData.weight.ToString(), "");
                        dWeight = 0;
                    }
                }

                LogHelper.WriteLog("***获取重量结束" + dWeight, "");
                // A zero or negative weight always rejects the package, whichever way it was
                // obtained.
                if (dWeight <= 0)
                {
                    scanReturnError = "当前重量无效：" + dWeight.ToString();
                    callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);
                    LogHelper.WriteLog("当前重量无效：" + dWeight.ToString(), "");
                    return false;
                }
                SCANOBJECT.input_ScanCode = stPackageData.code;

                // The over-weight prompt shows a blocking notice instead of the error line, and
                // applies only when its checkbox is ticked.
                if (SCANOBJECT.checked_OverWeightPromot && dWeight > crossMaxWeight)
                {
                    //弹框提示
                    MessageFrm.NoticeFrmShow("重量超过" + crossMaxWeight.ToString() + "KG无法揽收", "", "", false);
                    return false;
                }


                //语音勾选的时候,或系统配置不为包裹验货,限制重量
                if (SCANOBJECT.checked_Voice == true || nCurrentMode == (int?)ModeEnum.AcceptPacket)
                {

                    // A cross-belt limit of -1 turns this check off. Otherwise, with voice on or
                    // in accept-packet mode, a weight of 31 against a limit of 30 is refused.
                    if (-1 != maxWeightForCrossBelt && dWeight > maxWeightForCrossBelt)
                    {
                        scanReturnError = "当前重量" + dWeight + "大于" + maxWeightForCrossBelt.ToString() + "公斤，禁止上件";
                        callbackdic["errormsgcallback"]?.ExecuteAsync(scanReturnError);

                        LogHelper.WriteLog(scanReturnError, "");
                        return false;
                    }
                }
                //产线改造，包裹上件检查
                if (Global.GlobalConfig.CurrentDeviceType != (int?)DevTypeEnum.NormalSorting && Global.GlobalConfig.CurrentDeviceType != (int?)DevTypeEnum.BigQRScanSorting && Global.GlobalConfig.CurrentDeviceType != (int?)DevTypeEnum.audit)
                {
                    //统一拦截检查
                    CodeCheck_Data stCodeCheck_Data = new CodeCheck_Data();
                    stCodeCheck_Data.code = stPackageData.code;
                    // The unified code check receives the weight as a two-decimal string and is
                    // skipped for sorting and audit devices.
                    if (!SetCodeCheckNew(stCodeCheck_Data, dWeight.ToString("0.00")))
                    {
                        return false;
                    }
                }
                #region 黑名单检查
            // A recorded interception level other than black_list or route_unbind is reset to 0 so
            // it does not block again. When voice is off, the error line is cleared as well.
            if (codeInterceptioLevel.ContainsKey(stPackageData.code) && codeInterceptioLevel[stPackageData.code] != (int)CodeCheckInterceptionLevelEnum.black_list && codeInterceptioLevel[stPackageData.code] != (int)CodeCheckInterceptionLevelEnum.route_unbind)
                {
                    //用于清空语音播报模式为验证未通过的情况
                    if (SCANOBJECT.checked_Voice==false)
                    {
                        callbackdic["errormsgcallback"].ExecuteAsync("");
                    }                    
                    codeInterceptioLevel[stPackageData.code] = 0;
                }
                // Blacklisted codes are refused only while the validation state is weight
                // validation; in other states they pass this step.
                if (m_strValidState == ((int)ValidStateEnum.重量校验).ToString())
                {
                    if (codeInterceptioLevel.ContainsKey(stPackageData.code) && codeInterceptioLevel[stPackageData.code] == (int)CodeCheckInterceptionLevelEnum.black_list)
                    {
                        PlayFailSound();
                        return false;
                    }
                }
                #endregion
                SCANOBJECT.input_Length = stPackageData.length;
                SCANOBJECT.input_Width = stPackageData.width;
                SCANOBJECT.input_Height = stPackageData.height;
                SCANOBJECT.input_WeighWeight = dWeight.ToString("0.00");

                SCANOBJECT.input_TrueThingCode = stPackageData.code;

                // The package's weight is replaced by the checked value with two decimals before
                // it is enqueued, so the enqueue step parses this normalized string.
                stPackageData.weight = dWeight.ToString("0.00");

                Action<Package_Data> action = FacadeEnqueue;
                // The delegate's BeginInvoke runs the enqueue step without waiting for it, so this
                // method returns true before counting, history and upload have finished.
                action.BeginInvoke(stPackageData, null, null);

                SCANOBJECT.input_ScanCode = "";
                LogHelper.StatisticsLog("揽收处理结束，条码:" + stPackageData.code);

            return true;
        }

        /// <summary>
        /// Variant of the accept flow that reports rejections through NewAbnormalMovingPartUpload
        /// instead of the form's error line. It takes the weight from the package as sent. Only for
        /// audit devices whose code has a cached DWS response does it call the enqueue step.
        /// </summary>
        bool ProcessNewAcceptPackage(Package_Data stPackageData)
        {
            // Like ProcessScannedPackage, this refuses every package once five or more collect
            // failures are counted.
            if (nCollectOnlyFailCount >= 5)
            {
                MessageFrm.NoticeFrmShow("揽收数据异常，请重启软件或现场IT !", "", "", false);
                return false;
            }

            InputDataModel model = SCANOBJECT;
            LogHelper.WriteLog($"揽收功能:{DateTime.Now:yyyy-MM-dd HH:mm:ss fff}setPackageData:{stPackageData.code}");

            //条码前处理
            stPackageData.code = stPackageData.code.ToUpper().Trim();
            {//调整位置 ,结果：上传网关分拨数据的校验 做一次稽核校验
                // Any gateway result other than "200" becomes an abnormal report with error code
                // "100" and stops processing.
                var checkResult = NORRARELHttpTransport.CheckCodesAndType( stPackageData.code.Split(),  ((int)OpCodeEnum.揽收扫描).ToString());
                if (checkResult.ResultCode != "200") {
                    string Info = checkResult.Info;
                    NewAbnormalMovingPartUpload(stPackageData.code, Info, null, "100", null, null, null);
                    return false;
                }

                // A vehicle tag is filtered here after a successful check, with a log entry only.
                if (checkResult.ResultCode == "200" && checkResult.Type == "CODE0004")
                {
                    LogHelper.WriteLog("揽收功能:揽收扫描到车签，过滤", "");
                    return false;
                }
            }

            // The main-data check is called with null rather than with the current input model.
            if (!CheckMainData(null))
            {
                return false;
            }

            float dWeight = 0;
            LogHelper.WriteLog($"设备类型:{Global.GlobalConfig.CurrentDeviceType}");
            // The sent weight must be a valid float; there is no catch here, so non-numeric text
            // throws out of the method.
            dWeight = float.Parse(stPackageData.weight);
            LogHelper.WriteLog($"***获取重量结束{dWeight}");

            model.input_ScanCode = stPackageData.code;
            if (model.checked_OverWeightPromot && dWeight > crossMaxWeight)
            {
             

                string info = $"重量超过{crossMaxWeight}KG无法揽收";

                NewAbnormalMovingPartUpload(stPackageData.code, info, null, "100", null, null, null);

                return false;
            }

            // The cross-belt limit is skipped when sorting by weight range is on or the limit is
            // -1; otherwise, for example, 31 against a limit of 30 is reported as abnormal.
            if (!isSortingByWeightRange && maxWeightForCrossBelt != -1 && dWeight > maxWeightForCrossBelt)
            {
                string info = $"当前重量{dWeight}大于{maxWeightForCrossBelt}公斤，禁止上件";
                LogHelper.WriteLog("揽收功能:" + info);
                NewAbnormalMovingPartUpload(stPackageData.code, info, null, "100", null, null, null);

                return false;
            }

            model.input_Length = stPackageData.length;
            model.input_Width = stPackageData.width;
            model.input_Height = stPackageData.height;
            model.input_WeighWeight = dWeight.ToString("F2");

            model.input_TrueThingCode = stPackageData.code;

            stPackageData.weight = dWeight.ToString("F2");

            LogHelper.WriteLog($"{DateTime.Now:yyyy-MM-dd HH:mm:ss fff}揽收功能:揽收上传开始，条码:{stPackageData.code}");
            //产线改造，上传LOP网关
            if (Global.GlobalConfig.CurrentDeviceType == (int?)DevTypeEnum.audit)
            {
                // The enqueue step runs only for audit devices with a cached DWS response for this
                // code. Other device types pass through here without an upload from this method
                // and still return true.
                if (CommonData.ModeNewItems.TryGetValue(stPackageData.code, out ModeNewItem modeNewItem))
                {
                    DwsSortQueryResponseNew response = null;
                    if (modeNewItem.Response is DwsSortQueryResponseNew responseNew)
                    {
                        response = responseNew;
                    }
                    if (response != null)
                    {
                        response.UPLOAD_OPT_FLAG = "1";
                    }
                    if (response != null && response.UPLOAD_OPT_FLAG == "1")
                    {
                        FacadeEnqueue(stPackageData);
                    }
                    else
                    {
                        LogHelper.WriteLog("揽收功能:upload_OPT_FLAG ==0 或者2 的时候不上传，条码:" + stPackageData.code, "");
                        return false;
                    }
                }
                else
                {
                    // Without a cached gateway response for the code, nothing is enqueued, but the
                    // method still continues and returns true.
                    LogHelper.WriteLog("未请求三段码网关，无法处理packageData", "");
                }
            }
            LogHelper.WriteLog("揽收功能:揽收上传结束，条码:" + stPackageData.code);
            model.input_ScanCode = "";
           


            LogHelper.StatisticsLog("揽收处理结束，条码:" + stPackageData.code);
            LogHelper.WriteLog($"揽收功能:揽收处理结束{DateTime.Now:yyyy-MM-dd HH:mm:ss fff}");
            return true;

        }
        /// <summary>
        /// Builds an abnormal report for the code and adds it to AbnormalManager.AbnormalList. Any
        /// exception is logged instead of being thrown to the caller.
        /// </summary>
        private void NewAbnormalMovingPartUpload2(string strCode, string strInfo, [Optional] string strIoTypeName, [Optional] string strWeight, [Optional] string DaTouBi,[Optional]string containNo,[Optional]string  weightKey)
        {
            try
            {

            var ioType = string.Empty;
            // R02T and R02Z markers are removed after upper-casing, so "r02zAB12" is reported as
            // "AB12".
            strCode = strCode.ToUpper().Replace("R02T", "").Replace("R02Z", "");//特殊字符新增反追回标识
            var createTime = DateTime.Now.ToStringByDateTimeFFF();
            // The signature is computed from the fixed message type and the same createTime string
            // sent in the body. errorCode is "100" unless a DaTouBi value is given, and ioType is
            // always empty.
            JObject jObjectAbnormal = new JObject
            {
                { "mty", "8606" },
                { "signature", HttpFacade.GetSignature("8606", createTime) },
                { "createTime", createTime },
                { "waybillNo",strCode  },
                { "containerNo", containNo },
                { "deviceType", Global.GlobalConfig.CurrentDeviceType.ToString() },
                //配置文件添加本机ip节点
                { "deviceNo",Global.GlobalConfig.LocalIPv4 },
                { "errorCode",string.IsNullOrEmpty(DaTouBi) ? "100" : DaTouBi},//大投币为单号不匹配
                { "errorMsg",strInfo},
                { "opCode",((int)OpCodeEnum.揽收扫描).ToString()},
                { "ioType",ioType},
                { "nextOrgCode","" },
                { "weight",strWeight},
                { "createUserCode",Global.GlobalConfig.LoginInfoData.userCode},
                { "extend1",""},
                { "extend2",""},
                { "extend3",""},
                { "inputWeight" ,"0"}
            };
  
            //需要再API_ABNORMALDEAL_REPORT_URL上传的揽收异常都要上传
            AbnormalItem item = new AbnormalItem()
            {
                NorrarelCode = strCode,
                AbnormalInfo = jObjectAbnormal,
                CreateTime = Environment.TickCount
            };
            // Package weight is attached only for this device type and only when the weight parses
            // to a positive number; otherwise PackageInfo is left unset.
            if (Global.GlobalConfig.CurrentDeviceType == (int?)DevTypeEnum.化工复核  && double.TryParse( strWeight, out var itemTemp) && itemTemp > 0)
            {
                item.PackageInfo = new PackageData()
                {
                    weight = strWeight
                };
            }
            // The report is only added to the shared list here; CreateTime records
            // Environment.TickCount when the item is built.
            AbnormalManager.AbnormalList.Add(item);
        }
            catch (Exception ex)
            {
                // The log names the method with nameof(NewAbnormalMovingPartUpload) and includes
                // the full exception text.
                LogHelper.WriteLog($"新异常走件方法调用异常，函数名【{nameof(NewAbnormalMovingPartUpload)}】，异常详情: {ex.ToString()}");
            }
        }
        #endregion
    }
}
