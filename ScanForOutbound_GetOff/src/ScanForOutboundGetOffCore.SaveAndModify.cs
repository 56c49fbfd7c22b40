using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using WebSocketSharp.Server;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.AcceptData;
using NorrarelControl;
using LannoZo;
using ScanForOutbound_GetOff.Vo;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CloneExtensions;
using BizEntity;
using common;

namespace ScanForOutbound_GetOff
{
    public partial class ScanForOutboundGetOffCore : WebCore
    {
        #region 2024年10月异形件集中分拣模式

        /// <summary>
        /// Saves a correction to a record that was loaded by ModifyClick. Nothing happens unless a
        /// record is being edited.
        /// </summary>
        public void SaveClick()
        {
            if (itemInEditing == null)
            {
                return;
            }
            //获取当前界面状态
            var model = CloneFactory.GetClone(itemInEditing);
            model.weight = currentForm.PackageSize.Weight.ToString();
            model.VolumnWeight = currentForm.PackageSize.VolumnWeight.ToString();
            model.length = currentForm.PackageSize.Length.ToString();
            model.width = currentForm.PackageSize.Width.ToString();
            model.height = currentForm.PackageSize.Height.ToString();
            model.PutinWeight = currentForm.PackageSize.InputWeight.ToString();
            model.NextWebPointName = currentForm.NextWebPointName;
            model.NextWebPoint = currentForm.NextWebPoint;
            // A correction always clears the previous point. Only the next point is taken from the
            // form.
            model.PreviousWebPoint = "";
            model.PreviousWebPointName = "";
            // Codes starting with "R02T" are forced to the transport type whose display value is
            // "退回", and codes starting with "R02Z" to "更址". The key is found by reverse lookup on
            // the dictionary values. If the dictionary has no such value, the type falls back to
            // whatever the form shows.
            if (model.code.StartsWith("R02T"))
            {
                if (dicIoType.ContainsValue("退回"))
                {
                    model.RecvType = dicIoType.FirstOrDefault(q => q.Value == "退回").Key;
                }
                else
                {
                    model.RecvType = currentForm.RecvType;
                }
            }
            else if (model.code.StartsWith("R02Z"))
            {
                if (dicIoType.ContainsValue("更址"))
                {
                    model.RecvType = dicIoType.FirstOrDefault(q => q.Value == "更址").Key;
                }
                else
                {
                    model.RecvType = currentForm.RecvType;
                }
            }
            else
            {
                model.RecvType = currentForm.RecvType;
            }
            string message = "";
            // The update result is 0 on success. Any other value means failure, and the message is
            // filled in through the ref argument.
            int Save = DeleteData(model, "UPDATE", ref message);
            // History entries are matched on the upper-cased, trimmed code. The clone's code is
            // normalised the same way so mixed-case input still finds its row.
            var items = DataHistory.Where(m => m.code == model.code.ToUpper().Trim()).ToList();
            if (items.Any())
            {
                //已有历史记录,选中中修改
                int dataIndex = DataHistory.IndexOf(items[0]);
                // The row is selected whether the update succeeded or failed, so the operator sees
                // which entry the result refers to.
                SetTableItemSelect?.ExecuteAsync(dataIndex);

                if (Save == 0)
                {
                    SetModifySuccess?.ExecuteAsync(model.code);
                    // On success the list row is changed in place to mirror what was sent.
                    items[0].NextWebPoint = currentForm.NextWebPoint;
                    items[0].NextWebPointName = currentForm.NextWebPointName;
                    items[0].PreviousWebPoint = "";
                    items[0].PreviousWebPointName = "";

                    SetBtnSaveEnable?.ExecuteAsync(false);
                } else
                {
                    SetModifyError?.ExecuteAsync(model.code, message);
                    SetBtnSaveEnable?.ExecuteAsync(true);
                }
                
                // A code already in history never goes through InsertDataToList again. This avoids
                // a second history entry for the same code.
                return;
            }else if(Save == 0)
            {
                // No history entry exists yet, so the edited item is marked uploaded (state 1) and
                // recorded as a new entry.
                itemInEditing = model;
                itemInEditing.UploadStateCode = 1;
                itemInEditing.NextWebPointName = currentForm.NextWebPointName;
                itemInEditing.NextWebPoint = currentForm.NextWebPoint;
                itemInEditing.PreviousWebPoint = "";
                itemInEditing.PreviousWebPointName = "";
                itemInEditing.ScanTime = DateTime.Now;
                SetErrorMsg("修改成功");
                itemInEditing.Info = "成功";            
                //提交上车数据到服务器(数据历史和心跳发送在方法内部处理)
                InsertDataToList(itemInEditing);

                //保存成功后，清空运输性质;
                if (!currentForm.RecvTypeLock)
                {
                    //运输性质没有锁定
                    SetRecvType?.ExecuteAsync(NoramlRecvType);
                }

                //保存成功后，清空车签
                SetScanAreaText?.ExecuteAsync("");

                SetBtnSaveEnable?.ExecuteAsync(false);
            }
            else {
                SetErrorMsg("修改失败");
                SetBtnSaveEnable?.ExecuteAsync(true);
            }
        }

