/*
 * Entry points for the scan-for-boarding core that carry the [AutoEvent] attribute, and most also
 * [LogMethod]. Camera data and state events, the timer tick, websocket callbacks, error reports,
 * rank data, IO-type loading and login parameters each arrive here. Each forwarding method passes
 * its arguments unchanged to one handler method of this partial class and returns that handler's
 * result. The attributes therefore decorate a thin layer, while the actual work happens in the
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Management;
using Camera;
using HttpTransport;
using common;
using common.OtherSpecialBLL;
using BizEntity;
using MyWebSocket;
using NorrarelControl;
namespace ScanForGetOn
{
    public partial class ScanForGetOnCore
    {
        #region 核心方法定义

        /// <summary>
        /// 监听摄像头服务数据
        /// </summary>
        /// <param name="data"></param>
        [LogMethod]
        [AutoEvent]
        private    void Form_ScanForGetOn_ReceiveDataEvent(Camera.Data data)
        {
            // The camera payload is handed on as received, with no null or content check at this
            // level.
            OnCodeReadData(data);
        }

        /// <summary>
        /// 监听摄像头状态
        /// </summary>
        /// <param name="data"></param>
        [LogMethod]
        [AutoEvent]
        private void Form1_CameraStateChangedEvent(List<CameraState> states)
        {
            // The whole state list is forwarded in one call, so per-camera handling happens in
            // RefreshCameraStates.
            RefreshCameraStates(states);
        }

        [LogMethod]
        [AutoEvent]
        public void DeviceStatusEnqueue()
        {
            // The method takes no arguments, so anything uploaded must come from state the class
            // already holds.
            UploadDeviceStatus();
        }

        /// <summary>
        /// 每300毫秒计算重量
        /// </summary>
        [LogMethod]
        [AutoEvent]
        public void UpdataSumWeight(Object source, System.Timers.ElapsedEventArgs e)
        {
            // The (object, ElapsedEventArgs) signature matches System.Timers' ElapsedEventHandler,
            // so this method can be subscribed to a Timer's Elapsed event; the tick interval is
            // not set here.
            OnTimerElapsed(source, e);
        }

        /// <summary>
        /// 获取当前运行模式
        /// </summary>
        /// <returns></returns>
        [LogMethod]
        [AutoEvent]
        public string  GetMode()
        {
            // The mode string comes back from QueryTransferMode without mapping or validation.
            return QueryTransferMode();
        }

        /// <summary>
        /// 更新状态字段
        /// </summary>
        /// <param name="camera_State"></param>
        /// <returns></returns>
        [AutoEvent]
        public bool RefreshState(Camera_State camera_State)
        {
            // Unlike its neighbours, this method carries only [AutoEvent] and no [LogMethod], so
            // calls to it are not marked for method logging.
            return RefreshDeviceItems(camera_State);
        }

        [AutoCatch]
         private     void RefreshStateAction(Camera_State camera_State)
        {
            bool Bol_CheckGetfield = true;
            for (int i = 1; i <= 4; i++)
            {
                switch (i)
                {

                    case 1:
                        Bol_CheckGetfield = false;
   
                        break;
                    case 2:
                        Bol_CheckGetfield = false;
  
                        break;
                    case 3:
                        Bol_CheckGetfield = false;
     
                        break;
                    case 4:
                        Bol_CheckGetfield = false;
                       
                        break;

                }

            }
        }

        [LogMethod]
        [AutoEvent]
         private    double GetWeight(string code)
        {
            // The weight for the given code is returned exactly as ReadWeight produces it.
            return ReadWeight(code);
        }

        //判断重量
        [LogMethod]
        [AutoEvent]
         private     bool JudgeWeightLegal(double dWeight)
        {
            // Whether a weight counts as legal is decided entirely by CheckWeight; this method
            // adds no range of its own.
            return CheckWeight(dWeight);
        }

        //实时的保存当前错误代码
        [LogMethod]
        [AutoEvent]
        public bool SetErrorCode(BizEntity.ErrorCode_Data IntErrorCode)
        {
            // The boolean result from HandleErrorCode is passed back to the caller unchanged.
            return HandleErrorCode(IntErrorCode);
        }

        /// <summary>
        /// 详细信息描述
        /// </summary>
        /// <param name="stErrorInfo"></param>
        [LogMethod]
        [AutoEvent]
        public  void SetErrorInfo(BizEntity.ErrorInfo_Data stErrorInfo)
        {
            // The error detail object is forwarded as-is for OnErrorInfoReceived to process.
            OnErrorInfoReceived(stErrorInfo);
        }

        /// <summary>
        /// 写出关口异常报警
        /// </summary>
        /// <param name="stReturnData"></param>
        [LogMethod]
        [AutoEvent]
        public void OutboundGetoffCallBack(Return_Data_Websocket stReturnData)
        {
            // The waybill return from the websocket is routed to OnWayBillReturned.
            OnWayBillReturned(stReturnData);
        }

        /// <summary>
        /// 写出关口异常报警
        /// </summary>
        /// <param name="stReturnData"></param>
        [LogMethod]
        [AutoEvent]
        public  void OutboundGetoffPortCallBack(Return_Port_Websocket stReturnData)
        {
            // The port return goes to OnPortReturnReceived, which is a separate handler from the
            // waybill path above.
            OnPortReturnReceived(stReturnData);
        }

        [LogMethod]
        [AutoEvent]
        public  void SetRank(RankInfo rankInfo)
        {
            // The rank data is forwarded without any changes at this level.
            OnRankInfoReceived(rankInfo);
        }

        /// <summary>
        /// IO类型初始化
        /// </summary>
        /// <param name="callback"></param>
        [LogMethod]
        [AutoEvent]
        public  void InitIoTypes(CefSharp.IJavascriptCallback callback)
        {
            // The CefSharp JavaScript callback is passed on untouched; any call back into the page
            // is left to LoadIoTypes.
            LoadIoTypes(callback);
        }

        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="strMacAndIp"></param>
        /// <param name="strMac"></param>
        /// <param name="strIp"></param>
        /// <param name="m_lUserID"></param>
        /// <returns></returns>
        [LogMethod]
        [AutoEvent]
        public  bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp, int m_lUserID)
        {
            // All five login arguments keep their order and are passed to SetLoginInfo, whose
            // boolean result is returned directly.
            return SetLoginInfo(stLoginReturn, strMacAndIp, strMac, strIp, m_lUserID);
        }
        #endregion
    }
}
