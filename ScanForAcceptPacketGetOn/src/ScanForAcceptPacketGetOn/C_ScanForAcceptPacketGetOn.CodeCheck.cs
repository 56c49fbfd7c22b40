/*
 * Queries the DWS sorting gateway for one scanned waybill and turns the answer into a state code,
 * a chute number and customer, destination and courier data for the device. SetCodeCheckNew builds
 * the request from the scan screen's SCANOBJECT values and the current mode, and times the call.
 * It sets the shared fields m_strValidState, m_nTemp, currentDaTouBi, currentGeKou and
 * stAcceptPacketReturnData. Results go out through HKSocket messages, the errormsgcallback entry
 * of callbackdic, sound playback and background uploads. CloseCom closes the motor serial port,
 * and strToHexByte turns a spaced hex string into bytes.
 */
using BizEntity;
using Camera;
using common;
using Global;
using HttpTransport;
using HttpTransport.R02TZService;
using MotorDriver;
using MyTcpSocket;
using MyWebSocket;
using Newtonsoft.Json.Linq;
using SerialPortHelper;
using System;
using System.Media;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.ConfigModel;
using NORRAREL.Automation.Model.DispenserWebMsgModel;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.Model.IoCommandModel;
using NorrarelControl;
using LannoZo;

namespace ScanForAcceptPacketGetOn
{
    public partial class C_ScanForAcceptPacketGetOn
    {
        /// <summary>
        ///关闭电机的串口，防止域名出错（域名一旦出错，无限放包，客户非常紧张）
        /// </summary>
        public void CloseCom()
        {
            // The flag makes repeat calls harmless: once the port is closed and the flag cleared,
            // later calls do nothing until bIsRollInit is set again.
            if (bIsRollInit)
            {
                spRoll.Close();
                bIsRollInit = false;
            }
        }
        //将16进制的字符串转换为字节数组
        public static byte[] strToHexByte(string hexString)
        {
            // Spaces are stripped first, so "0A 1B" and "0A1B" both give the bytes 0x0A and 0x1B.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += "";
            // Each byte takes two hex characters, so the array length is half the character count,
            // using integer division.
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }
        /// <summary>
        /// 调用560三段码网关
        /// </summary>
        /// <param name="codeCheckData"></param>
        /// <param name="strWeight"></param>
        /// <returns></returns>
        public bool SetCodeCheckNew(CodeCheck_Data codeCheckData, string strWeight = "")
        {
            // Returns true on only one path: the gateway succeeds, the state ends as "1", and both
            // the destination and the courier are resolved. Every other outcome, including any
            // exception, returns false.
            try
            {
                // Clears the screen's error text before a new query so a message from the previous
                // parcel does not remain.
                callbackdic["errormsgcallback"]?.ExecuteAsync("");
                // m_nTemp is set to 1 only when the failure sound is played below; resetting it
                // here keeps that mark from carrying over to the next parcel.
                m_nTemp = 0;
                // When nCollectAndGetOnFailCount is 5 or more, no gateway call is made; the
                // operator gets a notice and the method returns false.
                if (nCollectAndGetOnFailCount >= 5)
                {
                    NorrarelControl.MessageFrm.NoticeFrmShow("揽发合一数据异常，请重启软件或现场IT !", "", "", false, null);
                    return false;
                }
                try
                {
                    string destOrgCode = "";
                    // The screen value is "code|name", and only the part before the first bar is
                    // sent. For example, "A100|Name" with voice checked gives extend3 "A100;1",
                    // and an empty value with voice off gives ";".
                    string destOrgState = ((dynamic)SCANOBJECT)["input_DestinationOrgNow"];
                    if (!(string.IsNullOrEmpty(destOrgState)) && destOrgState.Contains("|"))
                    {
                        destOrgCode = destOrgState.Split('|')[0];
                    }
                    else
                    {
                        destOrgCode = "";
                    }

                    //语音播报状态位
                    if ((bool)((dynamic)SCANOBJECT)["checked_voice"])
                    {
                        destOrgCode += ";1";
                    }
                    else
                    {
                        destOrgCode += ";";
                    }

                    //调用DWS网关
                    BaseRequest<DwsSortQueryRequest> dwsSendData = new BaseRequest<DwsSortQueryRequest>
                    {
                        devMac = GlobalConfig.LocalMac,
                        devType = "0",
                        body = new DwsSortQueryRequest
                        {
                            autoMode = nCurrentMode == 0 ? "3" : (nCurrentMode == 3 ? "3" : "2"),
                            wayBillNo = codeCheckData.code,
                            mac = GlobalConfig.LocalMacIPv4,
                            extend1 = strWeight,
                            extend2 = "",
                            extend3 = destOrgCode,//目的网点和语音播报状态位
                            optFlag = "2"
                        }
                    };
                    // TickCount is read in milliseconds on both sides of the gateway call; the
                    // difference decides below whether the returned chute is used or replaced by
                    // "0".
                    int bg = System.Environment.TickCount;
                    // Both current values are emptied before the call so a failed query leaves no
                    // data from the previous parcel.
                    currentDaTouBi="";
                    currentGeKou="";
                    // autoMode in the request is "3" when nCurrentMode is 0 or 3, and "2" for any
                    // other mode.
                    BaseResponse<DwsSortQueryResponseNew> dwsQueryResponseNew = new HttpFacade().DwsSortQueryNew(dwsSendData);
                    int ed = System.Environment.TickCount;
                    //调用网关失败，直接退出
                    if (!dwsQueryResponseNew.isSuccess)
                    {
                        //播报提示音，返回异常
                        PlayFailSound();
                        callbackdic["errormsgcallback"]?.ExecuteAsync(dwsQueryResponseNew.respMessage);
                        LogHelper.WriteLog("【揽发合一】三段码接口返回失败："+dwsQueryResponseNew.respMessage, "");
                        return false;
                    }
                    // Stores the RETURN_FLAG against the waybill number through R02TZHelper so it
                    // can be looked up by code later.
                    R02TZHelper.SaveCodeAndIotypeToDict(codeCheckData.code, dwsQueryResponseNew?.data?.RETURN_FLAG);
                    // A null or empty customer number or chute number is stored as an empty
                    // string, never null.
                    currentDaTouBi=string.IsNullOrEmpty(dwsQueryResponseNew?.data.CUSTOMER_NO)?"":dwsQueryResponseNew?.data.CUSTOMER_NO;
                    currentGeKou=string.IsNullOrEmpty(dwsQueryResponseNew?.data.LATTICE_NO)?"":dwsQueryResponseNew?.data.LATTICE_NO;
                    //大头笔为负值，表示不能揽收包裹，进行播报提示音,异常
                    if (!string.IsNullOrEmpty(dwsQueryResponseNew.data?.DA_TOU_BI) && dwsQueryResponseNew.data.DA_TOU_BI.Substring(0, 1) == "-")
                    {
                        //异常状态 颜色等于红色
                        m_strValidState = "2";
                        // A DA_TOU_BI starting with "-" means the parcel cannot be collected. The
                        // sound file is chosen from INTERCEPT_FLAG, but it plays only if the
                        // upload flags make this an abnormal parcel. With UPLOAD_OPT_FLAG "1" and
                        // UPLOAD_ERROR_FLAG not "1", the state goes back to "1" and nothing plays.
                        string strInfo = string.Empty;
                        callbackdic["errormsgcallback"]?.ExecuteAsync(dwsQueryResponseNew.respMessage + codeCheckData.code);
                        strInfo = dwsQueryResponseNew.respMessage;
                        if (dwsQueryResponseNew.data?.INTERCEPT_FLAG == "1")
                        {
                            soundPlayer.SoundLocation = strWantedPackVoice;
                        }
                        else
                        {
                            soundPlayer.SoundLocation = strOperFailVoice;
                        }
                        //有正常、异常件运单用于信息上传
                        //正常件运单号:在UPLOAD_ERROR_FLAG返回1时也是用于上传
                        if ((dwsQueryResponseNew.data?.UPLOAD_OPT_FLAG) == "1" && (dwsQueryResponseNew.data?.UPLOAD_ERROR_FLAG) != "1")
                        {
                            //正常件
                            m_strValidState = "1";
                        }
                        else
                        {
                            //异常件运单
                            if ((dwsQueryResponseNew.data?.UPLOAD_ERROR_FLAG) == "1")
                            {
                                // The upload runs on a thread-pool task, so handling of the
                                // gateway answer goes on without waiting for it.
                                Task.Run(() =>
                                {
                                    AbnormalMovingPartUpload(codeCheckData.code, strInfo, strWeight, dwsQueryResponseNew.data.DA_TOU_BI);
                                });
                            }

                            //异常件 颜色等于红色
                            m_strValidState = "2";
                            // Marks that the failure sound was played, which later suppresses the
                            // separate "no chute" prompt and exception record.
                            m_nTemp = 1;
                            try
                            {
                                // Load and Play errors are swallowed, so a missing or bad sound
                                // file cannot abort the sorting decision.
                                soundPlayer.Load();
                                soundPlayer.Play();
                            }
                            catch (Exception ep)
                            {

                            }
                        }
                    }
                    else
                    {
                        //正常件
                        m_strValidState = "1";
                    }
                    //分拣规则分拣
                    //扬声器正常播报，只有数据回来播报语音提示才播报，否则存储语音缓存；
                    if (!(string.IsNullOrEmpty(dwsQueryResponseNew.data.SOUND_FLOOR_NO)))
                    {
                        // Plays the floor prompt on a background task so the rest of the method is
                        // not held up by audio.
                        Task.Run(() =>
                        {
                            PlaySoundFloor(dwsQueryResponseNew.data.SOUND_FLOOR_NO);
                        });
                    }

                    // Chute handling runs only when EXTEND1 is "1"; otherwise no chute message is
                    // sent to HKSocket here.
                    if (dwsQueryResponseNew.data.EXTEND1 == "1")
                    {
                        bool noChute = false;
                        //网关接口返回的是空格口号，直接到153
                        if (string.IsNullOrEmpty(dwsQueryResponseNew.data.LATTICE_NO))
                        {
                            //解决webview弹窗提示无格口号，如果已经播报了正常提示，就不提示无格口号，如果一直没有正常提示才提示无格口号
                            if (m_nTemp != 1)
                            {
                                //异常状态 颜色等于红色
                                m_strValidState = "3";
                                // State "3" marks a parcel with no chute. An Err_108 record is
                                // queued for ExceptionBLL unless the failure sound already played
                                // for this parcel.
                                callbackdic["errormsgcallback"]?.ExecuteAsync("无格口号 " + dwsQueryResponseNew.data.DA_TOU_BI + " " + dwsQueryResponseNew.data.WAYBILL_NO);
                                ExceptionBLL.QueueException.Enqueue(new ExceptionEntity
                                {
                                    OpCodeEnum = OpCodeEnum.SetCodeCheck,
                                    bussinessType = 1,
                                    devType = GlobalConfig.CurrentDeviceType.ToString(),
                                    waybillNo = dwsQueryResponseNew.data.WAYBILL_NO,
                                    unusualCode = "Err_108",
                                    unusualMsg = "无格口号"
                                });
                            }
                            // currentGeKou is left empty in this branch, so the "153" substitute
                            // is not exposed through it.
                            noChute = true;
                            LogHelper.WriteLog("无格口号 " + dwsQueryResponseNew.data.DA_TOU_BI + " " + dwsQueryResponseNew.data.WAYBILL_NO, "");
                            // An empty chute number is replaced with "153", so the parcel still
                            // gets a chute when it goes on to HKSocket. noChute stays true, which
                            // stops the "格口号" prompt from showing this substitute as if the
                            // gateway had sent it.
                            dwsQueryResponseNew.data.LATTICE_NO = "153";//让运单走到153号格口
                        }
                        else
                        {
                            // Only a chute that the gateway really returned is copied into
                            // currentGeKou.
                            currentGeKou=dwsQueryResponseNew.data.LATTICE_NO;
                        }
                        //网关返回超过400ms时，把格口强制改为0
                        if (ed - bg <= 400)
                        {
                            // Within 400 ms the returned chute is shown and sent as
                            // "waybill|chute", for example "W123|45".
                            if (!noChute)
                            {
                                callbackdic["errormsgcallback"]?.ExecuteAsync("格口号：" + dwsQueryResponseNew.data.LATTICE_NO);
                            }

                            HKSocket.SynSendDataCallBack(SendDataType.AllCodeCheckNoticeAccept, dwsQueryResponseNew.data.WAYBILL_NO + "|" + dwsQueryResponseNew.data.LATTICE_NO);
                        }
                        else
                        {
                            // When the call takes longer, for example TickCount 1000 before and
                            // 1450 after, the difference of 450 exceeds 400. Chute "0" is then
                            // sent in place of the returned one and the delay is logged.
                            dwsQueryResponseNew.data.LATTICE_NO = "0";
                            HKSocket.SynSendDataCallBack(SendDataType.AllCodeCheckNoticeAccept, dwsQueryResponseNew.data.WAYBILL_NO + "|" + dwsQueryResponseNew.data.LATTICE_NO);
                            common.LogHelper.WriteLog("三段码网关返回超时(默认400ms)：" + (ed - bg), "");
                        }
                    }
                    //需要补码
                    if (m_bNeedSuppleCode)
                    {
                        //异常状态1和3通知视觉秤和补码
                        if (m_strValidState == "1" || ((dwsQueryResponseNew.data.EXTEND1 == "1") && m_strValidState == "3"))
                        {
                            // The 30 ms and 100 ms sleeps put gaps between this send and the
                            // HKSocket sends around it.
                            Thread.Sleep(30);
                            common.LogHelper.WriteLog("【揽发合一】需要补码，包裹准入code = " + codeCheckData.code, "");
                            HKSocket.SynSendDataCallBack(SendDataType.CollectAndGetonWaterjet, codeCheckData.code);
                            // The supplement request is cleared only after the waterjet notice has
                            // been sent; on the false path below it stays set for the next parcel.
                            m_bNeedSuppleCode = false;
                            Thread.Sleep(100);
                        }
                        else
                        {
                            // With supplement coding pending, any other state, such as "2", ends
                            // here before the return data is touched.
                            return false;
                        }
                    }
                    // isSort turns false when neither the screen nor the gateway supplies a
                    // destination, or neither supplies a courier.
                    bool isSort = true;//判断收派员和目的网点是否能成功获取到
                    // All business fields are emptied first so a rejected parcel never carries the
                    // previous parcel's customer, destination or courier.
                    stAcceptPacketReturnData.data.busiData.customerId = "";
                    stAcceptPacketReturnData.data.busiData.customerName = "";
                    stAcceptPacketReturnData.data.busiData.desOrgCode = "";
                    stAcceptPacketReturnData.data.busiData.desOrgName = "";
                    stAcceptPacketReturnData.data.busiData.employeeId = "";
                    stAcceptPacketReturnData.data.busiData.employeeName = "";
                    stAcceptPacketReturnData.data.busiData.daTouBi = "";
                    common.LogHelper.WriteLog($"[揽发合一]清空寄件客户id和寄件客户名称，目的网点和名称，收派员和收派员名称，大头比", "");
                    // Fields are filled only for states "1" and "3"; state "2" keeps them empty.
                    if (m_strValidState == "1" || m_strValidState == "3")
                    {
                        //调用三段码返回的客户号和客户名称
                        stAcceptPacketReturnData.data.busiData.customerId = dwsQueryResponseNew.data.CUSTOMER_NO;
                        stAcceptPacketReturnData.data.busiData.customerName = dwsQueryResponseNew.data.EXTEND2;//取的下屏串口扩展字段2
                        //如果界面没有收派员和目的网点信息，用三段码返回的
                        string destState = ((dynamic)SCANOBJECT)["input_DestinationOrgNow"];
                        // Screen values take priority over gateway values. A value containing a
                        // bar always splits into at least two parts, so tmp[1] exists.
                        if (!(string.IsNullOrEmpty(destState)) && destState.Contains("|"))
                        {
                            string[] tmp = destState.Split('|');
                            stAcceptPacketReturnData.data.busiData.desOrgCode = tmp[0];
                            stAcceptPacketReturnData.data.busiData.desOrgName = tmp[1];
                            common.LogHelper.WriteLog($"[揽发合一]界面目的网点有值,{tmp[0]} ,{tmp[1]} ", "");
                        }
                        else
                        {
                            // DEST_ORG is the fallback destination code, and DEST_CENTER supplies
                            // its name.
                            if (string.IsNullOrEmpty(dwsQueryResponseNew.data.DEST_ORG))
                            {
                                callbackdic["errormsgcallback"]?.ExecuteAsync("界面目的网点为空，订单携带目的网点编号为空");
                                common.LogHelper.WriteLog($"[揽发合一]界面目的网点为空，订单携带目的网点编号为空", "");
                                isSort = false;
                            }
                            else
                            {
                                stAcceptPacketReturnData.data.busiData.desOrgCode = dwsQueryResponseNew.data.DEST_ORG;
                                stAcceptPacketReturnData.data.busiData.desOrgName = dwsQueryResponseNew.data.DEST_CENTER;
                                common.LogHelper.WriteLog($"[揽发合一]界面目的网点为空，订单携带目的网点编号有值,{ dwsQueryResponseNew.data.DEST_ORG },{ dwsQueryResponseNew.data.DEST_CENTER }", "");
                            }
                        }
                        //如果界面没有收派员和目的网点信息，用三段码返回的,msg
                        string personState = ((dynamic)SCANOBJECT)["input_PersonNow"];
                        // The courier follows the same order: the screen's "id|name" first, then
                        // EMPLOYEE_NO with EXTEND3 as the name.
                        if (!(string.IsNullOrEmpty(personState)) && personState.Contains("|"))
                        {
                            string[] tmp = personState.Split('|');
                            stAcceptPacketReturnData.data.busiData.employeeId = tmp[0];
                            stAcceptPacketReturnData.data.busiData.employeeName = tmp[1];
                            common.LogHelper.WriteLog($"界面收派员有值,{tmp[0]},{tmp[1] }" , "");
                        }
                        else if (string.IsNullOrEmpty(dwsQueryResponseNew.data.EMPLOYEE_NO))
                        {
                            callbackdic["errormsgcallback"]?.ExecuteAsync("界面收派员为空，订单携带收派员为空");
                            isSort = false;
                            common.LogHelper.WriteLog($"[揽发合一]界面收派员为空，订单携带收派员为空", "");
                        }
                        else
                        {
                            stAcceptPacketReturnData.data.busiData.employeeId = dwsQueryResponseNew.data.EMPLOYEE_NO;
                            stAcceptPacketReturnData.data.busiData.employeeName = dwsQueryResponseNew.data.EXTEND3;
                            common.LogHelper.WriteLog($"[揽发合一]界面收派员为空，订单携带收派员有值,{ dwsQueryResponseNew.data.EMPLOYEE_NO},{ dwsQueryResponseNew.data.EXTEND3 }", "");
                        }
                        stAcceptPacketReturnData.data.busiData.daTouBi = dwsQueryResponseNew.data.DA_TOU_BI;
                        // Only state "1" with both lookups resolved sends the CodeCheck message
                        // carrying "1" to HKSocket. State "3" always ends with false, even when
                        // all data was found.
                        if (m_strValidState == "1" & isSort)
                        {
                            common.LogHelper.WriteLog("【揽发合一】业务网关取格口，通知海康让plc走and m_strValidState = " + m_strValidState, "");
                            HKSocket.SynSendDataCallBack(SendDataType.CodeCheck, m_strValidState);
                            return true;
                        }
                        common.LogHelper.WriteLog($"[揽发合一]通知海康停止,m_strValidState={ m_strValidState },收派员和目的网点判断={isSort}", "");
                        return false;
                    }
                    // Reached for state "2", where no customer, destination or courier data is
                    // filled.
                    common.LogHelper.WriteLog("[揽发合一]通知海康停止,m_strValidState=" + m_strValidState, "");
                    return false;
                }
                catch (Exception ep)
                {
                    // The inner catch covers the gateway call and everything after it; it logs the
                    // full exception and falls through to return false.
                    common.LogHelper.WriteLog("【揽发合一】调用三段码接口异常：" + ep, "");
                }
                return false;

            }
            catch (Exception ep)
            {
                // The outer catch also covers the first callback and the failure-count check,
                // which run before the inner try.
                common.LogHelper.WriteLog("【揽发合一】调用三段码接口异常：" + ep, "");
            }
            return false;
        }

    }
}