        /// <summary>
        /// Loads an existing record for correction. It returns true only when the code is valid and
        /// the server returned its record.
        /// </summary>
        public bool ModifyClick(string scanAreaValue)
        {
            //获取当前界面状态
            SelectScanArea?.ExecuteAsync();
            // The code is upper-cased and trimmed before checking, so typed lower-case input
            // matches server codes.
            string carSignValue = scanAreaValue.ToUpper().Trim();
            if (carSignValue == "")
            {
                MessageFrm.NoticeFrmShow("请输入实物条码！", "", "", false);
                return false;
            }
            // Split() with no arguments splits on whitespace. The code is accepted only if the
            // check returns exactly one result key and that key is "200".
            var res = NORRARELHttpTransport.CheckCodes(carSignValue.Split());

            if (res.Count == 1 && res.Keys.FirstOrDefault() == "200")
            {
                HttpTransport.Code_Check_Input m_stNetCode = new HttpTransport.Code_Check_Input();
                HttpTransport.Record_Return_Data m_recordReturn = new HttpTransport.Record_Return_Data();
                m_stNetCode.devMac = m_strMac;
                m_stNetCode.devType = "0";
                m_stNetCode.body.queryValue = carSignValue;
                // Query type "9" with extend1 "171" looks up the existing operation record for
                // this code. View type "1" asks for detail.
                m_stNetCode.body.queryType = "9";
                //1 ： 明细
                m_stNetCode.body.viewType = "1";
                m_stNetCode.body.extend1 = "171";
                m_stNetCode.body.extend2 = "";
                m_stNetCode.body.extend3 = "";
                //根据单号和操作码去查询操作记录
                string returnResult = myHttpTransport.QueryRecordByCode(m_stNetCode, ref m_recordReturn);
                if (returnResult != "OK")
                {
                    SetErrorMsg(m_recordReturn.respMessage);
                    LogHelper.WriteLog("根据单号和操作码请求操作记录失败" + returnResult);
                    return false;
                }
                //显示到界面

                SetCarSignNumberValue(m_recordReturn.data.busiData.containerNo, false, "");
                SetNextWebPointValue(m_recordReturn.data.busiData.nextOrgCode);
                SetNextWebPointNameValue(m_recordReturn.data.busiData.nextOrgName);
                SetRecvTypeValue(m_recordReturn.data.busiData.ioType);
                SetInputLWH?.ExecuteAsync(m_recordReturn.data.busiData.pkgLength, 
                m_recordReturn.data.busiData.pkgWidth, m_recordReturn.data.busiData.pkgHeight);
                SetWeight?.ExecuteAsync(m_recordReturn.data.busiData.weighWeight);
                SetPutinWeightValue(Double.Parse(m_recordReturn.data.busiData.inputWeight));
                double volumnWeight;
                // If volumnWeight cannot be parsed, TryParse leaves the value at 0.
                Double.TryParse(m_recordReturn.data.busiData.volumnWeight, out volumnWeight);
                SetVolumnWeightValue(volumnWeight);
                var entity = new QueueGetOffEntity
                {
                    code = m_recordReturn.data.busiData.wayBillNo,
                    height = m_recordReturn.data.busiData.pkgHeight,
                    weight = m_recordReturn.data.busiData.weighWeight,
                    length = m_recordReturn.data.busiData.pkgLength,
                    width = m_recordReturn.data.busiData.pkgWidth,
                    mac = m_strMac,
                    DataType = "",
                    PreviousWebPointName = m_recordReturn.data.busiData.previousOrgName,
                    NextWebPointName = m_recordReturn.data.busiData.nextOrgName,
                    NextWebPoint = m_recordReturn.data.busiData.nextOrgCode,
                    CarSignNum = m_recordReturn.data.busiData.containerNo,
                    PreviousWebPoint = m_recordReturn.data.busiData.previousOrgCode,
                    PutinWeight = m_recordReturn.data.busiData.inputWeight,
                    VolumnWeight = m_recordReturn.data.busiData.volumnWeight,

                    createTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000L,
                    modifyTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000L,
                    uploadTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000L,
                    EffectiveTypeCode = m_recordReturn.data.busiData.effectiveTypeCode,
                    RecvType = m_recordReturn.data.busiData.ioType,
                    ScanTime = Clock.GetNow(),
                    UploadStateCode = Convert.ToInt32(m_recordReturn.data.busiData.status),
                    IsPackage = m_recordReturn.data.busiData.expType == "10" ? false : true,
                    optArea = ""
                };
                // The loaded record becomes the item that SaveClick later clones and submits.
                itemInEditing = entity;

                SetBtnSaveEnableValue(true);
                return true;
            } else
            {
                SetErrorMsg("非法条码");
                return false;
            }
        }


