using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Media;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using MyTcpSocket;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Model.HttpModel;
using NorrarelControl;

namespace ScanForDepart {
    public partial class Form1 : Form {

        #region private event
        /// <summary>
        /// Logs every incoming message before dispatching it, so the raw type and JSON are kept
        /// even for message types the switch below ignores. Only camera-state messages change the
        /// UI; every other ReceiveDataType falls to the empty default branch.
        /// </summary>
        private void OnReceiveData(object sender, ReceiveDataEventArgs receiveDataEventArgs)//接收摄像头状态
        {
            string strdebug = "ScanGetOff_ReceiveData: ReceiveDataType=" + receiveDataEventArgs.ReceiveDataType.ToString() +
                              " JsonData=" + receiveDataEventArgs.JsonData;
            common.LogHelper.WriteLog(strdebug, "");
            // Invoke runs the switch on the thread that owns the form and blocks the caller until
            // it finishes, so deviceStateControl1 is only touched from its own UI thread whatever
            // thread raised the event.
            Invoke(new Action(() => {
                switch (receiveDataEventArgs.ReceiveDataType) {
                case BizEntity.ReceiveDataType.ReceiveData_CameraState:
                    // The JSON text is turned into a Camera_State with JavaScriptSerializer;
                    // malformed JSON throws inside the Invoke delegate, and no handler here
                    // catches it.
                    BizEntity.Camera_State stData = (new JavaScriptSerializer()).Deserialize<BizEntity.Camera_State>(receiveDataEventArgs.JsonData.ToString());
                    deviceStateControl1.RefreshState(stData);
                    break;
                default:
                    break;
                }
            }));
        }

        /// <summary>
        /// Stores the machine identity and the login result in form fields. UploadOperation and
        /// UploadDeleteRecord later read them as devMac, body.mac, createTerminal, orgCode and the
        /// user code and name. Always returns true.
        /// </summary>
        private bool SetLoginInfo(HttpTransport.LoginData_Return stLoginReturn, //登录返回，带有基本信息
                        string strMacAndIp,                           //机器Mac及IP
                        string strMac,
                        string strIp) {
            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;

            // Only these four login fields are copied, one by one, into the existing
            // m_stLoginReturn; any other members it holds keep their previous values.
            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.employeeName = stLoginReturn.employeeName;

            return true;
        }

