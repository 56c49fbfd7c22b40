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
        }

        /// <summary>
        /// 监听摄像头状态
        /// </summary>
        /// <param name="data"></param>
        [LogMethod]
        [AutoEvent]
        private void Form1_CameraStateChangedEvent(List<CameraState> states)
        {
            // Order matters: a camera with both state and card_state at "0" wins over any warning
            // from other cameras. The warning check needs only one of the two fields at "1" on any
            // camera.
            if (states.Where(c => c.state == "0" && c.card_state == "0").FirstOrDefault() != null)
            {
                Watcher.Warn("收到设备30号报警");
                stDeviceState.Camera_State = ScanForGetOn.DeviceStateEnum.Order;
            }
            else if (states.Where(c => c.state == "1" || c.card_state == "1").FirstOrDefault() != null)
            {
                Watcher.Warn("收到设备40号预警");
                stDeviceState.Camera_State = ScanForGetOn.DeviceStateEnum.Warning;
            }
            else
            {
                // Any list with neither match, including an empty list, clears the camera state.
                Watcher.Warn("收到设备0号无报警");
                stDeviceState.Camera_State = ScanForGetOn.DeviceStateEnum.None;
            }
        }

        [LogMethod]
        [AutoEvent]
        public void DeviceStatusEnqueue()
        {
        }

        /// <summary>
        /// 每300毫秒计算重量
        /// </summary>
        [LogMethod]
        [AutoEvent]
        public void UpdataSumWeight(Object source, System.Timers.ElapsedEventArgs e)
        {
            //this.sum 累加器
            //this.weightList 十个连续的重量队列
            //this.last_weight 前一次重量
            //this.avg_weight 平均重量
            lock (this.weightList)
            {
                // Window rule: at most ten readings. Below ten, each tick appends one reading and
                // adds it to the running sum with nothing removed.
                if (weightList.Count < 10)
                {
                    //如果队列不满10个重量，则右端添加重量
                    double weight = GetWeight(regFeildValue.strScanGun);

                    this.sum = sum + weight;

                    this.weightList.Add(weight);
                }
                else
                {
                    // A full window only rolls while the average is above zero; a zero average
                    // empties the window instead, and the next ticks refill it from scratch. Sum
                    // is never reset here, so it keeps accumulating across clears.
                    if (this.avg_weight > 0)
                    {
                        //如果队列满了且，队列的平均值不为0，左端移除重量
                        double weight = GetWeight(regFeildValue.strScanGun);    //获取重量
                        this.sum = sum + weight;
                        // The oldest reading leaves the window but is not subtracted from sum, so
                        // sum is a running total of readings, not the window total.
                        this.weightList.RemoveAt(0);
                        this.weightList.Add(weight);

                        //判断出现重量大幅增加的异常
                        if (weight - this.avg_weight > 1.5) //现在的重量大于平均重量1.5的情况
                        {
                            // Spike branch: the spiking reading is already in sum and the window,
                            // but the current average is taken back off, so the total is adjusted
                            // by the rise over average rather than by the full reading. Example:
                            // avg 2.0, new 4.0 gives a net change of +2.0. The average is not
                            // recomputed on this path.
                            this.sum = sum - this.avg_weight;

                            int o_weight_SumTable;
                            if (stMenu.menu_combination == 0)
                            {
                                // Combination 0 reports the total in tenths: a sum of 1.25 becomes
                                // 12.5, which rounds to 12 (Math.Round defaults to banker's
                                // rounding, so 12.5 goes to the even value). Other combinations
                                // report whole units.
                                o_weight_SumTable = Convert.ToInt32(Math.Round(this.sum * 10, 0));
                            }
                            else
                            {
                                o_weight_SumTable = Convert.ToInt32(Math.Round(this.sum, 0));
                            }
                            strWightSum = Convert.ToString(o_weight_SumTable);
                            // Flag set after every publish of strWightSum, on both the spike and
                            // the normal path.
                            getNowSign = 2;
                            // Returning here skips the average update below, so the next tick
                            // compares against the pre-spike average.
                            return;
                        }
                    }
                    else
                    {
                        //如果队列满了且，队列的平均值为0，则清除队列中重量
                        this.weightList.Clear();
                    }
                }
            }

            //计算队列平均重量值
            this.avg_weight = this.weightList.Count > 0 ? this.weightList.Average() : 0;

            int o_weight_Sum;
            if (stMenu.menu_combination == 0)
            {
                o_weight_Sum = Convert.ToInt32(Math.Round(this.sum * 10, 0));
            }
            else
            { 
                o_weight_Sum = Convert.ToInt32(Math.Round(this.sum, 0));
            }
            strWightSum = Convert.ToString(o_weight_Sum);
            getNowSign = 2;
        }

        /// <summary>
        /// 获取当前运行模式
        /// </summary>
        /// <returns></returns>
        [LogMethod]
        [AutoEvent]
        public string  GetMode()
        {
            return stDeviceState.Device_Mode.ToString();
        }

        /// <summary>
        /// 更新状态字段
        /// </summary>
        /// <param name="camera_State"></param>
        /// <returns></returns>
        [AutoEvent]
        public bool RefreshState(Camera_State camera_State)
        {
            // The loop body clears the flag on its first pass, so it always runs once and returns
            // true; maxCount is reached only if the flag stays set for five passes.
            bool Bol_CheckGetfield = true;
            int maxCount = 5;
            int Int_Count = 0;
            while (Bol_CheckGetfield)
            {
                Int_Count++;
                RefreshStateAction(camera_State);
                Bol_CheckGetfield = false;
                if (Int_Count == maxCount) 
                {
                    return false;
                }
            }
            return true;
        }

        [AutoCatch]
         private     void RefreshStateAction(Camera_State camera_State)
        {
            bool Bol_CheckGetfield = true;
            // Each case clears the flag only in this local variable; the caller's flag is
            // separate.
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
            // Fixed reading, so every tick adds 0.1 to sum whatever code is passed.
            return 0.1;
        }

        //判断重量
        [LogMethod]
        [AutoEvent]
         private     bool JudgeWeightLegal(double dWeight)
        {
            return true;
        }

        //实时的保存当前错误代码
        [LogMethod]
        [AutoEvent]
        public bool SetErrorCode(BizEntity.ErrorCode_Data IntErrorCode)
        {
            try
            {
                List<int> list = new List<int>();
                Type type = typeof(BizEntity.ErrorCode_Data);
                System.Reflection.PropertyInfo[] properties = type.GetProperties();
                for (int i = 0; i < properties.Length; i++)
                {
                    bool bol_SetVaue = false;
                    System.Reflection.PropertyInfo property = properties[i];
                    object value = property.GetValue(IntErrorCode, null);
                    // Only the first property, in reflection order, whose value maps to a known
                    // code sets ICState; later properties are not examined. A null property value
                    // throws here, and the catch turns it into a false return.
                    switch (value.ToString())
                    {
                        case "-1":
                            stDeviceState.ICState = ICState.ICAddressWrong;
                            bol_SetVaue = true;
                            break;
                        case "-2":
                            stDeviceState.ICState = ICState.ICReadWrong;
                            bol_SetVaue = true;
                            break;
                        case "-3":
                            stDeviceState.ICState = ICState.AnalyzeICWrong;
                            bol_SetVaue = true;
                            break;
                        case "-4":
                            stDeviceState.ICState = ICState.ReadTicketTypeWrong;
                            bol_SetVaue = true;
                            break;
                        case "-5":
                            stDeviceState.ICState = ICState.ReadIdcardWrong;
                            bol_SetVaue = true;
                            break;
                        case "-6":
                            stDeviceState.ICState = ICState.ReadTwoDimensionalCodeWrong;
                            bol_SetVaue = true;
                            break;
                        case "-7":
                            stDeviceState.ICState = ICState.ReadTicketNumberWrong;
                            bol_SetVaue = true;
                            break;
                        case "-8":
                            stDeviceState.ICState = ICState.CheckReadTicketNumberWrong;
                            bol_SetVaue = true;
                            break;
                        case "-9":
                            stDeviceState.ICState = ICState.ICPortClosed;
                            bol_SetVaue = true;
                            break;
                        case "-10":
                            stDeviceState.ICState = ICState.DataInterlocking;
                            bol_SetVaue = true;
                            break;
                        case "0":
                            stDeviceState.ICState = ICState.ICNormal;
                            bol_SetVaue = true;
                            break;
                        default:
                            break;
                    }
                    if (bol_SetVaue) break;
                }
                // These flags only ever set a fault or on state; a value other than 1 leaves the
                // previous state in place.
                if (IntErrorCode.Still_Scale == 1)
                {
                    stDeviceState.Weight_State = WeightState.WeightTransfinite;
                }
                if (IntErrorCode.Light_Sensor == 1)
                {
                    stDeviceState.Light_State = LightState.LightBlock;
                }
                if (IntErrorCode.Ground_Sentor == 1)
                {
                    stDeviceState.Grounding_State = GroundingState.Off;
                }
                if (IntErrorCode.Read_OK == 1)
                {
                    stDeviceState.FingerPrint_State = SchedulingState.On;
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure, including a null argument, reports false; fields already set before
                // the failure keep their new values.
                return false;
            }
        }

        /// <summary>
        /// 详细信息描述
        /// </summary>
        /// <param name="stErrorInfo"></param>
        [LogMethod]
        [AutoEvent]
        public  void SetErrorInfo(BizEntity.ErrorInfo_Data stErrorInfo)
        {
            try
            {
                string strStateInfo = "";
                dynamic dynamicTemp;
                dynamicTemp = stErrorInfo.ICErrorInfo;
                // Members are read through dynamic, so a missing member or a null part fails at
                // run time and is swallowed by the catch below.
                switch (dynamicTemp.StrMeaning)
                {
                    case "异常":
                        stDeviceState.ICState = ICState.Abnormal;
                        // The fingerprint state changes only on these exact detail strings; every
                        // other detail leaves it unchanged.
                        if (dynamicTemp.StrErrorInfo == "ReadFingerprintWrong")
                        { stDeviceState.FingerPrint_State = SchedulingState.Off; }
                        strStateInfo = dynamicTemp.ToString();
                        break;
                    default:
                        stDeviceState.ICState = ICState.ICNormal;
                        if(dynamicTemp.StrErrorInfo =="ReadFingerprintSuccess")
                        { stDeviceState.FingerPrint_State = SchedulingState.On; }
                        break;
                }

                dynamicTemp = stErrorInfo.GoodsInfo;
                switch (dynamicTemp.StrMeaning)
                {
                    case "异常":
                        strStateInfo = dynamicTemp.ToString();
                        break;
                    default: break;
                }
                dynamicTemp = stErrorInfo.ScanError;
                switch (dynamicTemp.StrMeaning)
                {
                    case "异常":
                        strStateInfo = dynamicTemp.ToString();
                        break;
                    default: break;
                }
                dynamicTemp = stErrorInfo.ScaleInfo;
                switch (dynamicTemp.StrMeaning)
                {
                    case "异常":
                        strStateInfo = dynamicTemp.ToString();
                        break;
                    default: break;
                }                
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 写出关口异常报警
        /// </summary>
        /// <param name="stReturnData"></param>
        [LogMethod]
        [AutoEvent]
        public void OutboundGetoffCallBack(Return_Data_Websocket stReturnData)
        {
            switch (stReturnData.DispatchingMode)
            {
                // Only mode "2" changes the scanning state; mode "1" and any other value leave it
                // as it is.
                case "2":
                    stDeviceState.Scanning_State = ScanningState.On;
                    break;
                case "1":
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 写出关口异常报警
        /// </summary>
        /// <param name="stReturnData"></param>
        [LogMethod]
        [AutoEvent]
        public  void OutboundGetoffPortCallBack(Return_Port_Websocket stReturnData)
        {
            // Reset first so that each port callback fully decides the flag: only code "1" leaves
            // the alarm on.
            stDeviceState.MissSort = MissSort.Off;
            switch (stReturnData.ALARM_STATE_CODE)
            {
                case "1":
                    stDeviceState.MissSort = MissSort.On;
                    break;
                default: break;
            }
        }

        [LogMethod]
        [AutoEvent]
        public  void SetRank(RankInfo rankInfo)
        {
            // Ranks outside 0 to 3, including negative ones, fall back to rank zero.
            switch (rankInfo.Rank)
            {
                case 0:
                    stDeviceState.Scanning_State = ScanningState.Rankzore;
                    break;
                case 1:
                    stDeviceState.Scanning_State = ScanningState.Rankone;
                    break;
                case 2:
                    stDeviceState.Scanning_State = ScanningState.Ranktwo;
                    break;
                case 3:
                    stDeviceState.Scanning_State = ScanningState.Rankthree;
                    break;
                default:
                    stDeviceState.Scanning_State = ScanningState.Rankzore;
                    break;
            }
        }

        /// <summary>
        /// IO类型初始化
        /// </summary>
        /// <param name="callback"></param>
        [LogMethod]
        [AutoEvent]
        public  void InitIoTypes(CefSharp.IJavascriptCallback callback)
        {
            CameraHelper.InitIoTypes();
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
            return true;    //原来此函数已判断Return值是否为true
        }
        #endregion
    }
}
