/*
 * Bridges the embedded browser page and the scanner's C# side. Package numbers and follow-up codes
 * are checked against package and code rules, and the results go to the page through
 * InvokeWebFromCSharp. Abnormal-piece reports classify the scanned code, find the current
 * departure car for the start gun, and push the request to the station sync service. Most
 * page-facing calls run inside WebPageView.CheckException and answer either as a return value or
 * through a CefSharp JavaScript callback. The paged lookups for operators, sending customers and
 * lines all reply with one page of records plus a total count from the matching manager.
 */
namespace ScanForAcceptPacket
{
    using System;
    using System.Media;
    using System.Windows.Forms;
    using AcceptDataLocalStorage;
    using BizEntity;
    using Camera;
    using CefSharp;
    using Global;
    using Newtonsoft.Json;
    using NORRAREL.Automation.Common.Config;
    using LannoZo;
    using LannoZo.Framework.Bind;
    using LannoZo.Framework.Dto;
    using NORRAREL.Automation.Business.Wangdian.Http;
    using System.Linq;
    using NORRAREL.Automation.Model.HttpModel;
    using NORRAREL.Automation.Business.Package.Service.Impl;
    using NORRAREL.Automation.AcceptData.Impl;
    using NORRAREL.Automation.Business.Entity;
    using NORRAREL.Automation.Business.BuGuoGe;
    using NORRAREL.Automation.Business.Package;
    using CommonUserControl;
    using NORRAREL.Automation.Model.BGG;
    using BaseAreaSeriePortHelper;
    using NorrarelControl;
    using NORRAREL.Automation.Common.Consts;
    using NORRAREL.Automation.Common.Util;
    using static NORRAREL.Automation.Business.Const.CreamBusinessConst;
    using NORRAREL.Automation.Business.Const;


    public partial class ScanForAcceptPacketCore : WebPagePresenterToViewContract
    {
        private void RefreshStateAction(Camera_State camera_State)
        {
            this.WebPageView.CheckException(() =>
            {
                // The camera state reaches the page as its enum member name, not its numeric
                // value.
                this.WebPageView.InvokeWebFromCSharp(Common.CallFromCSharp.rebackCameraState, new
                {
                    state = camera_State.ToString()
                });
            });
        }


        /// <summary>
        /// 边装边卸扫描校验包号
        /// </summary>
        /// <param name="stPackageData"></param>
        /// <returns></returns>
        public bool setPackageData(Package_Data stPackageData)
        {
            return this.WebPageView.CheckException(() =>
            {
                // This payload (scanType 1, processType 0) is sent only if the rule check passes;
                // otherwise it is replaced by the rejection payload below.
                var dto = new
                {
                    packageNum = stPackageData.strArriveCode,
                    scanType = 1,
                    processType = 0,
                    loadPlatform = 0,
                    errorMsg = ""
                };
                //检查包号是否符合格式
                var okPackage = false;
                // Only a DestCodeName of exactly "DIY" checks the number against that named rule
                // through IsPackageRule; every other name, including null or empty, goes through
                // CheckPackageAndType on the code alone.
                if ((!string.IsNullOrEmpty(stPackageData.DestCodeName)) && stPackageData.DestCodeName == "DIY")
                {
                    okPackage = this.PackageRuleManager.IsPackageRule(stPackageData.DestCodeName, stPackageData.strArriveCode);
                }
                else
                {
                    okPackage = this.PackageRuleManager.CheckPackageAndType(stPackageData.strArriveCode);
                }

                if (okPackage)
                {
                    this.WebPageView.InvokeWebFromCSharp(Common.CallFromCSharp.setPackageData, dto);
                    return true;
                }
                else
                {
                    // A rejected number is still sent to the page, with scanType and processType
                    // set to -1 and an error tip asking for a rescan, so the page can show the
                    // failure while the method returns false.
                    dto = new
                    {
                        packageNum = stPackageData.strArriveCode,
                        scanType = -1,
                        processType = -1,
                        loadPlatform = 0,
                        errorMsg = "非法包号，请重新扫描"
                    };
                    this.WebPageView.InvokeWebFromCSharp(Common.CallFromCSharp.setPackageData, dto);
                    return false;
                }
            });
        }