        /// <summary>
        /// Copies the eight sound file paths into the fields that the handlers below load into
        /// soundPlayer, and records the scan system type. Always returns true; an empty or wrong
        /// path only fails later, when Load throws and the handler shows a "tone missing" message.
        /// </summary>
        private bool ApplyVoiceSettings(HttpTransport.SoundPath stSoundPath,  //音频存储路径
                        int iSysType,
                        string strSystemType) {
            strOperSuccessVoice = stSoundPath.strOperSuccessVoice;
            strOperFailVoice = stSoundPath.strOperFailVoice;
            strRouteFailVoice = stSoundPath.strRouteFailVoice;
            strWarnVoice = stSoundPath.strWarnVoice;
            strPackFillVoice = stSoundPath.strPackFillVoice;
            strWantedPackVoice = stSoundPath.strWantedPackVoice;
            strPauseVoice = stSoundPath.strPauseVoice;
            strStartByDVoice = stSoundPath.strStartByDVoice;

            m_iScanSystem = iSysType;
            m_strSystemType = strSystemType;
            return true;
        }
        /// <summary>
        /// 检查相关数据是否为空
        /// </summary>
        private bool ValidateRequiredInfo() {
            // Checks only for exact empty strings, so a field holding just spaces counts as
            // filled. All three of line number, next-org name and next-org code must be non-empty.
            bool bError = false;
            if (LineNo.Text == "" ||
                comboBoxOrgName.Text == "" ||
                textNextOrgCode.Text == "") {
                bError = true;
            }


            if (bError) {
                try {
                    soundPlayer.SoundLocation = strOperFailVoice;
                    soundPlayer.Load();
                    soundPlayer.Play();
                } catch (Exception) {
                    label_scanReturnError.Text = "失败提示音不存在";
                }

                // Set after the sound attempt, so a missing fail tone still ends with "missing
                // required info" on the label.
                label_scanReturnError.Text = "缺少必要信息";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Key filter and Enter handler for the scan box. Each keystroke is filtered first; only
        /// Enter starts the lookup and upload path: a CheckCode request, then a branch on the
        /// returned queryNoType.
        /// </summary>
        private void OnScanAreaKeyPress(object sender, KeyPressEventArgs e) {
            // Allowed keys are ASCII letters, digits and the control codes 8 (Backspace), 13
            // (Enter), 22 (Ctrl+V), 1 (Ctrl+A) and 3 (Ctrl+C). Any other character is swallowed by
            // setting Handled and returning.
            if ((e.KeyChar >= 'a' && e.KeyChar <= 'z') ||//大小写字母验证
                (e.KeyChar >= 'A' && e.KeyChar <= 'Z') ||
                (e.KeyChar >= '0' && e.KeyChar <= '9') ||// '输入数字验证'
                e.KeyChar == 8 ||//'是否是Backspace'
                e.KeyChar == Convert.ToChar(13) ||//是否是回车键
                e.KeyChar == Convert.ToChar(22)
                || e.KeyChar == 1 ||//ctrl+A组合键
                e.KeyChar == 3)//ctrl+C组合键
            {
                e.Handled = false;//不过滤
            } else {
                e.Handled = true;//过滤
                return;
            }
            // Everything below runs only on Enter. Other allowed keys leave Handled false and fall
            // through to the final return.
            if (e.KeyChar == Convert.ToChar(13)) {
                // Normalizes the input, e.g. " ab12 " becomes "AB12", so the empty check and the
                // server query see upper-case trimmed text.
                String strSendNo = tbx_scanArea.Text.ToUpper().Trim();
                if (strSendNo == "") {
                    try {
                        soundPlayer.SoundLocation = strWarnVoice;
                        soundPlayer.Load();
                        soundPlayer.Play();
                        label_scanReturnError.Text = "输入为空";
                    } catch (Exception) {
                        label_scanReturnError.Text = "输入为空,警告提示音不存在";
                    }
                    return;
                }
                // Still needed after the key filter, because Ctrl+V can paste characters the
                // filter never saw. Invalid text is kept and selected so the next scan replaces
                // it.
                if (!Regex.Match(strSendNo, @"^[A-Za-z0-9]+$").Success) {
                    MessageFrm.NoticeFrmShow("输入数据非法，只能输入数字和字母", "", "", false, null);
                    tbx_scanArea.Focus();
                    tbx_scanArea.SelectAll();
                    return;
                }
                // Marks Enter as handled so it is not processed further as a normal key.
                e.Handled = true;
                label_scanReturnError.Text = "";
                try {
                    tbx_scanArea.SelectAll();
                    // bFlag drops to false only when CheckCode fails. The box is cleared at the
                    // end only while it is still true, so a failed lookup leaves the scanned code
                    // selected for a retry.
                    bool bFlag = true;
                    HttpTransport.Code_Check_Input stCodeCheck = new HttpTransport.Code_Check_Input();
                    HttpTransport.Code_Check_Return_Data stCodeCkeckReturn = new HttpTransport.Code_Check_Return_Data();
                    stCodeCheck.devMac = m_strMac;
                    // Fixed request values: devType "0", queryType "0" and viewType "1". The
                    // CODE0021 branch later reuses this same object with queryType changed.
                    stCodeCheck.devType = "0";
                    stCodeCheck.body.queryValue = strSendNo;
                    stCodeCheck.body.queryType = "0";
                    stCodeCheck.body.viewType = "1";
                    stCodeCheck.body.extend1 = "";
                    stCodeCheck.body.extend2 = "";
                    stCodeCheck.body.extend3 = "";
                    string strRet = "";
                    // CheckCode fills stCodeCkeckReturn by ref and returns "OK" on success. The
                    // label shows respMessage at once, and the branches below may replace it.
                    strRet = myHttpTransport.CheckCode(stCodeCheck, ref stCodeCkeckReturn);
                    label_scanReturnError.Text = stCodeCkeckReturn.respMessage;
                    tbx_scanArea.Focus();
                    tbx_scanArea.SelectAll();
                    if (strRet != "OK") {
                        try {
                            soundPlayer.SoundLocation = strOperFailVoice;
                            soundPlayer.Load();
                            soundPlayer.Play();
                        } catch (Exception excForSoundError) {
                            label_scanReturnError.Text = "失败提示音不存在";
                        }
                        bFlag = false;
                        // An empty respMessage on failure is shown and logged as the server being
                        // offline. Otherwise the server's own message stays visible and the return
                        // string is logged.
                        if (string.IsNullOrEmpty(stCodeCkeckReturn.respMessage)) {
                            //将标签显示为服务器掉线
                            label_scanReturnError.Text = "服务器掉线";
                            common.LogHelper.WriteLog("ScanForOutbound_Getoff 服务器掉线", "");
                        } else {
                            //显示返回结果
                            label_scanReturnError.Text = stCodeCkeckReturn.respMessage;
                            //插入调试日志
                            common.LogHelper.WriteLog(("ScanForOutbound_Getoff " + strRet), "");
                        }
                    } else {
                        // The returned queryNoType picks the branch: CODE0004 goes through
                        // next-org lookup and upload, CODE0010 fills the org combo, CODE0021
                        // changes the line, and any other value is rejected with the fail tone.
                        if (stCodeCkeckReturn.data.queryNoType == "CODE0004") {
                            // Codes of exactly 20 characters are refused with a message. The
                            // method returns before the final clear, so the code stays selected in
                            // the box.
                            if (strSendNo.Length == 20) {
                                label_scanReturnError.Text = "不允许输入自动生成的车签";
                                tbx_scanArea.Focus();
                                tbx_scanArea.SelectAll();
                                return;
                            }

                            // Second lookup for this code, using queryType "27". It uses
                            // Global.GlobalConfig.LocalMac for devMac, not the m_strMac used by
                            // CheckCode.
                            var request = new BaseRequest<GetNextOrgCodeByCarCodeRequest> {
                                devMac = Global.GlobalConfig.LocalMac,
                                devType = "0",
                                body = new GetNextOrgCodeByCarCodeRequest {
                                    queryValue = strSendNo,
                                    queryType = "27",
                                    viewType = "",
                                    extend1 = "",
                                    extend2 = "",
                                    extend3 = "",
                                },
                            };
                            var result = new HttpTransport.HttpFacade().GetNextOrgNameByCarCode(request);
                            // A failed lookup is only logged. The flow still goes on to
                            // CheckMainData with whatever line and org values the form already
                            // holds.
                            if (!result.isSuccess) {
                                common.LogHelper.WriteLog("根据车签查询下一网点失败" + result.respMessage, "");
                            } else {
                                // When the next-org lock box is ticked, the lookup result is
                                // ignored so the operator's fixed destination is kept.
                                if (checkBox_nextOrgcodelocked.Checked == false) {
                                    // Every returned destination goes into the combo as code/name
                                    // pairs. The code, line number and line name text boxes take
                                    // the first entry; e.g. with two results, both appear in the
                                    // combo but only entry [0] fills the text boxes.
                                    if (result.data.busiDataArray.Count > 0) {
                                        var list = new List<OrgModel>();
                                        foreach (var item in result.data.busiDataArray) {
                                            list.Add(new OrgModel {
                                                ID = item.endOrgCode,
                                                Name = item.endOrgName
                                            });
                                        }
                                        comboBoxOrgName.DisplayMember = "Name";
                                        comboBoxOrgName.DataSource = list;
                                        textNextOrgCode.Text = result.data.busiDataArray[0].endOrgCode;
                                        LineNo.Text = result.data.busiDataArray[0].extend1;
                                        textLineName.Text = result.data.busiDataArray[0].extend2;
                                    }
                                }
                                common.LogHelper.WriteLog("根据车签查询下一网点成功", "");
                            }

                            // Stops without a tone or clear if CheckMainData returns false; the
                            // box keeps the scanned code.
                            if (!CheckMainData()) {
                                return;
                            }
                            // The car-sign box is set before SendDataToServer, because
                            // UploadOperation reads waybillNo from tbx_carSignNum.
                            tbx_carSignNum.Text = stCodeCkeckReturn.data.queryNo;

                            if (SendDataToServer() == false) {
                                return;
                            }
                            // After a successful send, unlocked mode empties line number and
                            // next-org code. The next scan then either refills them from the
                            // lookup or fails ValidateRequiredInfo-style checks.
                            if (checkBox_nextOrgcodelocked.Checked == false) {
                                LineNo.Text = "";
                                textNextOrgCode.Text = "";
                            }
                            try {
                                soundPlayer.SoundLocation = strOperSuccessVoice;
                                soundPlayer.Load();
                                soundPlayer.Play();
                            } catch (Exception exForSoundErrorAccept) {
                                label_scanReturnError.Text = "成功提示音不存在";
                            }
                        }

                        else if (stCodeCkeckReturn.data.queryNoType == "CODE0010")
                        {

                            // A locked destination is never overwritten by a CODE0010 scan. The
                            // method returns here, so the box is not cleared.
                            if (checkBox_nextOrgcodelocked.Checked)
                            {
                                return;
                            }
                            // The combo is replaced with a single entry pairing the returned
                            // queryNo with nextOrgCodeName; the text boxes for line and org code
                            // are left unchanged.
                            var list = new List<OrgModel>();
                            list.Add(new OrgModel
                            {
                                ID = stCodeCkeckReturn.data.queryNo,
                                Name = stCodeCkeckReturn.data.nextOrgCodeName
                            });
                            comboBoxOrgName.DisplayMember = "Name";
                            comboBoxOrgName.DataSource = list;
                        }
                        //扫描结果为班次号
                        else if (stCodeCkeckReturn.data.queryNoType == "CODE0021") {
                            HttpTransport.LineFrequencys_Return_Data stLineFrenquencysCheckReturn
                                = new HttpTransport.LineFrequencys_Return_Data();
                            // The CheckCode request object is reused with queryType "1" for the
                            // line-frequency query. All other body fields keep their first values,
                            // including queryValue.
                            stCodeCheck.body.queryType = "1";
                            string strInfo = myHttpTransport.ChecklineFrequencys(stCodeCheck, ref stLineFrenquencysCheckReturn);
                            // Shows the first CheckCode message, not any message from
                            // ChecklineFrequencys.
                            label_scanReturnError.Text = stCodeCkeckReturn.respMessage;
                            // LineNoChange is called only when the frequency check returns "OK";
                            // on failure the line fields stay as they were, and there is no tone.
                            if (strInfo == "OK") {
                                LineNoChange(stLineFrenquencysCheckReturn.data.queryNo, stLineFrenquencysCheckReturn.data.extend1);
                            }
                        }

                        else {
                            // Unknown code types still leave bFlag true, so the box is cleared
                            // after the fail tone and the message.
                            label_scanReturnError.Text = "输入非法的车签";
                            try {
                                soundPlayer.SoundLocation = strOperFailVoice;
                                soundPlayer.Load();
                                soundPlayer.Play();
                                tbx_scanArea.SelectAll();
                            } catch (Exception exForSoundErrorAccept) {
                                label_scanReturnError.Text = "失败提示音不存在";
                            }
                        }
                    }
                    // Reached on the OK path and on the unknown-type path. Branches that return
                    // early skip the clear.
                    if (bFlag) {
                        tbx_scanArea.Clear();
                    }
                } catch (Exception ex) {
                    // Any exception in the lookup or upload path is only logged with its stack.
                    // The label and fields keep whatever state they had reached.
                    common.LogHelper.WriteLog("ScanForOutbound_Getoff tbx_scanArea_KeyPress crash!" + ex, "");
                    return;
                }
            }
            return;
        }

        /// <summary>
        /// 刷新图片显示(失效)
        /// </summary>
        private void OnWebsocketData(MyWebSocket.Return_Data_Websocket stReturnData) {
        }

        /// <summary>
        /// Reacts only to results with latticeNo 0. It acts only if the label shows success text or
        /// is empty, so a pending error message is never overwritten.
        /// </summary>
        private void OnPortResult(MyWebSocket.Return_Port_Websocket stReturnData) {
            if (stReturnData.data.latticeNo == 0) {
                if (label_scanReturnError.Text == "操作成功" ||
                    label_scanReturnError.Text == "" ||
                    label_scanReturnError.Text == "请求成功") {
                    // The success tone is the default; only daTouBi "-1" switches to the
                    // wanted-package tone. The "-2", "-3" and other cases play the success tone
                    // with their own label text.
                    soundPlayer.SoundLocation = strOperSuccessVoice;
                    if (stReturnData.data.daTouBi == "-1") {
                        label_scanReturnError.Text = "通缉件:" + stReturnData.data.wayBillNo;
                        soundPlayer.SoundLocation = strWantedPackVoice;
                    } else if (stReturnData.data.daTouBi == "-2") {
                        label_scanReturnError.Text = "退回件:" + stReturnData.data.wayBillNo;
                    } else if (stReturnData.data.daTouBi == "-3") {
                        label_scanReturnError.Text = "目的网点禁止派件:" + stReturnData.data.wayBillNo;
                    } else {
                        // Any other daTouBi value is shown with the waybill, e.g. daTouBi "A1" and
                        // waybill "X9" give "无格口号 A1 X9".
                        label_scanReturnError.Text = "无格口号 " + stReturnData.data.daTouBi + " " +
                                                     stReturnData.data.wayBillNo;
                    }
                    // Load reads from the location chosen above. A missing file throws, and the
                    // catch replaces the message just set with the tone-missing text.
                    try {
                        soundPlayer.Load();
                        soundPlayer.Play();
                    } catch (Exception excForSoundError) {
                        label_scanReturnError.Text = "失败提示音不存在";
                    }
                } else
                    return;
            }
        }

        /// <summary>
        /// Each click flips between a large and a small preview, always anchored 5 px from the
        /// bottom-right corner of RankInfoPanel.
        /// </summary>
        private void ToggleCameraPictureSize(object sender, EventArgs e) {
            cameraPictureBigger = !cameraPictureBigger;
            if (cameraPictureBigger) {
                // The large size is 5/6 of the panel using integer division. E.g. a 600x300 panel
                // gives 500x250, placed at (600-500-5, 300-250-5) = (95, 45).
                CameraPicture.Size = (new Size(RankInfoPanel.Width * 5 / 6, RankInfoPanel.Height * 5 / 6));
                CameraPicture.Location = (new Point(RankInfoPanel.Width - CameraPicture.Width - 5, RankInfoPanel.Height - CameraPicture.Height - 5));
            } else {
                // The small size is a fixed 152x93, so it sits at (panel width - 157, panel height
                // - 98).
                CameraPicture.Size = new Size(152, 93);
                CameraPicture.Location = (new Point(RankInfoPanel.Width - CameraPicture.Width - 5, RankInfoPanel.Height - CameraPicture.Height - 5));
            }
        }

        /// <summary>
        /// 上传到解析车上传数据接口-20181204修改上传到超时运单数据远程接口
        /// </summary>
        /// <returns></returns>
        private int UploadOperation(string strwaybillNo, int opCode, string strauxOpCode) {
            // Result codes: 0 success, 1 failure or exception, 2 when the server replies respcode
            // "101". The default of 1 is what the catch returns.
            Int32 iRet = 1;

            try {
                // The record combines login data from SetLoginInfo, the current line and next-org
                // fields, and tbx_carSignNum. Those controls must be filled before the call;
                // strwaybillNo is used only in the Crazy-mode log.
                BizEntity.ScanForResolveCar_Input stData = new BizEntity.ScanForResolveCar_Input();
                BizEntity.Return_Common stCommonReturnData = new BizEntity.Return_Common();
                stData.devMac = m_strMac;                             //设备MAC
                stData.devType = "0";
                stData.body.mac = m_strMacAndIp;                            //机器Mac及IP
                stData.body.aviType = 0;
                stData.body.trace = 0;                                 //未同步，默认0
                stData.body.isFirstTransfer = 1;                             //未同步，默认0 20180927确定为1
                stData.body.mty = "0100";                        //扫描支包而不是运单 
                stData.body.opRecord.auxOpCode = strauxOpCode;                        //辅助操作码操作码
                stData.body.opRecord.auxRouteCode = "";                               //未同步，默认0"
                stData.body.opRecord.createOrgCode = m_stLoginReturn.orgCode;             //当前网点编码
                stData.body.opRecord.createTerminal = m_strIp;                           //IP地址
                // 621355968000000000 is the tick count of the Unix epoch. Subtracting it and
                // dividing by 10000 ticks per millisecond gives epoch milliseconds; e.g. Ticks
                // 621355968010000000 gives 10000000/10000 = 1000 ms.
                stData.body.opRecord.createTime =
                    (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;   //UTC时间从1970开始  
                stData.body.opRecord.createUserCode = m_stLoginReturn.userCode;             //当前操作员编码
                stData.body.opRecord.createUserName = m_stLoginReturn.employeeName;            //当前操作员名称
                stData.body.opRecord.deviceType = Global.GlobalConfig.CurrentDeviceType.ToString();                                 //机器的类型PDA手持机为0
                stData.body.opRecord.expType = 40;                      //未使用，默认40
                stData.body.opRecord.feeAmt = "";                               //未同步，默认0
                stData.body.opRecord.feeFlag = 0;                               //出港代理中转费标志,未同步，默认0
                // Unlike UploadDeleteRecord, which sends "", this request sends frequencyNo as
                // null.
                stData.body.opRecord.frequencyNo = null;                    //班次号8~-8，到达解车没有班次号传null
                stData.body.opRecord.lineNo = LineNo.Text;                       //线路号
                stData.body.opRecord.modifyOrgCode = "";                      //未读取，获取NULL
                stData.body.opRecord.modifyTerminal = "";                    //IP
                stData.body.opRecord.modifyTime = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;////手机PDA统一用UTC时间1970，时间戳修改时间
                stData.body.opRecord.modifyUserCode = "";                         //未读取，获取NULL
                stData.body.opRecord.modifyUserName = "";                         //未读取，获取NULL
                stData.body.opRecord.nextOrgCode = textNextOrgCode.Text;                 //下一目的网点编码扫运单时解析下级网点
                stData.body.opRecord.opCode = opCode;   //操作码扫描码为从服务端返回的OPCODE
                stData.body.opRecord.orgCode = m_stLoginReturn.orgCode;                 //操作员所属网点
                stData.body.opRecord.pkgQty = 1;                        //未同步
                stData.body.opRecord.refId = "";                        //上一个操作单号
                stData.body.opRecord.remark = "";                     //备注操作类型
                stData.body.opRecord.routeCode = "";                         //路由码未同步，默认null
                stData.body.opRecord.status = "";                            //未使用，默认null
                stData.body.opRecord.transferStatus = 0;                         //中转状态默认0
                stData.body.opRecord.uploadTime = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;//UTC时间从1970开始  
                stData.body.opRecord.vehiclePlateNo = "";                       //扫描的车牌号
                stData.body.opRecord.waybillNo = tbx_carSignNum.Text;  //运单号
                stData.body.opRecord.customData.backGateSealNo = "";                     //后门铅封解车未使用                                        
                stData.body.opRecord.customData.createTimeStr = "";                       //手机PDA使用时间戳
                stData.body.opRecord.customData.driverNo = "";                             //司机编号，解车没有
                stData.body.opRecord.customData.expCheckResults = "";                         //理货员保持""                 
                stData.body.opRecord.customData.expOrgDbInfoDto = "";                      //理货员保持""                   
                stData.body.opRecord.customData.isSupportFrontDb = "";                      //理货员保持""                   
                stData.body.opRecord.customData.midGateSealNo = "";                      //解车未使用
                stData.body.opRecord.customData.modifyTimeStr = "";                       //手机PDA使用时间戳
                stData.body.opRecord.customData.newModule = "";                           //新的模具编号，到发解车没有
                stData.body.opRecord.customData.opOrgType = "";                           //收件网点类型
                // otFlag mirrors the overtime checkbox at send time: 1 when ticked, 0 otherwise.
                if (checkBox_OverTimeCar.Checked) {
                    stData.body.opRecord.customData.otFlag = 1;                                 //超时是否运输标志(0: false ; 1:true  必填项)
                } else {
                    stData.body.opRecord.customData.otFlag = 0;
                }
                stData.body.opRecord.customData.sealBreakReason = "";                      //到件解车封条丢失原因，解车没有
                stData.body.opRecord.customData.sealStatus = "";                         //封条状态
                stData.body.opRecord.customData.snNo = "";                       //专用线路车辆封条号
                stData.body.opRecord.customData.traceStatus = "";                          //轨迹内状态用于回程揽件.默认null
                stData.body.opRecord.customData.uploadTimeStr = "";                        //手机PDA使用时间戳
                stData.body.opRecord.customData.volume = "0";                              //运输任务编号，解车没有传""
                stData.body.opRecord.customData.extend1 = "";
                stData.body.opRecord.customData.extend2 = "";

                // TruckOperation fills stCommonReturnData by ref. Only the exact string "OK"
                // counts as success.
                string strRet = myHttpTransport.TruckOperation(stData, ref stCommonReturnData);
                //请求服务器失败
                if (strRet != "OK") {
                    // In Crazy mode, each failed waybill is also written with the server message
                    // to the separate async log.
                    if (common.ToolsSystemConfig.GetConfig().ModeInfo.Mode_Type == BizEntity.ModeType.Crazy) {
                        common.LogForCrazy.WriteLogAsyn(strwaybillNo + "," + stCommonReturnData.respMessage);
                    }

                    label_scanReturnError.Text = stCommonReturnData.respMessage;
                    // respcode "101" returns 2 at once, before the debug log, so the caller can
                    // force a new login.
                    if (stCommonReturnData.respcode == "101") {
                        iRet = 2;//强制登录
                        return iRet;
                    }
                    //插入调试日志
                    common.LogHelper.WriteLog("ScanForOutbound_Getoff " + strRet, "");
                    // Any other failure returns 1.
                    iRet = 1;//重复操作，强制提交操作
                } else {
                    ///更新本地时间
                    common.ToolsOpearation.RefreshLoaclTime(stCommonReturnData.data.serverTime);
                    // Success first syncs the local clock from data.serverTime, then returns 0.
                    iRet = 0;//成功
                }
            } catch (Exception ex) {
                common.LogHelper.WriteLog("ScanForOutbound_Getoff UploadDataToServer crash! " + ex, "");
                return iRet;
            }
            return iRet;
        }

        /// <summary>
        /// 上传到解析车上传数据接口-20181204修改上传到超时运单数据远程接口
        /// </summary>
        /// <returns></returns>
        private int UploadDeleteRecord(string code) {
            // Same 0/1/2 result scheme as UploadOperation, but it builds a DELETE record for the
            // given code.
            Int32 iRet = 1;

            try {
                BizEntity.ScanForResolveCar_Input stData = new BizEntity.ScanForResolveCar_Input();
                BizEntity.Return_Common stCommonReturnData = new BizEntity.Return_Common();
                stData.devMac = m_strMac;                             //设备MAC
                stData.devType = "0";
                stData.body.mac = m_strMacAndIp;                            //机器Mac及IP
                stData.body.aviType = 0;
                stData.body.trace = 0;                                 //未同步，默认0
                stData.body.isFirstTransfer = 1;                             //未同步，默认0 20180927确定为1
                stData.body.mty = "0100";                        //扫描支包而不是运单 
                // Differs from the upload record in auxOpCode "DELETE", opCode 140, remark
                // "10010001", and empty lineNo, nextOrgCode, createOrgCode and frequencyNo. Only
                // the code argument identifies the record.
                stData.body.opRecord.auxOpCode = "DELETE";                        //辅助操作码操作码

                stData.body.opRecord.auxRouteCode = "";                               //未同步，默认0"
                stData.body.opRecord.createTerminal = m_strIp;                           //IP地址
                stData.body.opRecord.createTime =
                    (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;   //UTC时间从1970开始  
                stData.body.opRecord.createUserCode = m_stLoginReturn.userCode;             //当前操作员编码
                stData.body.opRecord.createUserName = m_stLoginReturn.employeeName;            //当前操作员名称
                stData.body.opRecord.deviceType = Global.GlobalConfig.CurrentDeviceType.ToString();                                 //机器的类型PDA手持机为0
                stData.body.opRecord.expType = 40;                      //未使用，默认40
                stData.body.opRecord.feeAmt = "";                               //未同步，默认0
                stData.body.opRecord.feeFlag = 0;                               //出港代理中转费标志,未同步，默认0
                stData.body.opRecord.frequencyNo = "";                    //班次号
                stData.body.opRecord.lineNo = "";                       //线路号
                stData.body.opRecord.modifyOrgCode = "";                      //未读取，获取NULL
                stData.body.opRecord.modifyTerminal = "";                    //IP
                stData.body.opRecord.modifyTime = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;////手机PDA统一用UTC时间1970，时间戳修改时间
                stData.body.opRecord.modifyUserCode = "";                         //未读取，获取NULL
                stData.body.opRecord.modifyUserName = "";                         //未读取，获取NULL
                stData.body.opRecord.nextOrgCode = "";                 //下一目的网点编码
                stData.body.opRecord.opCode = 140;   //操作码
                stData.body.opRecord.orgCode = m_stLoginReturn.orgCode;                 //操作员所属网点
                stData.body.opRecord.pkgQty = 1;                        //未同步
                stData.body.opRecord.refId = "";                        //上一个操作单号
                stData.body.opRecord.remark = "10010001";                     //备注操作类型
                stData.body.opRecord.routeCode = "";                         //路由码未同步，默认null
                stData.body.opRecord.status = "";                            //未使用，默认null
                stData.body.opRecord.transferStatus = 0;                         //中转状态默认0
                stData.body.opRecord.uploadTime = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;//UTC时间从1970开始  
                stData.body.opRecord.vehiclePlateNo = "";                       //扫描的车牌号
                stData.body.opRecord.waybillNo = code;  //运单号
                stData.body.opRecord.customData.backGateSealNo = "";                     //后门铅封解车未使用                                        
                stData.body.opRecord.customData.createTimeStr = "";                       //手机PDA使用时间戳
                stData.body.opRecord.customData.driverNo = "";                             //司机编号，解车没有
                stData.body.opRecord.customData.expCheckResults = "";                         //理货员保持""                 
                stData.body.opRecord.customData.expOrgDbInfoDto = "";                      //理货员保持""                   
                stData.body.opRecord.customData.isSupportFrontDb = "";                      //理货员保持""                   
                stData.body.opRecord.customData.midGateSealNo = "";                      //解车未使用
                stData.body.opRecord.customData.modifyTimeStr = "";                       //手机PDA使用时间戳
                stData.body.opRecord.customData.newModule = "false";                           //新的模具编号，到发解车没有
                stData.body.opRecord.customData.opOrgType = "";                           //收件网点类型
                stData.body.opRecord.customData.sealBreakReason = "";                      //到件解车封条丢失原因，解车没有
                stData.body.opRecord.customData.sealStatus = "";                         //封条状态
                stData.body.opRecord.customData.snNo = "test";                       //专用线路车辆封条号
                stData.body.opRecord.customData.traceStatus = "";                          //轨迹内状态用于回程揽件.默认null
                stData.body.opRecord.customData.uploadTimeStr = "";                        //手机PDA使用时间戳
                stData.body.opRecord.customData.volume = "0";                              //运输任务编号，解车没有传""
                stData.body.opRecord.customData.extend1 = "";
                stData.body.opRecord.customData.extend2 = "";

                // The result handling matches UploadOperation, except there is no Crazy-mode log
                // and the debug log uses the ScanForArriveCar prefix.
                string strRet = myHttpTransport.TruckOperation(stData, ref stCommonReturnData);
                //请求服务器失败
                if (strRet != "OK") {
                    label_scanReturnError.Text = stCommonReturnData.respMessage;
                    if (stCommonReturnData.respcode == "101") {
                        iRet = 2;//强制登录
                        return iRet;
                    }
                    //插入调试日志
                    common.LogHelper.WriteLog("ScanForArriveCar " + strRet, "");
                    iRet = 1;//重复操作，强制提交操作
                }
                else {
                    ///更新本地时间
                    common.ToolsOpearation.RefreshLoaclTime(stCommonReturnData.data.serverTime);
                    iRet = 0;//成功
                }
            } catch (Exception ex) {
                common.LogHelper.WriteLog("ScanForArriveCar UploadDataToServer crash! " + ex, "");
                return iRet;
            }
            return iRet;
        }

        private void OnEmptyHandlerOne(object sender, EventArgs e) {
        }

        private void OnEmptyHandlerTwo(object sender, EventArgs e) {
        }

        /// <summary>
        /// 卸货确认----删除功能
        /// </summary>
        private void DeleteSelectedRow(object sender, EventArgs e) {

            // A row must be selected first; otherwise a notice is shown and focus goes back to the
            // scan box.
            if (dataGridView1.SelectedRows.Count <= 0) {
                MessageFrm.NoticeFrmShow("请先选择要删除的行！", "", "", false, null);
                tbx_scanArea.Focus();
                tbx_scanArea.SelectAll();
                return;
            }
            if (MessageBox.Show("是否确定要删除此数据？", "删除", MessageBoxButtons.OKCancel) == DialogResult.OK) {
                // Only the first selected row is deleted. If its bound item is not a
                // CODE_DATA＿DepartCar, both stCODE and the code are null, and null is passed on to
                // DeleteData.
                HttpTransport.CODE_DATA＿DepartCar stCODE = dataGridView1.SelectedRows[0].DataBoundItem as HttpTransport.CODE_DATA＿DepartCar;
                string str运单号 = stCODE?.strCarCode;

                // The grid history, the input fields and the counter change only when DeleteData
                // returns 0. Any other result leaves the row in place.
                if (DeleteData(str运单号) == 0) {
                    DataHistory.Remove(stCODE);
                    clearData();
                    label_scanReturnError.Text = "删除成功！";
                    common.LogHelper.WriteLog("ScanForArriveCar_Delete:Barcode " + str运单号 + " is Deleted", "");
                    // The count is decremented but never goes below zero, e.g. 0 stays 0 and 3
                    // becomes 2. The label is refreshed either way.
                    if (nTotalScanNum > 0) {
                        nTotalScanNum--;
                    }
                    label_totalScanNum.Text = nTotalScanNum.ToString();
                }
            }
            tbx_scanArea.Focus();
            tbx_scanArea.SelectAll();
        }

        /// <summary>
        /// Empties the car-sign, line and next-org inputs. A new empty list is bound to the combo
        /// so its earlier destination entries disappear.
        /// </summary>
        private void ClearInputs() {
            tbx_carSignNum.Text = string.Empty;
            LineNo.Text = string.Empty;
            textLineName.Text = string.Empty;
            comboBoxOrgName.Text = string.Empty;
            var list = new List<OrgModel>();
            comboBoxOrgName.DataSource = list;
            textNextOrgCode.Text = string.Empty;
        }

        private void OnEmptyHandlerThree(object sender, EventArgs e) {
        }

        /// <summary>
        /// 选择datagridview获取当前行的车签号写到tbx_carSignNum
        /// </summary>
        private void OnCarCellMouseDown(object sender, DataGridViewCellMouseEventArgs e) {
            // Header clicks report index -1 and are ignored, so only real cells copy a car code.
            if (e.RowIndex == -1 || e.ColumnIndex == -1) {
                return;
            } else if (e.RowIndex > dataGridView1.Rows.Count) {
                return;
            } else {
                // The bound item is cast with as. If it is another type, the null-conditional
                // yields null and the car-sign box is emptied.
                tbx_carSignNum.Text = (dataGridView1.Rows[e.RowIndex].DataBoundItem as HttpTransport.CODE_DATA＿DepartCar)?.strCarCode;
            }
        }

        /// <summary>
        /// Builds a history row from the current form state and always returns true. strNextOrgCode
        /// takes the combo's display text, which is the org name, not the code in textNextOrgCode.
        /// </summary>
        private bool FillDepartCarData(ref HttpTransport.CODE_DATA＿DepartCar stDepartCarCodeData) {
            stDepartCarCodeData.strCarCode = tbx_carSignNum.Text;
            stDepartCarCodeData.strNextOrgCode = comboBoxOrgName.Text;
            // Local time in "yyyy-MM-dd HH:mm:ss" format. The state is fixed to "已上传" whatever the
            // server returned.
            stDepartCarCodeData.strResolveTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            stDepartCarCodeData.strState = "已上传";
            stDepartCarCodeData.strTip = "";
            return true;
        }

        /// <summary>
        /// Logs the rank info serialized as JSON before passing it to operationInfoControl1, so the
        /// log keeps exactly what was shown.
        /// </summary>
        private void SetRankInfo(BizEntity.RankInfo rankInfo) {
            string strdebug = "ScanGetOff_SetRank: GetRnakInfo " + new JavaScriptSerializer().Serialize(rankInfo);
            common.LogHelper.WriteLog(strdebug, "");

            operationInfoControl1.SetRank(rankInfo);
        }

        /// <summary>
        /// Endless polling loop over the shared package queue. It never returns, so it must run on
        /// a thread of its own rather than the UI thread.
        /// </summary>
        private void ProcessPackageQueue() {
            common.QueueForPackage queue = common.QueueForPackage.GetQueuePachage();

            while (true) {
                // GetQueueForGetoff is polled every cycle. An entry with a null or empty code is
                // skipped and nothing is dispatched.
                BizEntity.Package_DataByQueue stPackageByWaybill = queue.GetQueueForGetoff();
                if (!string.IsNullOrEmpty(stPackageByWaybill.code)) {
                    // Each entry with a code is handed to CrazyGetOff on a thread-pool thread,
                    // with the Package_DataByQueue object as its state argument, so several
                    // entries can be handled at once.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(CrazyGetOff), stPackageByWaybill);
                }
                // The 20 ms pause limits polling to about 50 checks a second when the queue is
                // idle.
                Thread.Sleep(20);
            }
        }

        private void HandlePackageData(object strPackageData) {

        }
        #endregion

    }
}