        public void NextWebPoint_KeyPress(string value){
            // Only values shorter than 10 characters are looked up as a next-point code. Longer
            // input is ignored here.
            if (value.Length < 10)
            {
                HttpTransport.Code_Check_Input m_stNetCode = new HttpTransport.Code_Check_Input();
                HttpTransport.Code_Check_Return_Data m_stBackCode = new HttpTransport.Code_Check_Return_Data();
                m_stNetCode.devMac = m_strMac;
                m_stNetCode.devType = "0";
                m_stNetCode.body.queryValue = value;
                m_stNetCode.body.queryType = "0";
                m_stNetCode.body.viewType = "1";
                m_stNetCode.body.extend1 = "";
                m_stNetCode.body.extend2 = "";
                m_stNetCode.body.extend3 = "";
                if (myHttpTransport.CheckCode(m_stNetCode, ref m_stBackCode) != "OK")
                {
                    SetErrorMsg(m_stBackCode.respMessage);
                }
                else
                {
                    // Fields are filled only when the server classifies the value as "CODE0010".
                    // Any other type is silently not shown.
                    if (m_stBackCode.data.queryNoType == "CODE0010")
                    {
                        //显示到界面
                        SetNextWebPointValue(m_stBackCode.data.queryNo);
                        SetNextWebPointNameValue(m_stBackCode.data.nextOrgCodeName);
                    }
                }
            }
        }

#if false // another product's manual-scan code (its types are not in the tree); the scan goes to HandleScannedCode
        //手动录入码的后续处理
        private bool ManualScanOutput(string scanAreaContent, bool bIsBagCode)
        {
            #region 1 判断是否允许上传

            // The network check runs first, so nothing is recorded or uploaded while this
            // operation is blocked.
            if (!ElapseDataManageClass.IsCanOperateByBlank(ElapseDataManageClass.OperateType.LoaderFromVan))
            {
                SetErrorMsg("请检查网络连接状态");
                return false;
            }
            #endregion

            if (null != itemInEditing)
            {
                // In through mode, a 16-character all-digit code starting with "1" (dashes
                // removed) is refused. The operator is sent to the green-framed chute instead.
                if (isThroughMode)
                {
                    #region 直通模式
                    //isThroughMode这个标记位附带了额外的含义：它代表上车消息是否已经发给分拣系统了，如果是则闸口区将进行判断
                    var throughCode = scanAreaContent.Replace("-", "");
                    double throughNum;
                    var throughIsDigit = double.TryParse(throughCode, out throughNum);
                    var throughFirst = throughCode.Substring(0, 1);
                    if (throughFirst == "1" && throughIsDigit && throughCode.Length == 16)
                    {
                        MessageFrm.NoticeFrmShow("请绿框格口投递");
                        return false;
                    }
                    #endregion
                }
            }
            // With no item being edited there is nothing to fill in or record.
            if (null == itemInEditing)
                return false;

            #region 手动录入专用字段设置
            // The form values overwrite the item's size, weight and next point before any code
            // check. The fields are set even when a later check rejects the code.
            if (null != currentForm)
            {
                itemInEditing.weight = currentForm.PackageSize.Weight.ToString();
                itemInEditing.VolumnWeight = currentForm.PackageSize.VolumnWeight.ToString();
                itemInEditing.length = currentForm.PackageSize.Length.ToString();
                itemInEditing.width = currentForm.PackageSize.Width.ToString();
                itemInEditing.height = currentForm.PackageSize.Height.ToString();
                itemInEditing.PutinWeight = currentForm.PackageSize.InputWeight.ToString();
                itemInEditing.NextWebPointName = currentForm.NextWebPointName;
                itemInEditing.NextWebPoint = currentForm.NextWebPoint;
                #region 2024 10月 改造
                itemInEditing.PreviousWebPoint = "";
                itemInEditing.PreviousWebPointName = "";

                // These are the same R02T/R02Z transport-type rules as in SaveClick. Both places
                // must be kept in step.
                if (itemInEditing.code.StartsWith("R02T"))
                {
                    // 退回
                    if (dicIoType.ContainsValue("退回"))
                    {
                        itemInEditing.RecvType = dicIoType.FirstOrDefault(q => q.Value == "退回").Key;
                    }
                    else
                    {
                        // 协议违约 直接按页面内容更改
                        itemInEditing.RecvType = currentForm.RecvType;
                    }
                }
                else if (itemInEditing.code.StartsWith("R02Z"))
                {
                    // 更址
                    if (dicIoType.ContainsValue("更址"))
                    {
                        itemInEditing.RecvType = dicIoType.FirstOrDefault(q => q.Value == "更址").Key;
                    }
                    else
                    {
                        // 协议违约 直接按页面内容更改
                        itemInEditing.RecvType = currentForm.RecvType;
                    }
                }
                else {
                    itemInEditing.RecvType = currentForm.RecvType;
                }
                #endregion
            }
            #endregion
            #region 3. 扫描打出扣件弹窗提示
            if (null != itemInEditing.PackagingCodeInfo)
            {
                //检查是否有打扣件
                if (!itemInEditing.PackagingCodeInfo.IsPeeled && itemInEditing.PackagingCodeInfo.AdvanceCharge == 1)
                {
                    SetErrorMsg("物品未采集条码");
                    return false;
                }
            }
            #endregion
  

            #region 手动条码模式
            // strCode keeps the dashes for storage and length checks. sCode has them removed for
            // the digit and prefix checks.
            var strCode = scanAreaContent;
            var sCode = strCode.Replace("-", "");
            double num;
            var first = sCode.Substring(0, 1);
            var second = sCode.Substring(0, 2);
            var isDigit = double.TryParse(sCode, out num);

            #region 货品编码录入
            // A 27-character PKG code is a goods code and is refused. The operator must scan the
            // express label.
            if (strCode.Length == 27 && strCode.ToUpper().StartsWith("PKG"))
            {
                MessageFrm.NoticeFrmShow("请用快递面单条码", Color.Red);
                return false;
            }
            #endregion

            #region 快递运单相关操作


            // This length test is on the dash-free form. For example, "PKG-123-4567890" has 15
            // characters once the dashes are gone and takes this branch.
            if (strCode.StartsWith("PKG") && sCode.Length == 15)
            {
                #region 不允许输入快件 末端件 QY001030171031005
                if (second == "KJ" || second == "MD" || second == "PC")
                {
                    MessageFrm.NoticeFrmShow("单号类型不正确!");
                    return false;
                }
                #endregion
                #region 车签信息录入
                // The container master record is created before the detail is inserted. If
                // creation fails, an error is shown but the detail is still recorded.
                CreateCarCodeMasterRecord(itemInEditing.CarSignNum);
                #endregion

                //----主记录和明细记录结束
                #region 统一本地化处理

                #region 识别信息类型
                itemInEditing.AnalysisInfo = AnalysisScanCode(sCode);
                #endregion

                itemInEditing.ScanCodeInfo = strCode;
                itemInEditing.ScanTime = DateTime.Now;
                SetErrorMsg("录入成功");
                itemInEditing.Info = "成功";


                //提交上车数据到服务器(数据历史和心跳发送在方法内部处理)
                {
                    InsertDataToList(itemInEditing);
                }

                //手动录入处理
                {
                    //如果是手动录入(菜单录入)，清空界面信息
                    {
                        SetScanAreaText?.ExecuteAsync("");
                    }
                }

                //根据配置项对包裹进行设置的重置
                {
                            // This reset is unconditional, unlike SaveClick, which respects
                            // RecvTypeLock.
                            SetRecvType?.ExecuteAsync(NoramlRecvType);
                }
                #endregion

                return true;
            }
            #endregion

            #region 货柜
            // An 18-character all-digit code starting with "1" is treated as a container code. It
            // is stored without scan-code analysis.
            if (strCode.Length == 18 && first == "1" && isDigit)
            {

                #region 车签信息录入
                CreateCarCodeMasterRecord(itemInEditing.CarSignNum);
                #endregion
                //----主记录和明细记录结束

                #region 统一本地化处理
                itemInEditing.ScanCodeInfo = strCode;
                itemInEditing.ScanTime = DateTime.Now;
                SetErrorMsg("录入成功");
                itemInEditing.Info = "成功";
                //提交上车数据到服务器(数据历史和心跳发送在方法内部处理)
                InsertDataToList(itemInEditing);

                //手动录入处理
                {
                    //如果是手动录入(菜单录入)，清空界面信息
                    SetScanAreaText?.ExecuteAsync("");
                }

                //根据配置项对包裹进行设置的重置
                {
                    SetRecvType?.ExecuteAsync(NoramlRecvType);
                }
                #endregion
                return true;

            }
            #endregion

            #region 普通扫描码

            #region 统一本地化处理
            // Purely numeric codes cannot be analysed, so they get a fixed "unknown" description
            // instead.
            if (!isDigit)
                itemInEditing.AnalysisInfo = AnalysisScanCode(sCode);
            else
                itemInEditing.AnalysisInfo = "?物品?码,？未知快递公司,？未知线路";
            itemInEditing.ScanCodeInfo = strCode;
            itemInEditing.ScanTime = DateTime.Now;
            SetErrorMsg("录入成功");
            itemInEditing.Info = "成功";


            //提交上车数据到服务器(数据历史和心跳发送在方法内部处理)
            InsertDataToList(itemInEditing);

            //根据配置项对包裹进行设置的重置
            {
                SetRecvType?.ExecuteAsync(NoramlRecvType);
            }

            //手动录入处理
            SetScanAreaText?.ExecuteAsync("");
            #endregion
            return true;
            #endregion
            #endregion
        }
#endif