        /// <summary>
        /// Applies the same format check as the non-"DIY" branch of setPackageData, but sends
        /// nothing to the page; only the boolean comes back.
        /// </summary>
        public bool SetPackageData2(Package_Data stPackageData)
        {
            return this.WebPageView.CheckException(() =>
            {
                //检查包号是否符合格式
                var okPackage = this.PackageRuleManager.CheckPackageAndType(stPackageData.strArriveCode);

                if (okPackage)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            });
        }
        /// <summary>
        /// 边装边卸异常件抛送
        /// </summary>
        public void NewAbnormalMovingPartUpload(string strCode, string strInfo, string strIoTypeName = null, string strWeight = null, string DaTouBi = null, string containNo = null, string weightKey = null)
        {
            // The weight stays null when strWeight is blank. The conversion runs before the try
            // block, so non-numeric weight text throws to the caller instead of being logged.
            Single? weight = null;
            string multipleDaTouBi = null;
            if (!string.IsNullOrWhiteSpace(weightKey))
            {
                // weightKey is looked up in WeightRelatedInfoStore.mapSendCustomerToCode; a
                // missing key leaves multipleDaTouBi null in the request.
                WeightRelatedInfoStore.mapSendCustomerToCode.TryGetValue(weightKey, out multipleDaTouBi);
            }
            if (!string.IsNullOrWhiteSpace(strWeight))
            {
                weight = Convert.ToSingle(strWeight);
            }

            var watch = new System.Diagnostics.Stopwatch();
            watch.Start();
            try
            {
                // The classification order is: package-rule match, then IPT or inner IPT bill
                // numbers, then container detection, with OrganizeBillCode as the default. throwNo
                // is strCode in every branch; only throwType changes.
                string throwType = ThrowTypeConst.OrganizeBillCode;
                string throwNo = strCode;
                if (this.PackageRuleManager.IsPackageRule(null,strCode))
                {
                    throwType = ThrowTypeConst.CmputerPackageCode;
                    throwNo = strCode;
                }
                else if (SendCustomerUtil.IsIptBill(strCode) || SendCustomerUtil.IsInnerIptBill(strCode))
                {
                    throwType = ThrowTypeConst.IptBillCode;
                    throwNo = strCode;
                }
                else
                {
                    // Builds one regex per code rule from its prefix and digit count. For example,
                    // Code "AB" with CodeLength 6 gives ^AB\d{6}$, which matches "AB123456" but
                    // not "AB1234567". Find returns the first rule that matches.
                    var rule = WareHouseManager.CodeRuleList.Find(x => FormatCode.ToFormat($"^{x.Code}\\d{{{x.CodeLength}}}$").IsMatch(strCode));
                    // Because && binds tighter than ||, any code starting with "V" counts as a
                    // container number; otherwise the matched rule must exist and have
                    // ErrorPackageType 1.
                    if (strCode.StartsWith("V") || rule != null && rule.ErrorPackageType == 1)
                    {
                        throwType = ThrowTypeConst.ContainerNo;
                        throwNo = strCode;
                    }
                }
                // 边装边卸抛车辆异常生产环节按确认出发抛

                var sendCarInfo = AcceptanceDataLocalStorage.SendCarInfoList.Find(t => Convert.ToInt32(t.GunNo) == GlobalParameters.startArriveNo &&
                t.Status != (int)SendCarStatusEnum.Arrived &&
                t.Status != (int)SendCarStatusEnum.Other &&
                t.Status != (int)SendCarStatusEnum.Creat);
                // The lookup above takes the first car on the current start gun whose status is
                // none of Arrived, Other or Creat. If none is found, "000" is replaced by
                // GlobalParameters.carNoStr on the next line. A non-numeric GunNo makes
                // Convert.ToInt32 throw, and the catch below handles it.
                var startSendCarNo = sendCarInfo != null ? sendCarInfo.CarId.ToStringEx() : "000";
		        startSendCarNo = startSendCarNo == "000" ? GlobalParameters.carNoStr : startSendCarNo;
                
                // Package number, transport type, package type and distribution code are sent
                // empty; the classified code and its throwType carry the identity of the piece.
                BaseRequest<AbnormalMovingPartRequest> request = new BaseRequest<AbnormalMovingPartRequest>()
                {
                    data = new AbnormalMovingPartRequest()
                    {
                        waybillNo = throwNo,
                        packageNum = "",
                        equipmentId = SysconfigInfo.EquipmentId,
                        abnormalReasonDesc = strInfo,
                        abnormalTransportType = "",
                        abnormalPackageType = "",
                        distCode = "",
                        network_code = GlobalParameters.acceptStationNo,
                        device_id = GlobalParameters.deviceld,
                        source = SysconfigInfo.DataSource,
                        content = strInfo,
                        taskCode = GlobalParameters.arriveTaskCodeStr,
                        sendNo = startSendCarNo,
                        createUser = GlobalParameters.UserName,
                        containerNo = containNo,
                        ioTypeName = strIoTypeName,
                        weight = weight,
                        multipleDaTouBi = multipleDaTouBi,
                        throwType = throwType
                    }
                };

                // The request is logged as indented JSON before the push, so the log records what
                // was sent even when the push itself fails.
                this.oprateLogger.InfoFormat("边装边卸异常抛送数据：{0}", JsonConvert.SerializeObject(request, Formatting.Indented));
                SyncStation.PushAbnormalMovingPartData(request);
            }
            catch (Exception ex)
            {
                // Any failure in classification, car lookup or push is logged and swallowed; the
                // caller gets no result either way.
                this.oprateLogger.ErrorFormat("[异常件抛送程序异常]:{0}",ex);
            }
            watch.Stop();
        }
        /// <summary>
        /// 校验包号后面的编码
        /// </summary>
        /// <param name="codeCheckData"></param>
        /// <returns></returns>
        public bool SetCodeCheckNew(CodeCheck_Data codeCheckData, string strWeight = "")
        {
            return this.WebPageView.CheckException(() =>
            {
                // The arrive and take codes come from global state, not from codeCheckData, and
                // are used only for the bind check further down.
                string code = codeCheckData.strCode;
                string arriveCode = GlobalParameters.arriveCodeStr;
                string takeCode = GlobalParameters.takeCodeStr;

                var rule = WareHouseManager.CodeRuleList.Find(x => FormatCode.ToFormat($"^{x.Code}\\d{{{x.CodeLength}}}$").IsMatch(code));

                // Weight limits apply only when a code rule matches, its LenMode is 0 and a weight
                // is given. For example, with limits 1.0 and 5.0, a weight of "0.5" gives
                // WeightLessTare, "6" gives WeightOverCarrying, and "1.0", "3" or "5.0" pass,
                // since both bounds are inclusive.
                if (rule != null && rule.LenMode == 0 && !string.IsNullOrWhiteSpace(strWeight))
                {
                    float lowWeight;
                    float highWeight;

                    lowWeight = rule.LowLimitWeight;

                    highWeight = rule.HeightLimitWeight;

                    float weight = Convert.ToSingle(strWeight);

                    if (weight < lowWeight)
                    {
                        codeCheckData.iCheckFlag = StatusCode.CodeCheckFlag_HighCap;
                        codeCheckData.errType = (int)HuoweiErrTypequeue.WeightLessTare;
                        codeCheckData.strTip = "称重少扫";
                        // codeCheckData is changed in place before it is sent, so the caller's
                        // object keeps the flag, error type and tip after a rejection.
                        this.WebPageView.InvokeWebFromCSharp(Common.CallFromCSharp.SetCodeCheckNew, codeCheckData);
                        return false;
                    }
                    if (weight > highWeight)
                    {
                        codeCheckData.iCheckFlag = StatusCode.CodeCheckFlag_HighCap;
                        codeCheckData.errType = (int)HuoweiErrTypequeue.WeightOverCarrying;
                        codeCheckData.strTip = "称重多扫";
                        this.WebPageView.InvokeWebFromCSharp(Common.CallFromCSharp.SetCodeCheckNew, codeCheckData);
                        return false;
                    }
                }

                // This check runs only when the parameterless IsPackageRule() returns true and the
                // code is 11 or 18 characters starting with "T", such as "T1234567890". A bind on
                // either the arrive or the take package then blocks the box or bag scan.
                if (this.PackageRuleManager.IsPackageRule()&&(code.Length == 11 || code.Length == 18) && code.StartsWith("T"))
                {
                    LocalPackageRuleManager localPackageRuleManager = new LocalPackageRuleManager();
                    var checkarrive = localPackageRuleManager.CheckBind(arriveCode);
                    var checktake = localPackageRuleManager.CheckBind(takeCode);
                    if (checkarrive || checktake)
                    {
                        codeCheckData.strTip = "待分拣区域到件包含此包，不能扫描箱、袋";
                        codeCheckData.iCheckFlag = StatusCode.CodeCheckFlag_HighCap;
                        codeCheckData.errType = (int)HuoweiErrTypequeue.BagIncludePouchScan;
                        this.WebPageView.InvokeWebFromCSharp(Common.CallFromCSharp.SetCodeCheckNew, codeCheckData);
                        return false;
                    }
                }
                // Accepted codes are sent to the page with codeCheckData unchanged.
                this.WebPageView.InvokeWebFromCSharp(Common.CallFromCSharp.SetCodeCheckNew, codeCheckData);

                return true;
            });
        }


