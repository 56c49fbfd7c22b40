/*
 * Connects to a networked 3D camera through a control channel and a data channel, plus an optional
 * multi-velocity channel, and turns their callbacks into public events. Open creates both
 * channels, attaches private handlers, starts them, then launches background loops that poll
 * camera time, resend time locks and refresh parameters. Those loops stop when Close clears
 * running or when a later Open bumps openGeneration. Measurement bytes from the data channel are
 * parsed into Measure3dResult objects (parameter struct, point cloud, camera time) and raised
 * through MeasureDataReturnHandler. Public commands check ControlConnected or DataConnected, which
 * RefreshTcpState keeps current from channel callbacks, and most of them log rather than throw
 * when a channel is down.
 */
using DevServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Pipes;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using PritaRel;

namespace IxraNia
{
    /// <summary>
    /// One instance drives one camera described by a CameraInfoKey; construct it, call Open, issue
    /// commands, then call Close.
    /// </summary>
    public class IxraNia : IDisposable
    {
        /// <summary>
        /// These are public delegate fields, not events, so a caller can assign with = and replace
        /// every earlier subscriber as well as add with +=.
        /// </summary>
        public EventHandler<CameraImageArgs> CameraGrabHandler;
        /// <summary>
        /// Raised through BeginInvoke after the raw velocity bytes are saved, so the
        /// control-channel callback does not wait for subscribers.
        /// </summary>
        public EventHandler<VelocityAlgResult> GetVelocityAlg;
        public EventHandler<string> HintMes;
        public EventHandler<Measure3dResult> MeasureDataReturnHandler;
        public EventHandler<UpdateContent> GetUpdateCameraStatus;
        /// <summary>
        /// 返回相机套接字连接状态
        /// </summary>
        public EventHandler<bool?> UpdateCameraHandler;
        /// <summary>
        /// Carries the calibration import state reported by the control channel; request it with
        /// GetCalibFileImportState.
        /// </summary>
        public EventHandler<ushort> GetCalibImSt;
        /// <summary>
        /// Receives error codes raised by the data channel, with the channel as sender.
        /// </summary>
        public EventHandler<int> GetErrorCodeHandler;
        /// <summary>
        /// Signature of GetCalibFile, which is raised asynchronously with the received file bytes
        /// and the data-channel command they came with.
        /// </summary>
        public delegate void GetCalibFileHandler(byte[] data, WZ_DATACHAN_CMD fileCmd);
        /// <summary>
        /// Static, so it is shared by every instance; it is incremented once per debug result
        /// written to disk.
        /// </summary>
        private static int ResultId = 0;
        /// <summary>
        /// Both folders are fixed from the working directory at type initialisation; each saved
        /// file goes into a yyyy-MM-dd subfolder named by a millisecond timestamp.
        /// </summary>
        private static readonly string ResultSavePath = Environment.CurrentDirectory + "\\ResultBin";
        private static readonly string VelocitySavePath = Environment.CurrentDirectory + "\\VelovityBin";
        private static readonly int MaxSize = 5;
        /// <summary>
        /// 存放当前相机信息
        /// </summary>
        public CameraInfoKey CameraInfo { get; private set; }

        public event GetCalibFileHandler GetCalibFile;
        /// <summary>
        /// 存放当前相机参数
        /// </summary>
        public CameraParameter CameraParameter { get; private set; }
        /// <summary>
        /// 全局所有相机列表
        /// </summary>
        public static List<CameraInfoKey> CameraList { get; private set; }
        /// <summary>
        /// 是否开启连接
        /// </summary>
        public bool IsOpen { get; private set; }
        /// <summary>
        /// 相机时间是否有效
        /// </summary>
        public bool CamerTimeReady
        {
            // Returns false while no control channel exists, that is before Open and after Close.
            get
            {
                if (cameraControl != null)
                {
                    return cameraControl.CameraTimeIsOk;
                }
                return false;
            }
        }

        /// <summary>
        /// Raised only for control-channel state changes, with the new ControlConnected value.
        /// </summary>
        public event Action<bool> CallBackCamSate;
        /// <summary>
        /// 是否刷新相机状态
        /// </summary>
        public bool IsRefreshState { get; set; }
        /// <summary>
        /// 是否连接
        /// </summary>
        public bool Connected { get; private set; }
        /// <summary>
        /// 相机启动5s后,每隔5s刷新相机参数
        /// </summary>
        public bool IsStateOk { get; set; } = false;
        /// <summary>
        /// Both channels are created fresh by each Open and set to null by Close.
        /// </summary>
        private DataChanel cameraData = null;
        private ControlChanel cameraControl = null;
        public bool TimeIsOk = false;
        /// <summary>
        /// 控制通道是否连接
        /// </summary>
        public bool ControlConnected { get; private set; } = false;
        /// <summary>
        /// 数据通道是否连接
        /// </summary>
        public bool DataConnected { get; private set; } = false;