        private void UploadPeelBtnInfo(string peelBtnInfo)
        {
            ReportPeelAnomaly(peelBtnInfo);
        }

        /// <summary>
        /// 生成单边收货相关车签信息主记录,如果已经存在,本方法不做任何事
        /// </summary>
        /// <param name="carCode"></param>
        private void CreateCarCodeMasterRecord(string carCode)
        {
            try
            {
                Return_Common m_stBackCode = new Return_Common();
                ScanForGetOff_Input m_stNetCode = new ScanForGetOff_Input
                {
                    devMac = m_strMac,
                    devType = Global.GlobalConfig.CurrentDeviceType.ToString()
                };
                var body_GetOff_input = new Body_GetOff_input();

                body_GetOff_input.mac = this.m_strMacAndIp;
                body_GetOff_input.aviType = 0;
                body_GetOff_input.trace = 0;
                // 旧发包新版本 不处理
                body_GetOff_input.isFirstTransfer = 1;
                // 下车必须发"0140" 不可用私的配置项
                body_GetOff_input.mty = "0140";
                var ServerClassTemp = new ServerClass_GetOff();
                ServerClassTemp.auxOpCode = "NEW";
                //传入主记录中
                ServerClassTemp.containerNo = carCode;//创建新的车签
                ServerClassTemp.createOrgCode = m_stLoginReturn.orgCode;
                ServerClassTemp.createTerminal = Global.GlobalConfig.LocalIPv4;
                ServerClassTemp.createTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000L;
                ServerClassTemp.createUserCode = m_stLoginReturn.userCode;
                ServerClassTemp.createUserName = m_stLoginReturn.employeeName;
                ServerClassTemp.desOrgCode = "";
                ServerClassTemp.deviceType = Global.GlobalConfig.CurrentDeviceType.ToString();
                // expType 10 is the same value that ModifyClick reads back as "not a package".
                ServerClassTemp.expType = 10;
                ServerClassTemp.expressContentCode = "PKG";
                ServerClassTemp.feeAmt = "";
                ServerClassTemp.feeFlag = 0;
                ServerClassTemp.frequencyNo = "";
                ServerClassTemp.waybillNo = carCode;//创建新的车签
                ServerClassTemp.ioType = "01";
                ServerClassTemp.lineNo = "";
                ServerClassTemp.modifyOrgCode = "";
                ServerClassTemp.modifyTerminal = "";
                ServerClassTemp.modifyTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000L;
                ServerClassTemp.modifyUserCode = "";
                ServerClassTemp.modifyUserName = "";
                ServerClassTemp.nextOrgCode = "";
                ServerClassTemp.orgCode = m_stLoginReturn.orgCode;
                ServerClassTemp.uploadTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000L;
                ServerClassTemp.transportTypeCode = "";
                ServerClassTemp.transferStatus = 0;
                ServerClassTemp.previousOrgCode = "";
                // A non-empty remark is sent so the field is never null.
                ServerClassTemp.remark = "10010001";//防止为null
                ServerClassTemp.sourceOrgCode = m_stLoginReturn.orgCode;
                ServerClassTemp.weighWeight = "";
                ServerClassTemp.pkgWidth = "";
                ServerClassTemp.inputWeight = "";
                ServerClassTemp.pkgLength = "";
                ServerClassTemp.pkgHeight = "";
                ServerClassTemp.volumeWeight = "";
                // opCode 170 with auxOpCode "NEW" asks the server to create the container record.
                // Per the summary above, an existing one is left as is.
                ServerClassTemp.opCode = 170;
                ServerClassTemp.pkgQty = 1;
                ServerClassTemp.routeCode = "";
                ServerClassTemp.inOutFlag = Global.GlobalConfig.InOutFlag;

                ServerClassTemp.customData = new CustomData_GetOff();
                ServerClassTemp.customData.effectiveTypeCode = "";
                ServerClassTemp.customData.status = "";
                ServerClassTemp.customData.type = 0;
                ServerClassTemp.customData.line = "0";
                ServerClassTemp.customData.repairCode = "";
                ServerClassTemp.customData.pdaNo = "";
                ServerClassTemp.customData.needArrTruck = 0;

                // "1" is sent only while the monitor login is active.
                ServerClassTemp.customData.extend1 = Global.GlobalConfig.MonitorLoginStatus ? "1" : "0";// x射线机&体积重接驳是否扫码标志 0-未扫 1-扫描
                ServerClassTemp.customData.extend2 = "0";
                ServerClassTemp.customData.optArea = "";
                body_GetOff_input.opRecord = ServerClassTemp;

                m_stNetCode.body = body_GetOff_input;

                _output.Info("NewGetOff_before_carCode, " + carCode + ", , , ");
                myHttpTransport.NewGetOff(m_stNetCode, ref m_stBackCode, false);
                _output.Info("NewGetOff_after_carCode, " + carCode + ", , , ");
                // "000" means created and "101" is also treated as acceptable. Any other code is
                // shown to the operator.
                if (m_stBackCode.respcode != "000" && m_stBackCode.respcode != "101"){
                    SetErrorMsg(m_stBackCode?.respMessage);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("车签主记录异常", ex);
                SetErrorMsg("车签主记录创建失败");
            }
        }
        #endregion
        /// <summary>
        /// Paint handler, so it runs on every repaint and resends the current image to the web view
        /// each time. A null image is logged and passed on as is.
        /// </summary>
        public void ShowPicImage(object sender, PaintEventArgs e)
        {
            PictureBox pictureBox = (PictureBox)sender;
            Image image = pictureBox.Image;

            LogHelper.WriteLog(string.Format("收到Dws图片:pic image is null {0}", image == null));
            WebUtils.SetNorrarelImage(_norrarelWebView, pictureBox.Image);
        }

        public void FromLoad()
        {
            #region 新增报文处理  
            // Fixed port, listening on the address of [Norrarel] GetOffWebSocketIp (all interfaces when unset). If it
            // is already in use, the error is shown and the form keeps loading.
            int port = 40998;
            try
            {
                webSocketServer = new WebSocketServer(IPAddress.Parse(NorrarelSetting.Instance.Get("Norrarel", "GetOffWebSocketIp", IPAddress.Any.ToString())), port);
                webSocketServer.AddWebSocketService<ScanForOutbound_GetOffBehavior>("/");
                webSocketServer.Start();
                LogHelper.PrintWriteLog("开启" + port + "端口WebSocket监听...");
            }
            catch (Exception ex)
            {
                MessageFrm.NoticeFrmShow(ExceptionUtils.GetExceptionMsg(ex, port.ToString()), "系统错误", MessageBoxButtons.OK);
            }

            // The relay handler is attached even when the server failed to start. Sends then fail
            // inside the handler, which catches and logs the exception.
            MyWebSocket.MyWebSocketClass.WebSocketDataSend += new Action<string>(WebSocketDataSendFunc);
            #endregion
        }

        private void WebSocketDataSendFunc(string obj)
        {
            try
            {
                // The payload string is serialised again inside Parameter, so receivers get it as
                // a JSON string literal and must parse it twice.
                var res = new NORRAREL.Automation.Task.Vo.WebSocketAction
                {
                    ActionName = "WebSocketData",
                    Parameter = JsonConvert.SerializeObject(obj)
                };
                webSocketServer.WebSocketServices["/"].Sessions.Broadcast(JsonConvert.SerializeObject(res));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("下车方法WebSocketDataSendFunc异常" + ex.ToString());
            }
        }

        /// <summary>
        /// The flag keeps the camera handlers from being attached twice or detached when they were
        /// never attached.
        /// </summary>
        public void LoadDelegate(bool loading)
        {
            if (loading)
            {
                if (!isLoadCameraReceiveEnent)
                {
                    Camera.CodeReader.GetInstance().SetOperationType("下车").SetOrg(Global.GlobalConfig.LoginInfoData.orgName).
                        ReceiveDataEvent += ReceiveDataEvent;
                    LogHelper.WriteLog("下车注册摄像头事件");
                    Camera.CodeReader.GetInstance().CameraStateChangedEvent += Form1_CameraStateChangedEvent;
                    isLoadCameraReceiveEnent = true;
                }
            }
            else
            {
                if (isLoadCameraReceiveEnent)
                {
                    Camera.CodeReader.GetInstance().SetOperationType("下车").SetOrg(Global.GlobalConfig.LoginInfoData.orgName).
                        ReceiveDataEvent -= ReceiveDataEvent;
                    LogHelper.WriteLog("下车注册摄像头事件");
                    Camera.CodeReader.GetInstance().CameraStateChangedEvent -= Form1_CameraStateChangedEvent;
                    isLoadCameraReceiveEnent = false;
                }
            }
        }
        /// <summary>通过http方式请求并发送异形件口格口号</summary>
        /// <param name="isChecked"></param>
        public static void SendSpecialSharpLitticeNo(bool isChecked)
        {
            try
            {
                // The checkbox state is stored before the request, so it is kept even if the call
                // throws.
                isSepcialSharpCheck = isChecked;
                string specialSharpTrayNoStr = string.Empty;
                if (isChecked)
                {
                    var getLadderMsg = new JObject();
                    getLadderMsg.Add("operationMac", Global.GlobalConfig.LocalMac);
                    getLadderMsg.Add("type", 2);
                    string action = "/Norrarel_BusiGateway/client/query/newQueryLattice";
                    var res = HttpTransport.DataService.HttpHelp.Post(HttpTransport.DataService.HttpHelp.WcsServerHttpClient, action, getLadderMsg, true) as JObject;
                    LogHelper.WriteLog("异形件集中分拣模式返回结果:" + res);
                    // Only a respcode other than "100" is inspected. After a "100" reply the chute
                    // number stays empty.
                    if (!"100".Equals(res?.Value<string>("respcode")))
                    {
                        if ("101".Equals(res?.Value<string>("respcode")))
                        {
                            // 未开启异形件集中分拣模式、或者不是某种异形件 或者 获取格口号为空
                            specialSharpTrayNoStr = "";
                        }
                        else if ("000".Equals(res?.Value<string>("respcode")))
                        {
                            try
                            {
                                // Only the first chute of a comma-separated list is used. For
                                // example, "12,15" gives "12".
                                specialSharpTrayNoStr = res?.Value<JObject>("data").Value<string>("specialLattice").Split(new char[] { ',' })[0];
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLog("specialLattice 转换失败 5960" + ex.ToString());
                                specialSharpTrayNoStr = "";
                            }
                        }
                    }
                    // With no chute, the device is told "0", which switches special-shape mode
                    // off.
                    if (string.IsNullOrEmpty(specialSharpTrayNoStr))
                        HKSocket.SynSendDataCallBack(SendDataType.SpecialSharpLatticeNoState, "0");
                }
                else
                {
                    // Unchecking restores the device to "1" only in through mode. The global chute
                    // number is always cleared.
                    if (isThroughMode)
                    {
                        // 如果是直通模式先还原直通模式
                        HKSocket.SynSendDataCallBack(SendDataType.SpecialSharpLatticeNoState, "1");
                    }
                }
                // After a failed request this global is not written, so the previous value
                // remains.
                Global.GlobalConfig.SpecialLitticeNo = specialSharpTrayNoStr;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("下车设置异形件接口调用失败，error = " + ex.ToString());
            }
        }

        static ScanForOutboundGetOffCore()
        {
            isThroughMode = false;
            InterceptorCode = "-101,-102,-103,-104";
            InterceptTipCodes = new string[] { "-101", "-102", "-103", "-104", "-105" };
            StartSign = "FF";
            StopSign = "CC";
            // The default is 500 ms when the weight config has no "TaskWaitTimeOut" entry.
            TaskWaitTimeOut = WeightConfig["TaskWaitTimeOut"]?.ToObject<TimeSpan>() ?? TimeSpan.FromMilliseconds(500d);
            isSepcialSharpCheck = false;
            _output = log4net.LogManager.GetLogger("output");
            SequenceIndex = 0;
        }

        private void ReportCameraStatus()
        {
            MyWebSocket.CameraInfoRequest request = new MyWebSocket.CameraInfoRequest()
            {
                mac = Global.GlobalConfig.LocalMac,
                type = "1",
            };

            var camList = new List<MyWebSocket.CameraDetailInfo>();

            foreach (var item in Camera.CodeReader.GetInstance().WorkingCameras)
            {
                camList.Add(new MyWebSocket.CameraDetailInfo
                {
                    camMac = item.MacHigh.ToString("X") + item.MacLow.ToString("X"),
                    camErrCode = "",
                    camStatus = item.OK ? "0" : "1",
                });
            }

            // No arm data is collected here, so an empty list is always sent.
            var armList = new List<MyWebSocket.ArmDetailInfo>();

            MyWebSocket.CameraInfo body = new MyWebSocket.CameraInfo()
            {
                compMac = Global.GlobalConfig.LocalMac,
                curTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000L) / 10000L,
                devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                extend1 = "",
                extend2 = "",
                extend3 = "",
                camList = camList,
                armList = armList,
            };

            request.body = body;

            // The status is queued, not sent at once.
            MyWebSocket.DeviceMonitorDataUpload.DeviceStatusInfoEnqueue(request);
        }
    }
}