        /// <summary>
        /// Every exception from audio playback is swallowed, so a sound failure cannot interrupt
        /// the scan flow.
        /// </summary>
        public void PlaySoundFloor(string floor)
        {
            try
            {
                AudioHelper.PlaySoundFloor(floor, GlobalParameters.AudioType);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 边装边卸异常件抛送
        /// </summary>
        public void AbnormalMovingPartUpload(string strCode, string strInfo, string strWeight = null, string DaTouBi = null)
        {
        }

        /// <summary>
        /// Builds the same request shape as NewAbnormalMovingPartUpload, but the abnormal types
        /// come from the configured acceptScanCodeType and the throw type comes from GetThrowType.
        /// It only returns the request and does not push it.
        /// </summary>
        private NORRAREL.Automation.Model.HttpModel.BaseRequest<NORRAREL.Automation.Model.HttpModel.AbnormalMovingPartRequest> GetAbnormalMovingPartUploadRequest(string code, string strInfo, string strWeight = null, string DaTouBi = null)
        {
            Single? weight = null;
            if (!string.IsNullOrWhiteSpace(strWeight))
            {
                weight = Convert.ToSingle(strWeight);
            }
            string abnormalTransportType = string.Empty;
            string abnormalPackageType = string.Empty;
            string waybillNo = code;
            string packageNum = string.Empty;
            // Only AbnormalPackage moves the code from waybillNo into packageNum and sets the
            // package type. The other known types keep the code as a waybill and set the transport
            // type, and unknown types leave both type fields empty.
            switch (this.WebPageView.SettingsDatabaseService.acceptScanCodeType)
            {
                case CodeType.AbnormalWaybill:
                    abnormalTransportType = AbnormalTransportType.Rubbish;
                    break;
                case CodeType.AbnormalPackage:
                    abnormalPackageType = AbnormalTransportType.Rubbish;
                    packageNum = code;
                    waybillNo = string.Empty;
                    break;
                case CodeType.AbnormalErrorGoods:
                    abnormalTransportType = AbnormalTransportType.Mistake;
                    break;
                case CodeType.AbnormalLost:
                    abnormalTransportType = AbnormalTransportType.Lose;
                    break;
                default:
                    break;
            }

            string throwtype = GetThrowType(code);
                
            // 边装边卸抛车辆异常生产环节按确认出发抛
            
            var sendCarInfo = AcceptanceDataLocalStorage.SendCarInfoList.Find(t => Convert.ToInt32(t.GunNo) == GlobalParameters.startArriveNo &&
            t.Status != (int)SendCarStatusEnum.Arrived &&
            t.Status != (int)SendCarStatusEnum.Other &&
            t.Status != (int)SendCarStatusEnum.Creat);
            // This lookup reads CarInfo and has no carNoStr fallback, so when no car matches,
            // sendNo is sent as "000".
            var startSendCarNo = sendCarInfo != null ? sendCarInfo.CarInfo.ToStringEx() : "000";

            NORRAREL.Automation.Model.HttpModel.BaseRequest<NORRAREL.Automation.Model.HttpModel.AbnormalMovingPartRequest> request = new NORRAREL.Automation.Model.HttpModel.BaseRequest<NORRAREL.Automation.Model.HttpModel.AbnormalMovingPartRequest>()
            {
                data = new NORRAREL.Automation.Model.HttpModel.AbnormalMovingPartRequest()
                {
                    waybillNo = waybillNo,
                    packageNum = packageNum,
                    equipmentId = SysconfigInfo.EquipmentId,
                    abnormalReasonDesc = strInfo,
                    abnormalTransportType = abnormalTransportType,
                    abnormalPackageType = abnormalPackageType,
                    distCode = string.Empty,
                    network_code = GlobalParameters.acceptStationNo,
                    device_id = GlobalParameters.deviceld,
                    source = SysconfigInfo.DataSource,
                    content = strInfo,
                    taskCode = GlobalParameters.arriveTaskCodeStr,
                    sendNo = startSendCarNo,
                    createUser = GlobalParameters.UserName,
                    containerNo = "",
                    ioTypeName = "",
                    weight = weight,
                    multipleDaTouBi = DaTouBi,
                    throwType = throwtype
                }
            };
            return request;
        }

        public void SetErrorInfo(ErrorInfo_Data stErrorInfo)
        {
            // The raw error data is logged before the page call, so it is recorded even if
            // forwarding fails.
            this.oprateLogger.InfoFormat("【MyForm接收到扫描界面的字符串的异常数据数据为:{0}】", JsonConvert.SerializeObject(stErrorInfo, Formatting.Indented));
            this.WebPageView.CheckException(() =>
            {


                // Only the package number and the check flag (as scanType) reach the page; the
                // other ErrorInfo_Data fields are logged but not sent.
                var dto = new
                {
                    packageNum = stErrorInfo.strPackageNum,
                    scanType = stErrorInfo.codeCheckFlag,
                };
                this.WebPageView.InvokeWebFromCSharp(Common.CallFromCSharp.SetErrorInfo, dto);

            });
        }

        public bool SetErrorCode(ErrorCode_Data IntErrorCode)
        {
            this.oprateLogger.InfoFormat("【MyForm接收到扫描界面的字符串的异常编码数据为:{0}】", JsonConvert.SerializeObject(IntErrorCode, Formatting.Indented));
            return this.WebPageView.CheckException(() =>
            {
                // The whole ErrorCode_Data object goes to the page; true is returned once the call
                // inside CheckException completes.
                this.WebPageView.InvokeWebFromCSharp(Common.CallFromCSharp.SetErrorCode, IntErrorCode);
                return true;
            });
        }


        /// <summary>
        /// 初始化频率设置
        /// </summary>
        /// <param name="callback"></param>
        public void InitFrequency(IJavascriptCallback callback)
        {
            this.WebPageView.CheckException(() =>
            {
                // The command goes out through the port helper instance obtained from
                // CreateInstance.
                SeriaPortHelperNew.CreateInstance().SendCode("*bh*");//*bh*一般频率*fa*高频
            });
        }


        #region 操作员

        public void GetPdaUserListByPage(int pageSize, int current, string filter, IJavascriptCallback callback)
        {


            this.WebPageView.CheckException(() =>
            {
                // The page of records and the total are fetched by two separate calls with the
                // same filter. current and size are echoed back so the page can render pagination.
                var list = this.UserManager.ListSearch(pageSize, current, filter);

                var dto = new GetPdaUserListByReturnDto<PdaUser>();

                dto.total = this.UserManager.SearchCount(filter);
                dto.current = current;
                dto.size = pageSize;

                dto.records = list;

                // ExecuteAsync hands the DTO to the JavaScript callback without waiting for the
                // page to handle it.
                callback.ExecuteAsync(dto);


            });

        }


        #endregion

        #region 发货客户
        public void GetOrgCodeListByPage(int pageSize, int current, string filter, IJavascriptCallback callback)
        {


            this.WebPageView.CheckException(() =>
            {
                // Same paging pattern as the operator list, with the total coming from
                // CountSerach.
                var list = this.SendCustomerManager.ListSearch(pageSize, current, filter);

                var dto = new GetPdaUserListByReturnDto<SendCustomer>();

                dto.total = this.SendCustomerManager.CountSerach(filter);
                dto.current = current;
                dto.size = pageSize;

                dto.records = list;

                callback.ExecuteAsync(dto);


            });

        }
        #endregion

        #region 班次线路
        public void GetLineListByPage(int pageSize, int current, string filter, IJavascriptCallback callback)
        {


            this.WebPageView.CheckException(() =>
            {
                // Same paging pattern for lines, with the total coming from the line manager's
                // SearchCount.
                var list = this.LineManager.ListSearch(pageSize, current, filter);

                var dto = new GetPdaUserListByReturnDto<Line>();

                dto.total = this.LineManager.SearchCount(filter);
                dto.current = current;
                dto.size = pageSize;

                dto.records = list;

                callback.ExecuteAsync(dto);


            });

        }
        #endregion

        /// <summary>
        /// 客户类型（返回对应类型到前台）
        /// </summary>
        public void Getsendcustomernum(string sendcustomernum, IJavascriptCallback callback)
        {
            this.WebPageView.CheckException(() =>
            {
                // The null-conditional yields null both for an unknown customer number and for a
                // customer with no type set.
                var list = this.SendCustomerManager.FirstOrDefault(sendcustomernum)?.SendCustomerType;
                dynamic returnval = new System.Dynamic.ExpandoObject();
                returnval.SendCustomerType = list;
                if (list != null)
                {
                    callback.ExecuteAsync(returnval);
                }
                else
                {
                    // The null case is reported as "0", so the page gets a SendCustomerType value
                    // in both branches.
                    returnval.SendCustomerType = "0";
                    callback.ExecuteAsync(returnval);
                }
            });
        }
    }
}