        /// <summary>
        /// Read for every image in GetCameraImage; while true, the error-image folder is passed to
        /// Tools.FileHelper.DeleteFile before the image is handled.
        /// </summary>
        private volatile bool sizeState = false;

        /// <summary>
        /// Folder for BMPs of algorithm-error images; GetCameraImage creates it on demand.
        /// </summary>
        private string AlgErrorSavePath = Environment.CurrentDirectory + "\\AlgErrorPic";
        /// <summary>
        /// Cleared by Close; every background loop checks it before each pass.
        /// </summary>
        private bool running = true;
        /// <summary>
        /// Each Open increments this, and each loop captures the value it started with and exits
        /// once they differ. Example: the first Open sets 1 and its loops capture 1; a second Open
        /// closes, sets running back to true and sets 2, so the old loops exit when they next wake.
        /// Volatile makes the new value visible to the loop threads.
        /// </summary>
        private volatile int openGeneration = 0;

        /// <summary>
        /// Created only when the IsUseMultiVelocityCalib config flag is true; otherwise it stays
        /// null.
        /// </summary>
        private MultiVelocityCalibChanel MultiVelocityCalibChanel = null;

        /// <summary>
        /// Stores the key only; nothing connects until Open.
        /// </summary>
        public IxraNia(CameraInfoKey infoKey)
        {
            this.CameraInfo = infoKey;
        }

        /// <summary>
        /// Blocks the caller for at least three seconds and throws if either channel has not
        /// reported a connection by then.
        /// </summary>
        public void Open()
        {
            // Reopening closes the existing channels first so their handlers and loops do not keep
            // running alongside the new ones.
            if (cameraData != null && cameraControl != null)
                Close();
            running = true;
            // Incremented before the loops start so they capture the new generation and the loops
            // of the previous Open can tell they are stale.
            openGeneration++;
            cameraData = new DataChanel(CameraInfo.IpAddress, CameraInfo.DataChanelPort, CameraInfo.SoftVersion);
            cameraData.CameraImageHandler += GetCameraImage;
            cameraData.DetectResultHandler += GetDetectResult;
            cameraData.DetectDbgResultHandler += GetDetectDBGResult;
            cameraData.ErrorCodeHndler += GetErrorCode;
            cameraData.UpdateDataState += RefreshTcpState;

            cameraControl = new ControlChanel(CameraInfo.IpAddress, CameraInfo.ControlChanelPort, CameraInfo.SoftVersion);
            // Takes the ParameterModel of the new control channel; GetCameraTime writes into it
            // and GetCameraImage reads it, so both rely on Open having run.
            CameraParameter = cameraControl.ParameterModel;
            cameraControl.GetVelocityAlgResult += GetVelocityResult;
            cameraControl.CStartCamera += HandleCameraStart;
            cameraControl.ControlErrorMes += GetErrorMes;
            cameraControl.UpdateControlState += RefreshTcpState;
            cameraControl.UpdateCameraStatus += GetUpdateStatus;
            cameraControl.GetCalibFile += CameraControl_GetCalibFile;
            cameraControl.GetAlgCalibState += GetCalibState;
            cameraControl.UpdateCameraTime += GetCameraTime;

            // Handlers are attached before Start so connection-state callbacks from the starting
            // channels already reach RefreshTcpState.
            cameraData.Start();
            cameraControl.Start();

            IsOpen = true;
            // Sends one time lock at once; RefleshTime then repeats it every five seconds.
            cameraControl.LockTime();
            ZynqTimeLockTask();
            StartCameraStateTask();
            RefleshTime();
            ConnecMulitiVelChannel();
            // The wait gives the channels time to report their state. A throw leaves the channels
            // and loops in place with IsOpen already true; a later Open closes them first.
            Thread.Sleep(3000);
            if (!ControlConnected || !DataConnected)
                throw new Exception("相机未连接成功");
        }

        /// <summary>
        /// The config value goes through Convert.ToBoolean, so a string other than true or false
        /// throws a FormatException out of Open. The channel always uses port 9020.
        /// </summary>
        private void ConnecMulitiVelChannel()
        {
            var speedUpMode = Convert.ToBoolean(Tools.XmlHelper.GetXMLInformation("/Config/cameraParam/IsUseMultiVelocityCalib"));
            if (speedUpMode)
            {
                MultiVelocityCalibChanel = new MultiVelocityCalibChanel(CameraInfo.IpAddress, 9020);
                MultiVelocityCalibChanel.Start();
                Tools.Log3DCamera.LogInfo($"begin to connect mulitiVelocityCalibChanel...");
            }
        }

        /// <summary>
        /// 获取错误码委托通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="code"></param>
        private void GetErrorCode(object sender, int code)
        {
            GetErrorCodeHandler?.Invoke(sender, code);
        }

        /// <summary>
        /// 设置可变速
        /// </summary>
        /// <param name="velocity"></param>
        /// <returns></returns>
        public bool? SetMulitiVelocity(uint Velocity)
        {
            try
            {
                if (MultiVelocityCalibChanel?.SendVariableVelocity(Velocity) ?? false)
                {
                    Tools.Log3DCamera.LogInfo($"set velocity:{Velocity} to 3dCamera state:{true}");
                    return true;
                }
                else
                {
                    Tools.Log3DCamera.LogInfo($"set velocity:{Velocity} to 3dCamera state:{false}");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Tools.Log3DCamera.LogInfo(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取相机时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="time"></param>
        private void GetCameraTime(object sender, DateTime time)
        {
            // Stores the time the control channel reports into the shared parameter model.
            CameraParameter.CameraTime = time;
        }

        private void GetCalibState(object sender, ushort state)
        {
            GetCalibImSt?.Invoke(sender, state);
        }

        /// <summary>
        /// 获取相机非导入状态
        /// </summary>
        public void GetCalibFileImportState()
        {
            // Must follow Open, because it calls cameraControl directly without the connection
            // check that the other commands use. The reply comes back through GetCalibState and
            // GetCalibImSt.
            cameraControl.TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetCamAlgCalibSt);
        }

        #region socket接收回调

        /// <summary>
        /// Null payloads are dropped. Subscribers run asynchronously and receive this instance as
        /// the async state.
        /// </summary>
        private void CameraControl_GetCalibFile(byte[] data, WZ_DATACHAN_CMD fileCmd)
        {
            if (data != null)
            {
                GetCalibFile?.BeginInvoke(data, fileCmd, null, this);
            }
        }

        /// <summary>
        /// 升级回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="status"></param>
        private void GetUpdateStatus(object sender, UpdateContent status)
        {
            GetUpdateCameraStatus?.BeginInvoke(sender, status, null, null);
        }

        /// <summary>
        /// Connected mirrors whichever channel reported last. Example: control reports false, then
        /// data reports true, and Connected becomes true while ControlConnected stays false.
        /// UpdateCameraHandler fires for both channels.
        /// </summary>
        private void RefreshTcpState(object sender, bool state)
        {
            Connected = state;
            if (sender is ControlChanel)
            {
                ControlConnected = state;
                CallBackCamSate?.Invoke(ControlConnected);
            }
            else if (sender is DataChanel)
            {
                DataConnected = state;
            }
            UpdateCameraHandler?.Invoke(sender, state);
        }

        /// <summary>
        /// The event is raised even when result is null; only the file write is skipped.
        /// </summary>
        private void GetVelocityResult(object sender, VelocityAlgResult result)
        {
            if (result != null)
            {
                Tools.FileHelper.ByteToFile(result.Result,
                    VelocitySavePath + "\\" + DateTime.Now.ToString("yyyy-MM-dd") + "\\",
                    DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".bin");
            }
            GetVelocityAlg?.BeginInvoke(sender, result, null, null);
        }

        private void GetErrorMes(object sender, string mes)
        {
            HintMes?.Invoke(sender, mes);
        }

        #endregion socket接收回调

        /// <summary>
        /// flag is passed to both channels. Clearing running stops the loops, and the channels are
        /// set to null so the next Open rebuilds them with new parameters.
        /// </summary>
        public void Close(bool flag = true)
        {
            cameraData.Close(flag);
            cameraControl.Close(flag);
            MultiVelocityCalibChanel?.Close();
            this.running = false;
            //控制通道，数据通道，参数都会改变，所以置为空，重新创建
            cameraData = null;
            cameraControl = null;
            IsOpen = false;
        }

        #region 回调实现

        /// <summary>
        /// Creates the error-image folder if it is missing before any other step, so the save below
        /// has a target.
        /// </summary>
        private void GetCameraImage(object sender, CameraImageArgs img)
        {
            if (!System.IO.Directory.Exists(AlgErrorSavePath))
            {
                System.IO.Directory.CreateDirectory(AlgErrorSavePath);
            }

            if (sizeState)
                Tools.FileHelper.DeleteFile(AlgErrorSavePath);

            // With error-image saving on (AlgErrorImg == 1) in work mode, each frame is written as
            // yyyyMMddHHmmss_frameId.bmp and not forwarded; otherwise CameraGrabHandler receives
            // it with this instance as sender.
            if (CameraParameter.AlgErrorImg == 1 && CameraParameter.RunningMode == WZ_RUNNING_MODE.RM_eWorkMode)
            {
                using (var bmp = BmpHelper.BuiltGrayBitmap(img))
                {
                    bmp.Save(string.Format(@"{0}\{1}_{2}.bmp", AlgErrorSavePath, DateTime.Now.ToString("yyyyMMddHHmmss"), img.FrameId), System.Drawing.Imaging.ImageFormat.Bmp);
                }
            }
            else
                CameraGrabHandler?.Invoke(this, img);
        }

        #endregion 回调实现

        /// <summary>
        /// Not being connected is logged as an error instead of being thrown to the caller.
        /// </summary>
        public void LockCameraTime()
        {
            try
            {
                if (ControlConnected)
                {
                    this.cameraControl?.LockTime();
                }
                else
                    throw new Exception("Exception:处于未连接状态");
            }
            catch (Exception ex)
            {
                Tools.Log3DCamera.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// 用于获取相机时间
        /// </summary>
        private void ZynqTimeLockTask()
        {
            // Requests the camera time span every 5 s until CamerTimeReady is true, then every
            // 300000 ms (5 min). LongRunning gives the loop its own thread, since it spends most
            // of its time sleeping. A stale loop can take up to a full sleep to notice a new
            // generation.
            int generation = openGeneration;
            Task.Factory.StartNew(() =>
            {
                while (running && generation == openGeneration)
                {
                    if (ControlConnected)
                    {
                        this.cameraControl?.TryGetParameter(WZ_CTRLCHAN_CMD.WZ_GET_CamTimeSpan);
                    }
                    if (CamerTimeReady)
                    {
                        Thread.Sleep(300000);
                    }
                    else
                        Thread.Sleep(5000);
                }
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// 刷新时间任务
        /// </summary>
        private void RefleshTime()
        {
            // Sends LockTime every five seconds for as long as this generation is current; while
            // disconnected it logs an error on each pass instead.
            int generation = openGeneration;
            Task.Factory.StartNew(() =>
            {
                Tools.Log3DCamera.LogInfo("开始每五秒发送一次同步时间");
                while (running && generation == openGeneration)
                {
                    try
                    {
                        if (ControlConnected)
                        {
                            this.cameraControl?.LockTime();
                        }
                        else
                            throw new Exception("Exception:处于未连接状态");
                    }
                    catch (Exception ex)
                    {
                        Tools.Log3DCamera.LogError(ex.ToString());
                    }
                    finally
                    {
                        Thread.Sleep(5000);
                    }
                }
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Unlike the Try methods, this throws when the control channel is down. Null data returns
        /// false without sending.
        /// </summary>
        public bool SendCtrlData(byte[] data)
        {
            if (ControlConnected)
            {
                if (data != null)
                {
                    return cameraControl.SendData(data);
                }
                return false;
            }
            else
                throw new Exception("Exception:处于未连接状态");
        }

        /// <summary>
        /// 每5s刷新相机参数
        /// </summary>
        private void StartCameraStateTask()
        {
            // Refreshes only while the caller has set IsRefreshState and the control channel is
            // up. It checks every 1 s until IsStateOk is set, then every 5 s.
            int generation = openGeneration;
            Task.Factory.StartNew(() =>
            {
                while (running && generation == openGeneration)
                {
                    if (IsRefreshState && ControlConnected)
                    {
                        RefreshCameraState();
                    }
                    if (IsStateOk)
                    {
                        Thread.Sleep(5000);
                    }
                    else
                        Thread.Sleep(1000);
                }
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Sends 23 get requests with 10 ms gaps, so one pass takes at least 220 ms. Replies are
        /// handled by the control channel, not here, and each request logs on its own if the
        /// channel is down.
        /// </summary>
        private void RefreshCameraState()
        {
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetExposureTime);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetLaserState);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetDigitalGain);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetAnalogGain);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetROI);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetFrameRate);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetTriggerMode);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGrabberStatus);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetRunningMode);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetLoglevel);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetErrAlgIMG);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetFpgaVersion);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetUniformlyMode);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetCarFrameCnt);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetPulseThreshold);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetFrameStartDly);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetTrigDebounce);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetethCarAgeingTime);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetTotalCarNum);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetCarSvrIp);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetCarSvrPort);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetCameraID);
            Thread.Sleep(10);
            TryGetParameter(WZ_CTRLCHAN_CMD.WZ_eGetCameraSN);
        }

        #region 生成文件测试用接口

        /// <summary>
        /// A debug result is written only when Tools.VolumeConfig.IsSaveBin is on; null results are
        /// ignored.
        /// </summary>
        private void GetDetectDBGResult(object sender, byte[] result)
        {
            if (result != null)
            {
                if (Tools.VolumeConfig.IsSaveBin)
                {
                    Tools.FileHelper.ByteToFile(result,
                        ResultSavePath + "\\" + DateTime.Now.ToString("yyyy-MM-dd") + "\\",
                        DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".bin");
                    ResultId++;
                }
            }
        }

        #endregion 生成文件测试用接口

        /// <summary>
        /// 解析3d相机返回数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="result"></param>
        private void GetDetectResult(object sender, byte[] result)
        {
            // The parser is chosen by algorithm version: a version containing "v_bulky" uses the
            // SDS layout, and any other non-empty version uses the WCS layout. With a null or
            // empty version nothing is parsed or raised; only the version is logged.
            if (!string.IsNullOrEmpty(this.CameraInfo.AlgVersion))
            {
                if (this.CameraInfo.AlgVersion.Contains("v_bulky"))
                {
                    GetDetectResultSDS(sender, result);
                }
                else
                {
                    GetDetectResultWCS(sender, result);
                }
                Tools.Log3DCamera.LogInfo("this.CameraInfo.AlgVersion is " + this.CameraInfo.AlgVersion);
            }
            else
            {
                Tools.Log3DCamera.LogInfo("this.CameraInfo.AlgVersion is " + this.CameraInfo.AlgVersion);
            }
        }

        /// <summary>
        /// 解析3d相机返回数据v_bulky
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="queue"></param>
        private void GetDetectResultSDS(object sender, byte[] result)
        {
            // SDS layout: 8-byte seconds, 8-byte nanoseconds, then MeasurePara1 of size S, then
            // optional points of 12 bytes each. The length after the header selects the case:
            // exactly S means struct only, more than S means struct plus points, and S − 8 means a
            // short struct. Any other length is logged and no event is raised. CarId,
            // IsDectionSuccess and ErrorCode keep their defaults of 0, false and 0.
            if (result != null)
            {
                //理论测量结果（本车点云）
                List<CloudPoint> pointList = new List<CloudPoint>();
                var measure = new Alg3d.MeasurePara1();
                //固定值
                int i = 0;
                //tm_usec
                long boxSec = BitConverter.ToInt64(result, i);
                i += 8;
                //tv_nsec
                long boxNsec = BitConverter.ToInt64(result, i);
                i += 8;

                // Camera time is the Unix epoch plus 8 hours plus the seconds plus whole
                // milliseconds from the nanoseconds, so sub-millisecond parts are dropped.
                // Example: boxSec 0 and boxNsec 1500000 give 1970-01-01 08:00:00.001.
                DateTime time = new DateTime(1970, 1, 1);
                time = time.AddHours(8);
                time = time.AddSeconds(boxSec);

                DateTime cameraTime = time.AddMilliseconds(boxNsec / 1000000);
                int structLength = result.Length - 16;
                if (structLength == Marshal.SizeOf(typeof(Alg3d.MeasurePara1)))
                {
                    measure = Tools.StructHelper.ByteToStruct<Alg3d.MeasurePara1>(result.Skip(16).ToArray());
                }
                else if (structLength > Marshal.SizeOf(typeof(Alg3d.MeasurePara1)))
                {
                    measure = Tools.StructHelper.ByteToStruct<Alg3d.MeasurePara1>(result.Skip(16).ToArray());
                    i = Marshal.SizeOf(typeof(Alg3d.MeasurePara1)) + 16;
                    // Example with S = 100 and cloudNum = 2: a full message is 16 + 100 + 24 = 140
                    // bytes, and 132 bytes matches the branch below.
                    if (result.Length == i + measure.cloudNum * 3 * 4)
                    {
                        for (int j = 0; j < measure.cloudNum; j++)
                        {
                            pointList.Add(new CloudPoint(BitConverter.ToSingle(result, i + j * 3 * 4),
                                BitConverter.ToSingle(result, i + j * 3 * 4 + 4),
                                BitConverter.ToSingle(result, i + j * 3 * 4 + 8)));
                        }
                    }
                    else if (result.Length == i + measure.cloudNum * 3 * 4 - 8)
                    {
                        // In this case the struct is taken as 8 bytes shorter than S. d_toLedge
                        // and d_toRedge are cleared and point reading starts 8 bytes earlier, at
                        // 16 + S − 8.
                        measure.d_toLedge = 0;
                        measure.d_toRedge = 0;
                        i = i - 8;
                        for (int j = 0; j < measure.cloudNum; j++)
                        {
                            pointList.Add(new CloudPoint(BitConverter.ToSingle(result, i + j * 3 * 4),
                                BitConverter.ToSingle(result, i + j * 3 * 4 + 4),
                                BitConverter.ToSingle(result, i + j * 3 * 4 + 8)));
                        }
                    }
                    else
                    {
                        Tools.Log3DCamera.LogInfo($"data length error1,length:{result.Length}");
                        return;
                    }
                }
                else if (structLength == Marshal.SizeOf(typeof(Alg3d.MeasurePara1)) - 8)
                {
                    // Pads the message with 8 zero bytes so ByteToStruct receives a full S bytes.
                    byte[] data = new byte[result.Length + 8];
                    Array.Copy(result, 0, data, 0, result.Length);
                    measure = Tools.StructHelper.ByteToStruct<Alg3d.MeasurePara1>(data.Skip(16).ToArray());
                }
                else
                {
                    Tools.Log3DCamera.LogInfo($"data length error2,length:{result.Length},length1:{structLength},length:{Marshal.SizeOf(typeof(Alg3d.MeasurePara1))}");
                    return;
                }
                var measureResult = new Measure3dResult();
                measureResult.MeasurePara = measure;
                measureResult.PointList = pointList;
                measureResult.CameraTime = cameraTime;

                MeasureDataReturnHandler?.Invoke(this, measureResult);
            }
        }

        /// <summary>
        /// 解析3d相机返回数据WCS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="queue"></param>
        private void GetDetectResultWCS(object sender, byte[] result)
        {
            // WCS layout: byte 0 is a status, byte 1 is skipped, bytes 2–3 hold a big-endian car
            // id, bytes 4–19 hold the seconds and nanoseconds in machine byte order, then a
            // success message carries the struct and its points. Only status 0 (success) and 8
            // (error) raise an event; any other status is ignored.
            if (result != null)
            {
                if (result[0] == 0)
                {
                    //理论测量结果（本车点云）
                    List<CloudPoint> pointList = new List<CloudPoint>();
                    int i = 2;
                    // The short is swapped from network order on a little-endian host; for
                    // example, bytes 00 05 give car id 5.
                    ushort carId = (ushort)IPAddress.NetworkToHostOrder((short)BitConverter.ToUInt16(result, i));
                    i += 2;
                    //tm_usec
                    long boxSec = BitConverter.ToInt64(result, i);
                    i += 8;
                    //tv_nsec
                    long boxNsec = BitConverter.ToInt64(result, i);
                    i += 8;

                    DateTime time = new DateTime(1970, 1, 1);
                    time = time.AddHours(8);
                    time = time.AddSeconds(boxSec);

                    DateTime cameraTime = time.AddMilliseconds(boxNsec / 1000000);

                    var measure = Tools.StructHelper.ByteToStruct<Alg3d.MeasurePara1>(result.Skip(i).ToArray());
                    i += Marshal.SizeOf(typeof(Alg3d.MeasurePara1));

                    int pointStart = i;
                    // A length mismatch is only logged: the result is still raised, with the
                    // parsed struct and an empty point list.
                    if (result.Length == pointStart + measure.cloudNum * 3 * 4)
                    {
                        for (int j = 0; j < measure.cloudNum; j++)
                        {
                            pointList.Add(new CloudPoint(BitConverter.ToSingle(result, pointStart + j * 12),
                              BitConverter.ToSingle(result, pointStart + j * 12 + 4),
                              BitConverter.ToSingle(result, pointStart + j * 12 + 8)));
                        }
                    }
                    else
                        Tools.Log3DCamera.LogInfo($"data length error,length:{result.Length},right length:{pointStart + measure.cloudNum * 3 * 4}");
                    var measureResult = new Measure3dResult();
                    measureResult.MeasurePara = measure;
                    measureResult.PointList = pointList;
                    measureResult.CameraTime = cameraTime;
                    measureResult.CarId = carId;
                    measureResult.IsDectionSuccess = true;
                    measureResult.ErrorCode = 0;
                    MeasureDataReturnHandler?.Invoke(this, measureResult);
                }
                else if (result[0] == 8)
                {
                    int i = 2;

                    ushort carId = (ushort)IPAddress.NetworkToHostOrder((short)BitConverter.ToUInt16(result, i));
                    i += 2;
                    //tm_usec
                    long boxSec = BitConverter.ToInt64(result, i);
                    i += 8;
                    //tv_nsec
                    long boxNsec = BitConverter.ToInt64(result, i);
                    i += 8;

                    DateTime time = new DateTime(1970, 1, 1);
                    time = time.AddHours(8);
                    time = time.AddSeconds(boxSec);

                    DateTime cameraTime = time.AddMilliseconds(boxNsec / 1000000);

                    // The error code is a big-endian int at offset 20, right after the timestamp.
                    int code = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(result, i));
                    Tools.Log3DCamera.LogError($"测量错误 车号:{carId},ErrorCode:{code}");
                    var measureResult = new Measure3dResult();
                    // An empty struct and an empty list give subscribers non-null values on
                    // failure.
                    measureResult.MeasurePara = new Alg3d.MeasurePara1();
                    measureResult.PointList = new List<CloudPoint>();
                    measureResult.CameraTime = cameraTime;
                    measureResult.CarId = carId;
                    measureResult.IsDectionSuccess = false;
                    measureResult.ErrorCode = code;
                    MeasureDataReturnHandler?.Invoke(this, measureResult);
                }
            }
        }

        /// <summary>
        /// 解析3d相机返回数据WCS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="queue"></param>
        private void GetDBGDetectResultWCS(object sender, byte[] result)
        {
            // Parses the same WCS layouts as GetDetectResultWCS but only writes a summary line to
            // the WCS log instead of raising an event.
            if (result != null)
            {
                Measure3dResult measureResult = null;
                if (result[0] == 0)
                {
                    //理论测量结果（本车点云）
                    List<CloudPoint> pointList = new List<CloudPoint>();
                    int i = 2;
                    ushort carId = (ushort)IPAddress.NetworkToHostOrder((short)BitConverter.ToUInt16(result, i));
                    i += 2;
                    //tm_usec
                    long boxSec = BitConverter.ToInt64(result, i);
                    i += 8;
                    //tv_nsec
                    long boxNsec = BitConverter.ToInt64(result, i);
                    i += 8;

                    DateTime time = new DateTime(1970, 1, 1);
                    time = time.AddHours(8);
                    time = time.AddSeconds(boxSec);

                    DateTime cameraTime = time.AddMilliseconds(boxNsec / 1000000);

                    var measure = Tools.StructHelper.ByteToStruct<Alg3d.MeasurePara1>(result.Skip(i).ToArray());
                    i += Marshal.SizeOf(typeof(Alg3d.MeasurePara1));

                    int pointStart = i;
                    if (result.Length == pointStart + measure.cloudNum * 3 * 4)
                    {
                        for (int j = 0; j < measure.cloudNum; j++)
                        {
                            pointList.Add(new CloudPoint(BitConverter.ToSingle(result, pointStart + j * 12),
                              BitConverter.ToSingle(result, pointStart + j * 12 + 4),
                              BitConverter.ToSingle(result, pointStart + j * 12 + 8)));
                        }
                    }
                    else
                        Tools.Log3DCamera.LogInfo($"data length error,length:{result.Length},right length:{pointStart + measure.cloudNum * 3 * 4}");
                    measureResult = new Measure3dResult();
                    measureResult.MeasurePara = measure;
                    measureResult.PointList = pointList;
                    measureResult.CameraTime = cameraTime;
                    measureResult.CarId = carId;
                    measureResult.IsDectionSuccess = true;
                    measureResult.ErrorCode = 0;
                }
                else if (result[0] == 8)
                {
                    int i = 2;

                    ushort carId = (ushort)IPAddress.NetworkToHostOrder((short)BitConverter.ToUInt16(result, i));
                    i += 2;
                    //tm_usec
                    long boxSec = BitConverter.ToInt64(result, i);
                    i += 8;
                    //tv_nsec
                    long boxNsec = BitConverter.ToInt64(result, i);
                    i += 8;

                    DateTime time = new DateTime(1970, 1, 1);
                    time = time.AddHours(8);
                    time = time.AddSeconds(boxSec);

                    DateTime cameraTime = time.AddMilliseconds(boxNsec / 1000000);

                    int code = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(result, i));
                    Tools.Log3DCamera.LogError($"测量错误 车号:{carId},ErrorCode:{code}");
                    measureResult = new Measure3dResult();
                    measureResult.MeasurePara = new Alg3d.MeasurePara1();
                    measureResult.PointList = new List<CloudPoint>();
                    measureResult.CameraTime = cameraTime;
                    measureResult.CarId = carId;
                    measureResult.IsDectionSuccess = false;
                    measureResult.ErrorCode = code;
                }

                // Touch and leave times are turned into milliseconds elapsed up to now.
                double shelterTime = GetShelterTime(measureResult.MeasurePara.boxTouchTime_sec, measureResult.MeasurePara.boxTouchTime_nsec, 0);
                double leaveTime = GetShelterTime(measureResult.MeasurePara.boxLeaveTime_sec, measureResult.MeasurePara.boxLeaveTime_nsec, 1);
                // Length, width and height are divided by 10 and the volumes by 1000 before
                // formatting.
                Tools.LogToolWCS.LogInfoWCS($"CarID:{measureResult.CarId}\t Errode:{measureResult.ErrorCode}\tCameraTime:{measureResult.CameraTime}" +
                    $"length:{(measureResult.MeasurePara.Length / 10f).ToString("0.00")}\t width:{(measureResult.MeasurePara.Width / 10f).ToString("0.00")}\t " +
                    $"height:{(measureResult.MeasurePara.Height / 10f).ToString("0.00")}\t " +
                    $"volume:{(measureResult.MeasurePara.Volume / 1000f)}\t volume1:{(measureResult.MeasurePara.Volume1 / 1000f)}\t " +
                    $"packsheltertime:{shelterTime}\t " +
                    $"cloudnum:{measureResult.MeasurePara.cloudNum}\t " +
                    $"boxpicnum:{measureResult.MeasurePara.boxpicNum}\t boxlosefram:{measureResult.MeasurePara.boxLoseframe}\t " +
                    $"boxangle:{measureResult.MeasurePara.boxAngle}\t boxextend:{measureResult.MeasurePara.boxExtend}\t " +
                    $"boxvolumethod:{measureResult.MeasurePara.boxVoluMethod}\t " +
                    $"resflag:{measureResult.MeasurePara.ResFlag}\t " +
                    $"flag_boxre:{measureResult.MeasurePara.flag_boxre}");
            }
        }

        /// <summary>
        /// Builds a UTC time from the epoch with no 8-hour offset, adds the offset only for the
        /// logged string, and returns UtcNow minus that time in milliseconds. Example: a timestamp
        /// 2 s old returns about 2000. type only labels the log line.
        /// </summary>
        private double GetShelterTime(long s, long ns, int type)
        {
            Tools.Log3DCamera.LogInfo($"s:{s},ns:{ns}");
            DateTime time = new DateTime(1970, 1, 1);
            time = time.AddSeconds(s);
            DateTime cameraTime = time.AddMilliseconds(ns / 1000000);
            Tools.Log3DCamera.LogInfo($"time{type}:{cameraTime.AddHours(8.0).ToString("yyyy - MM - dd HH: mm:ss.fff")}");

            DateTime syTime = DateTime.UtcNow;
            return syTime.Subtract(cameraTime).TotalMilliseconds;
        }

        #region 数据通道返回数据处理

        /// <summary>
        /// A camera-start notification from the control channel immediately sends the same
        /// start-grabber command as StartGrab.
        /// </summary>
        private void HandleCameraStart(object sender, EventArgs s)
        {
            TrySetParameter(WZ_CTRLCHAN_CMD.WZ_eCameraGrabber, WZ_CAMERA_GRABBER.RM_Start_Grabber);
        }

        #endregion 数据通道返回数据处理

        public void StartGrab()
        {
            TrySetParameter(WZ_CTRLCHAN_CMD.WZ_eCameraGrabber, WZ_CAMERA_GRABBER.RM_Start_Grabber);
        }

        public void StopGrab()
        {
            TrySetParameter(WZ_CTRLCHAN_CMD.WZ_eCameraGrabber, WZ_CAMERA_GRABBER.RM_Stop_Grabber);
        }

        /// <summary>
        /// The not-connected exception is thrown and caught at once, so the disconnected case ends
        /// up only in the error log; the caller never sees it.
        /// </summary>
        public void TryGetParameter(WZ_CTRLCHAN_CMD parameterCmd)
        {
            try
            {
                if (ControlConnected)
                {
                    this.cameraControl?.TryGetParameter(parameterCmd);
                }
                else
                    throw new Exception("Exception:处于未连接状态");
            }
            catch (Exception ex)
            {
                Tools.Log3DCamera.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// 重启相机
        /// </summary>
        public void RebootCamera()
        {
            // A reboot is sent as a firmware-upgrade command with an UpdateCamera(0, 0) value.
            TrySetParameter(WZ_CTRLCHAN_CMD.WZ_eUpgradeCamFirmware, new UpdateCamera(0, 0));
        }

        /// <summary>
        /// Follows the same check-and-log pattern as TryGetParameter; failures from the channel are
        /// logged too.
        /// </summary>
        public void TrySetParameter(WZ_CTRLCHAN_CMD parameterCmd, object value)
        {
            try
            {
                if (ControlConnected)
                {
                    this.cameraControl?.TrySetParameter(parameterCmd, value);
                }
                else
                    throw new Exception("Exception:处于未连接状态");
            }
            catch (Exception ex)
            {
                Tools.Log3DCamera.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// 给相机数据通道发送测量验证参数
        /// </summary>
        /// <param name="caliCmd"></param>
        /// <param name="value"></param>
        public void TrySendCaliResult(WZ_DATACHAN_CMD caliCmd, byte[] value)
        {
            try
            {
                if (DataConnected)
                {
                    this.cameraData?.SendCaliResult(caliCmd, value);
                }
                else
                    throw new Exception("Exception:处于未连接状态");
            }
            catch (Exception ex)
            {
                Tools.Log3DCamera.LogError(ex.ToString());
            }
        }

        public void Dispose()
        {
        }
    }

    public class CameraGrabResult
    {
        public uint FrameId { get; set; }
        public CameraImageArgs CameraImage { get; set; }

        public CameraGrabResult()
        {
        }
    }

    /// <summary>
    /// 3d相机返回的测试结果
    /// </summary>
    public class Measure3dResult
    {
        /// <summary>
        /// 测量结果
        /// </summary>
        public Alg3d.MeasurePara1 MeasurePara { get; set; }

        /// <summary>
        /// 点云
        /// </summary>
        public List<CloudPoint> PointList { get; set; }

        /// <summary>
        /// 相机时间
        /// </summary>
        public DateTime CameraTime { get; set; }

        /// <summary>
        /// 小车id
        /// </summary>
        public ushort CarId { get; set; }

        /// <summary>
        /// 是否测量成功
        /// </summary>
        public bool IsDectionSuccess { get; set; }

        /// <summary>
        /// 返回错误码
        /// </summary>
        public int ErrorCode { get; set; }
    }

    /// <summary>
    /// 点云数据结构体
    /// </summary>
    public class CloudPoint
    {
        /// <summary>
        /// When parsed from camera data, each coordinate comes from 4 consecutive bytes in machine
        /// byte order, X then Y then Z.
        /// </summary>
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public CloudPoint(float x, float y, float z)
        {
            X = x; Y = y; Z = z;
        }
    }
}
