/*
 * Wraps one line-laser 3D camera and turns its measurements into VolumeMeasureData events for the
 * rest of the program. InitVolumeCamera drives setup in order: find the camera, pick the sensor
 * size, build and subscribe the IxraNia object, open it, push mode, trigger, laser and grabber
 * settings, then poll until they hold. Camera callbacks, barcode signals and reboot handling all
 * share static state: Volumestate, ReadCodePackCout, VolumeErrorFlag and the last stored
 * MeasureData. LinkType picks the delivery style: with 0 a measurement is only stored and is
 * replayed when a barcode signal arrives, while any other value raises the event at once. Log
 * folders are pruned by age at type load and by total size every six hours.
 */
namespace PritaRel
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Timers;
    using System.Threading;
    using System.Threading.Tasks;
    using Alg3d;
    using Tools;
    using IxraNia;

    /// <summary>
    /// 3D相机连接状态
    /// </summary>
    public enum VOLUME_CAMERA_STATE
    {
        /// <summary>
        /// 3D相机找到
        /// </summary>
        CAMERA_WORK = 1,
        /// <summary>
        /// 3D相机没找到
        /// </summary>
        CAMERA_NOFIND = 2,
        /// <summary>
        /// 3D相机参数出错
        /// </summary>
        CAMERA_PARAERROR = 3,
        /// <summary>
        /// 3D相机初始化有误，有可能是有连接的相机使用的
        /// </summary>
        CAMERA_ERROR = 4
    }

    /// <summary>
    /// Reached through GetInstance, but nearly all of its state is static, so any second instance
    /// would share the same camera object, counters and stored measurement.
    /// </summary>
    public class VolumeCamera
    {
        /// <summary>
        /// 3D相机实例
        /// </summary>
        private static VolumeCamera cameraInstance = null;

        /// <summary>
        /// 相机接口类
        /// </summary>
        private static IxraNia zynqCamera = null;

        /// <summary>
        /// 相机信息对象
        /// </summary>
        private static CameraInfoKey zynqCameraInfo = null;

        /// <summary>
        /// 相机发现类
        /// </summary>
        private static CameraFinder find = null;

        /// <summary>
        /// 锁
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// 读码后未收到体积数据的包裹计数
        /// </summary>
        public static int ReadCodePackCout = 0;

        /// <summary>
        /// 测量数据返回
        /// </summary>
        public EventHandler<VolumeMeasureData> GetVolumeMeasureData;

        /// <summary>
        /// 相机状态回调
        /// </summary>
        public EventHandler<bool?> VolumeCameraState;

        /// <summary>
        /// Upper bound in milliseconds for the polling loops in CameraStateJudge and
        /// JudgeCalibImSt. CameraStateJudge sleeps at least one second per pass, so it gets about
        /// five passes inside this window.
        /// </summary>
        private readonly double WaitMaxTime = 5000;

        /// <summary>
        /// 相机连接状态
        /// </summary>
        public static bool Volumestate = false;

        /// <summary>
        /// The six CaliImst flags each mirror one bit of the calibration state word and are set
        /// only by VolumeCamera_GetCaliImSt; this one tracks bit 0x0001, the intrinsics. Nothing in
        /// the class sets them back to false, so a success seen once stays recorded.
        /// </summary>
        private bool CaliImst_01 = false;

        /// <summary>
        /// Tracks bit 0x0002, the laser plane.
        /// </summary>
        private bool CaliImst_02 = false;

        /// <summary>
        /// Tracks bit 0x0004, the standard coordinate system.
        /// </summary>
        private bool CaliImst_03 = false;

        /// <summary>
        /// Tracks bit 0x0008, the height calibration.
        /// </summary>
        private bool CaliImst_04 = false;

        /// <summary>
        /// Tracks bit 0x0010, the new-resolution correction.
        /// </summary>
        private bool CaliImst_05 = false;

        /// <summary>
        /// Tracks bit 0x0020, the speed calibration.
        /// </summary>
        private bool CaliImst_06 = false;

        /// <summary>
        /// Last measurement kept for replay. Barcode handlers raise GetVolumeMeasureData with this
        /// object, so with LinkType 0 it is the only way a measurement reaches listeners. Until the
        /// first measurement arrives it is a default-constructed VolumeMeasureData.
        /// </summary>
        private static VolumeMeasureData MeasureData = new VolumeMeasureData();

        /// <summary>
        /// 长宽高阈值
        /// </summary>
        public static int LengthMax = Convert.ToInt32(XmlHelper.GetXMLInformation("/Config/cameraParam/LengthMax"));

        /// <summary>
        /// Read once when the type loads, like every XML-backed field here. It is compared with the
        /// raw MeasurePara.Width, before the division by 10.
        /// </summary>
        public static int WidthMax = Convert.ToInt32(XmlHelper.GetXMLInformation("/Config/cameraParam/WidthMax"));

        /// <summary>
        /// Compared with the raw MeasurePara.Height, in the same way as WidthMax.
        /// </summary>
        public static int HeightMax = Convert.ToInt32(XmlHelper.GetXMLInformation("/Config/cameraParam/HeightMax"));

        /// <summary>
        /// 是否限定长宽高范围
        /// </summary>
        public static bool IsLimitVolume = Convert.ToBoolean(XmlHelper.GetXMLInformation("/Config/cameraParam/IsLimitVolume"));

        /// <summary>
        /// 是否取整
        /// </summary>
        public static bool IsUseRound = Convert.ToBoolean(XmlHelper.GetXMLInformation("/Config/cameraParam/IsUseRound"));

        /// <summary>
        /// 0 stores each measurement for a later barcode signal. Any other value sends each
        /// measurement straight to listeners. Only 1 also opens the TCP barcode link in
        /// ConnectReadCode.
        /// </summary>
        public static int LinkType = Convert.ToInt32(XmlHelper.GetXMLInformation("/Config/cameraParam/LinkTransType"));

        /// <summary>
        /// Counts negative error codes received while connected. It is reset to 0 by a good
        /// measurement in CallBackVolume and after a reboot, and a count above 10 triggers a camera
        /// reboot in GetErrorCode.
        /// </summary>
        private static int VolumeErrorFlag = 0;

        private static ushort NormallyResultCount = 0;

        private static VolumeMeasureData MeasureData_EVENT = new VolumeMeasureData();

        /// <summary>
        /// Created only when LinkType is 1; it stays null otherwise.
        /// </summary>
        private QUALETRAAsyncTCPClient client = null;

        /// <summary>
        /// Built from the working directory once, when the type loads. The age cleanup in the
        /// static constructor and the size check in Time_Elapsed both use this folder.
        /// </summary>
        private static readonly string ProgramStr = Environment.CurrentDirectory + @"\GWVolumeCameraLog";

        /// <summary>
        /// Number of consecutive false camera-state reports. GetCameraState uses it to hold back
        /// the "false" event.
        /// </summary>
        private static int FailedCounts = 0;

        private static List<Task<VOLUME_CAMERA_STATE>> ListTask = new List<Task<VOLUME_CAMERA_STATE>>();

        /// <summary>
        /// Written by Client_UpdateNetStateEvent; nothing in this class reads it to make a
        /// decision.
        /// </summary>
        private bool readCodeState = false;

        /// <summary>
        /// 寄存器层面地址
        /// 激光平面
        /// </summary>
        private const ushort LaserPlaneResID = 0x0002;

        /// <summary>
        /// 标准坐标系
        /// </summary>
        private const ushort StandardResID = 0x0004;

        /// <summary>
        /// 高度标定
        /// </summary>
        private const ushort HeightResID = 0x0008;

        /// <summary>
        /// 新分辨率
        /// </summary>
        private const ushort NewResoResID = 0x0010;

        /// <summary>
        /// 速度标定
        /// </summary>
        private const ushort VelotityResID = 0x0020;

        /// <summary>
        /// 相机参数
        /// </summary>
        private const ushort CamIntrinResID = 0x0001;

        /// <summary>
        /// Set just before every RebootCamera call. ZynqCamera_CallBackCamSate uses it to tell a
        /// requested reboot from any other reconnect.
        /// </summary>
        private static bool IsRebootCamera = false;

        /// <summary>
        /// Set at the end of every calibration-state callback, whatever bits it carried.
        /// JudgeCalibImSt stops waiting as soon as it sees it.
        /// </summary>
        private static bool GetCalibImstAll = false;

        public static VolumeCamera GetInstance()
        {
            // The lock is taken on every call, not just the first. Two threads calling at the same
            // moment therefore cannot both see null and build two instances.
            lock (locker)
            {
                if (cameraInstance == null)
                {
                    cameraInstance = new VolumeCamera();
                }
            }

            return cameraInstance;
        }

        /// <summary>
        /// Runs once per process, on a background task so construction is not held up. Each dated
        /// subfolder of the log directory is passed to DelectDir, which removes it only if it is
        /// more than seven days old.
        /// </summary>
        static VolumeCamera()
        {
            Task.Run(() =>
            {
                if (Directory.Exists(ProgramStr))
                {
                    // Only direct subfolders are checked. Files that sit directly in the log
                    // folder are left alone here.
                    string[] childs = Directory.GetDirectories(ProgramStr);
                    foreach (var child in childs)
                    {
                        if (Directory.Exists(child))
                        {
                            // Each folder gets its own try/catch inside DelectDir, so one folder
                            // that cannot be deleted does not stop the loop for the rest.
                            DelectDir(child, true);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 删除相应文件夹
        /// </summary>
        private static void DelectDir(string srcPath, bool flag = false)
        {
            try
            {
                // 指向文件目录的DirectoryInfo类
                DirectoryInfo dir = new DirectoryInfo(srcPath);
                if (dir != null)
                {
                    int fileDays = 7;
                    // Age is taken from the folder's creation time, not from its newest file. A
                    // folder created 8 days ago gives 8 > 7 and is deleted; one exactly 7 days old
                    // is kept.
                    if (DateTime.Now.Subtract(dir.CreationTime).TotalDays > fileDays)
                    {
                        // Recursive delete, so every file and subfolder inside goes with it.
                        dir.Delete(true);
                        Log3DCamera.LogInfo("Delete Directory:" + dir.Name);
                    }
                }
            }
            catch (Exception ex) // 异常处理
            {
                // Failures are logged through LogUtil, not Log3DCamera, and never reach the
                // caller.
                LogUtil.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// 3d线激光，进行连接初始化
        /// </summary>
        /// <param name="cameraIp"></param>
        /// <returns></returns>
        public VOLUME_CAMERA_STATE InitVolumeCamera(string cameraIp)
        {
            // ConfigFile only writes version and limit lines to the log. DealLog starts the
            // six-hourly size check, so it begins even if no camera is found.
            ConfigFile();
            DealLog();
            try
            {
                Log3DCamera.LogInfo("start init 3d volumeCamera ip:" + cameraIp);

                find = new CameraFinder();
                // FindAllCamera takes the IP by ref. Only the first camera found is used, and an
                // empty result leads to CAMERA_NOFIND.
                zynqCameraInfo = find.FindAllCamera(ref cameraIp).FirstOrDefault();

                if (zynqCameraInfo != null)
                {
                    // Only sets up the TCP barcode link when LinkType is 1; for other values
                    // nothing is connected here.
                    ConnectReadCode();
                    Log3DCamera.LogInfo("find 3d volumeCamera success ");

                    Log3DCamera.LogCamera("zynqCameraInfo softVersion is " + zynqCameraInfo.SoftVersion);

                    InitImgResolution(zynqCameraInfo.SoftVersion);

                    // Handlers are attached in the lines below before Open is called, so callbacks
                    // raised while the camera opens already reach this class.
                    zynqCamera = new IxraNia(zynqCameraInfo);

                    // Every measurement goes through GetDetectResult and then CallBackVolume,
                    // where LinkType decides whether it is stored or sent.
                    zynqCamera.MeasureDataReturnHandler += this.GetDetectResult;

                    // 相机状态回调
                    zynqCamera.UpdateCameraHandler += this.GetCameraState;

                    //获取标定文件导入状态
                    zynqCamera.GetCalibImSt += this.VolumeCamera_GetCaliImSt;

                    // Negative codes count toward the reboot threshold in GetErrorCode.
                    zynqCamera.GetErrorCodeHandler += GetErrorCode;

                    // Reports control-channel connection changes. After a reboot this class
                    // requested, it is what reruns CameraInit.
                    zynqCamera.CallBackCamSate += ZynqCamera_CallBackCamSate;

                    zynqCamera.Open();

                    // Sends the four target settings once. CameraStateJudge then re-sends any
                    // setting the camera does not report back.
                    CameraInit();

                    // The success event and Volumestate are only set after the mode, laser and
                    // grabber are confirmed. A caller never sees "true" for a camera that is not
                    // grabbing.
                    if (CameraStateJudge() == false) return VOLUME_CAMERA_STATE.CAMERA_ERROR;

                    VolumeCameraState?.Invoke(this, true);

                    // Set only after CameraStateJudge passed. IsRefreshState, which CameraInit
                    // turned on, is turned off again in the next line.
                    zynqCamera.IsStateOk = true;

                    zynqCamera.IsRefreshState = false;

                    Log3DCamera.LogInfo("init 3d volumeCamera success");
                    Volumestate = true;
                    return VOLUME_CAMERA_STATE.CAMERA_WORK;
                }

                // FindAllCamera returned nothing. Listeners get "false", and Volumestate keeps
                // whatever value it had.
                Log3DCamera.LogInfo("can not find 3d volumeCamera");
                VolumeCameraState?.Invoke(this, false);
                return VOLUME_CAMERA_STATE.CAMERA_NOFIND;
            }
            catch (Exception ex)
            {
                // An exception anywhere in discovery, open or setup ends here as CAMERA_ERROR with
                // a "false" event, and it does not change Volumestate.
                Log3DCamera.LogError(ex.ToString());

                VolumeCameraState?.Invoke(this, false);
                return VOLUME_CAMERA_STATE.CAMERA_ERROR;
            }
        }

        /// <summary>
        /// The interval is 1000 * 60 * 60 * 6 = 21,600,000 ms, i.e. one size check every six hours.
        /// </summary>
        private void DealLog()
        {
            time.Interval = 1000 * 60 * 60 * 6;
            time.Elapsed += Time_Elapsed;
            // System.Timers.Timer repeats by default, and Time_Elapsed runs on a thread-pool
            // thread, not on the caller's thread.
            time.Start();
            Log3DCamera.LogInfo("开启定时器检测，六个小时检测一次");
        }

        /// <summary>
        /// The check is serialised on objLock so an overlapping tick cannot delete while another
        /// one is measuring.
        /// </summary>
        private void Time_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (objLock)
            {
                var len = GetDirectoryLength(ProgramStr);
                // Integer division truncates. 5.9 GiB gives 5 and triggers deletion, while 4.99
                // GiB gives 4 and does not. The whole log directory, subfolders included, is
                // removed at once.
                var G = len / 1024 / 1024 / 1024;
                if (G >= 5)
                {
                    Directory.Delete(ProgramStr, true);
                    Log3DCamera.LogInfo("删除GWVolumeCameraLog，占用内存超过5GB");
                }
            }
        }

        /// <summary>
        /// Sums file sizes recursively through every subfolder. A path that does not exist counts
        /// as 0 bytes.
        /// </summary>
        private long GetDirectoryLength(string path)
        {
            if (Directory.Exists(path))
            {
                long len = 0;
                DirectoryInfo di = new DirectoryInfo(path);
                FileInfo[] fis = di.GetFiles();
                if (fis != null && fis.Length > 0)
                {
                    foreach (FileInfo fi in fis)
                    {
                        len += fi.Length;
                    }
                }
                // Files were counted above for this level only; subfolders are added through the
                // recursive call, so nested folders count at any depth.
                DirectoryInfo[] dis = di.GetDirectories();
                if (dis != null && dis.Length > 0)
                {
                    for (int i = 0; i < dis.Length; i++)
                    {
                        len += GetDirectoryLength(dis[i].FullName);
                    }
                }
                return len;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 收到相机错误
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="errorCode"></param>
        private void GetErrorCode(object sender, int errorCode)
        {
            // Codes that arrive while the camera counts as disconnected are ignored, so they
            // cannot lead to another reboot.
            if (Volumestate)
            {
                // Non-negative codes leave the counter unchanged. For example, five negative
                // codes, then a zero, then six more negative codes still add up to eleven and
                // trigger a reboot.
                if (errorCode < 0)
                {
                    VolumeErrorFlag++;
                    Log3DCamera.LogInfo($"相机报错:错误代码{errorCode},VolumeErrorFlag is {VolumeErrorFlag}");
                    if (VolumeErrorFlag > 10)
                    {
                        IsRebootCamera = true;
                        zynqCamera?.RebootCamera();
                        Log3DCamera.LogInfo($"检测相机连续有 <0 procflag错误,发送相机重启命令");
                        VolumeErrorFlag = 0;
                        // Marks the camera as down until GetCameraState reports true again. Until
                        // then, barcode frames take the disconnected branch in
                        // Client_GetValueEvent.
                        Volumestate = false;
                    }
                }
            }
        }

        #region 读码信息
        /// <summary>
        /// 连接读码
        /// </summary>
        private void ConnectReadCode()
        {
            if (LinkType == 1)
            {
                client = new QUALETRAAsyncTCPClient();
                client.GetValueEvent += Client_GetValueEvent;
                client.UpdateNetStateEvent += Client_UpdateNetStateEvent;
                // Connects to port 8088 on the local machine. Incoming frames are handled in
                // Client_GetValueEvent.
                client.AsynConnect("127.0.0.1", 8088, false);
                Log3DCamera.LogCamera($"choose TCP Link...");
            }
        }

        /// <summary>
        /// 读码库通信状态
        /// </summary>
        /// <param name="state"></param>
        /// <param name="ip"></param>
        private void Client_UpdateNetStateEvent(bool state, string ip)
        {
            // Only stored and logged; barcode frames are handled the same way whatever this state
            // is.
            readCodeState = state;
            Log3DCamera.LogInfo($"和读码库通信状态:{state}");
        }

        /// <summary>
        /// A barcode signal is exactly 12 bytes: a 4-byte header checked byte by byte, then an
        /// 8-byte double read from offset 4. Frames of any other length or header are ignored.
        /// </summary>
        private void Client_GetValueEvent(byte[] value, string ip, uint dataLength)
        {
            if (dataLength == 12 && value[0] == 0xFF && value[1] == 0xFF && value[2] == 0xD7 && value[3] == 0xD8)
            {
                Log3DCamera.LogInfo($"收到读码信号");

                double temp = BitConverter.ToDouble(value, 4);
                if (Volumestate)
                {
                    // Each barcode read without a following measurement raises this counter, and
                    // GetDetectResult resets it to 0. The eleventh unanswered read in a row
                    // reboots the camera and hands back the last stored MeasureData.
                    ReadCodePackCout++;

                    // A read that gets no reply is not answered at all: listeners get nothing
                    // until the threshold is passed. With LinkType 1, measurements reach listeners
                    // directly from CallBackVolume.
                    if (ReadCodePackCout > 10)
                    {
                        IsRebootCamera = true;
                        zynqCamera?.RebootCamera();

                        ReadCodePackCout = 0;
                        // Once Volumestate is false, later valid frames go to the else branch.
                        // That branch replays MeasureData right away.
                        Volumestate = false;
                        //返回错误
                        GetVolumeMeasureData?.Invoke(this, MeasureData);
                        Log3DCamera.LogInfo($"回调相机体积信息：length:{MeasureData.Length.ToString("0.00")}\t width:{MeasureData.Width.ToString("0.00")}\t height:{MeasureData.Height.ToString("0.00")}\t volume:{MeasureData.Volume}\t volume1:{MeasureData.Volume1}\t packsheltertime:{MeasureData.PackShelterTime} \t {DateTime.Now}");
                        Log3DCamera.LogInfo($"检测到连续十个包裹没有体积数据，重启相机");
                    }
                }
                else
                {
                    // While disconnected, every valid frame replays the last stored measurement,
                    // so listeners may get the same values for several parcels.
                    Log3DCamera.LogInfo($"相机没有连接成功...");
                    // 回调返回相机体积数据
                    GetVolumeMeasureData?.Invoke(this, MeasureData);
                    Log3DCamera.LogInfo($"回调相机体积信息：length:{MeasureData.Length.ToString("0.00")}\t width:{MeasureData.Width.ToString("0.00")}\t height:{MeasureData.Height.ToString("0.00")}\t volume:{MeasureData.Volume}\t volume1:{MeasureData.Volume1}\t packsheltertime:{MeasureData.PackShelterTime} \t {DateTime.Now}");
                }
            }
        }
        #endregion

        /// <summary>
        /// 初始化图像分辨率
        /// </summary>
        /// <param name="softVersion"></param>
        private void InitImgResolution(string softVersion)
        {
            // A version string containing "Z508" selects the 2432 x 2048 sensor size; every other
            // version gets 1920 x 1200. This must run before the IxraNia is built from the same
            // info.
            if (softVersion.Contains("Z508"))
            {
                Global.CameraWidth = 2432;
                Global.CameraHeight = 2048;
            }
            else
            {
                Global.CameraWidth = 1920;
                Global.CameraHeight = 1200;
            }
            Log3DCamera.LogInfo(string.Format("Init Image.Width:{0},Image.Height:{1}", Global.CameraWidth, Global.CameraHeight));
        }

        /// <summary>
        /// 是否需要启动相机采图模式
        /// </summary>
        /// <returns></returns>
        private bool CameraStateJudge()
        {
            Log3DCamera.LogInfo("开始相机状态判定");
            // Each pass re-sends only the settings the camera reports as wrong, waits 50 ms after
            // each send, and then tests all three together.
            bool success = false;
            DateTime StartTime = DateTime.Now;

            while (DateTime.Now.Subtract(StartTime).TotalMilliseconds < WaitMaxTime)
            {
                try
                {
                    if (zynqCamera.CameraParameter.RunningMode != WZ_RUNNING_MODE.RM_eWorkMode)
                    {
                        Log3DCamera.LogInfo("camera workmode status restart");
                        zynqCamera?.TrySetParameter(WZ_CTRLCHAN_CMD.WZ_eSetRunningMode, WZ_RUNNING_MODE.RM_eWorkMode);
                        Thread.Sleep(50);
                    }

                    if (zynqCamera.CameraParameter.LaserState != WZ_LASER_STATE.RM_LASER_OPEN)
                    {
                        Log3DCamera.LogInfo("camera laser status restart");
                        zynqCamera?.TrySetParameter(WZ_CTRLCHAN_CMD.WZ_eSetLaserState, WZ_LASER_STATE.RM_LASER_OPEN);
                        Thread.Sleep(50);
                    }

                    if (zynqCamera.CameraParameter.GrabberStatus != WZ_CAMERA_GRABBER.RM_Start_Grabber)
                    {
                        Log3DCamera.LogInfo("camera grabber status restart");
                        zynqCamera?.TrySetParameter(WZ_CTRLCHAN_CMD.WZ_eCameraGrabber, WZ_CAMERA_GRABBER.RM_Start_Grabber);
                        Thread.Sleep(50);
                    }

                    if (zynqCamera.CameraParameter.RunningMode == WZ_RUNNING_MODE.RM_eWorkMode
                        && zynqCamera.CameraParameter.LaserState == WZ_LASER_STATE.RM_LASER_OPEN
                        && zynqCamera.CameraParameter.GrabberStatus == WZ_CAMERA_GRABBER.RM_Start_Grabber)
                    {
                        Log3DCamera.LogInfo("相机状态正常,停止状态监听");
                        success = true;
                        // The finally block still runs on break, so a success also waits the full
                        // second before the method returns.
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions, for example while zynqCamera is still null, are logged and the
                    // loop tries again until the time window closes.
                    Log3DCamera.LogError(ex.ToString());
                }
                finally
                {
                    Thread.Sleep(1000);
                }
            }

            // False after the window closes without all three settings matching. InitVolumeCamera
            // then returns CAMERA_ERROR.
            return success;
        }

        #region
        /// <summary>
        /// 获取标定状态返回
        /// </summary>
        private void VolumeCamera_GetCaliImSt(object sender, UInt16 state)
        {
            //相机内参
            if ((state & CamIntrinResID) == CamIntrinResID)
            {
                // Each bit is tested on its own. For example, state 0x001D sets flags 01, 03, 04
                // and 05 and logs failures for the laser plane (0x0002) and speed (0x0020).
                Log3DCamera.LogInfo("内参导入成功");
                CaliImst_01 = true;
            }
            else
            {
                Log3DCamera.LogInfo("内参导入失败");
            }

            //激光平面标定
            if ((state & LaserPlaneResID) == LaserPlaneResID)
            {
                Log3DCamera.LogInfo("激光平面导入成功");
                CaliImst_02 = true;
            }
            else
            {
                Log3DCamera.LogInfo("激光平面导入失败");
            }

            //标准坐标系标定参数
            if ((state & StandardResID) == StandardResID)
            {
                Log3DCamera.LogInfo("标准坐标系导入成功");
                CaliImst_03 = true;
            }
            else
            {
                Log3DCamera.LogInfo("标准坐标系导入失败");
            }

            //高度标定参数
            if ((state & HeightResID) == HeightResID)
            {
                Log3DCamera.LogInfo("高度导入成功");
                CaliImst_04 = true;
            }
            else
            {
                Log3DCamera.LogInfo("高度导入失败");
            }

            //新分辨率图像校正标定参数
            if ((state & NewResoResID) == NewResoResID)
            {
                Log3DCamera.LogInfo("新分辨率导入成功");
                CaliImst_05 = true;
            }
            else
            {
                Log3DCamera.LogInfo("新分辨率导入失败");
            }

            //速度标定参数
            if ((state & VelotityResID) == VelotityResID)
            {
                Log3DCamera.LogInfo("速度标定导入成功");
                CaliImst_06 = true;
            }
            else
            {
                Log3DCamera.LogInfo("速度标定导入失败");
            }

            // Set even when bits are missing. It only signals that an answer arrived, not that the
            // import succeeded.
            GetCalibImstAll = true;
        }
        #endregion


        /// <summary>
        /// 相机数据回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="result"></param>
        private void GetDetectResult(object sender, Measure3dResult result)
        {
            // A null result is dropped without touching the barcode counter.
            if (result == null) return;
            // Any measurement, in range or not, counts as an answer to the pending barcode reads.
            ReadCodePackCout = 0;
            // IsLimitVolume was read from the XML when the type loaded, so changes to the file
            // take effect only after a restart.
            CallBackVolume(IsLimitVolume, result);
        }

        /// <summary>
        /// 更改为事件来调用
        /// </summary>
        public void ReceiveBarCodeSignalMethod(int obj)
        {
            try
            {
                // Only the value 12345 raises the counter. Any other value still replays the
                // stored measurement without counting.
                if (obj == 12345)
                    ReadCodePackCout++;

                if (Volumestate)
                {
                    // The eleventh counted signal with no measurement in between reboots the
                    // camera. That signal is not answered, and unlike Client_GetValueEvent,
                    // Volumestate stays true here.
                    if (ReadCodePackCout > 10)
                    {
                        IsRebootCamera = true;
                        zynqCamera?.RebootCamera();

                        ReadCodePackCout = 0;
                        Log3DCamera.LogInfo($"检测到连续十个包裹没有体积数据，重启相机");
                    }
                    else
                    {
                        Log3DCamera.LogInfo($"收到读码的结果的回调信息");
                        // 回调返回相机体积数据
                        GetVolumeMeasureData?.Invoke(this, MeasureData);
                        Log3DCamera.LogInfo($"回调相机体积信息：length:{MeasureData.Length.ToString("0.00")}\t width:{MeasureData.Width.ToString("0.00")}\t height:{MeasureData.Height.ToString("0.00")}\t volume:{MeasureData.Volume}\t volume1:{MeasureData.Volume1}\t packsheltertime:{MeasureData.PackShelterTime} \t {DateTime.Now}");
                    }
                }
                else
                {
                    Log3DCamera.LogInfo($"收到读码的结果的回调信息");
                    Log3DCamera.LogInfo($"3D线激光没有连接成功...");
                    // 回调返回相机体积数据
                    GetVolumeMeasureData?.Invoke(this, MeasureData);
                    Log3DCamera.LogInfo($"回调相机体积信息：length:{MeasureData.Length.ToString("0.00")}\t width:{MeasureData.Width.ToString("0.00")}\t height:{MeasureData.Height.ToString("0.00")}\t volume:{MeasureData.Volume}\t volume1:{MeasureData.Volume1}\t packsheltertime:{MeasureData.PackShelterTime} \t {DateTime.Now}");
                }
            }
            catch (Exception ex)
            {
                Log3DCamera.LogError(ex.ToString());
            }
        }


        /// <summary>
        /// 测量完，回调
        /// </summary>
        /// <param name="IsLimit">是否限定尺寸</param>
        /// <param name="result"></param>
        private void CallBackVolume(bool IsLimit, Measure3dResult result)
        {
            #region 体积回调
            // In this mode nothing is raised here. The data waits in MeasureData for
            // ReceiveBarCodeSignalMethod or a TCP barcode frame.
            if (LinkType == 0)
            {
                if (result != null)
                {
                    #region sendbarcode
                    ReadCodePackCout = 0;
                    // 保存相机体积数据，待读码信号时回调
                    VolumeMeasureData meaData = new VolumeMeasureData()
                    {
                        Length = result.MeasurePara.Length / 10f,
                        Width = result.MeasurePara.Width / 10f,
                        Height = result.MeasurePara.Height / 10f,
                        Volume = result.MeasurePara.Volume / 1000f,
                        Volume1 = result.MeasurePara.Volume1 / 1000f,
                        PackShelterTime = GetShelterTime(result.MeasurePara.boxTouchTime_sec, result.MeasurePara.boxTouchTime_nsec, 0),
                        PackShelterTime1 = GetShelterTime(result.MeasurePara.boxLeaveTime_sec, result.MeasurePara.boxLeaveTime_nsec, 1),
                        DisToLeftEdge = result.MeasurePara.d_toLedge,
                        DisToRightEdge = result.MeasurePara.d_toRedge
                    };
                    Log3DCamera.LogInfo($"invoke volumeData to Lps time: {DateTime.Now.ToString("yyyy - MM - dd HH: mm:ss.fff")},shelterTime:{meaData.PackShelterTime},leaveTime:{meaData.PackShelterTime1}");
                    // The size limits are not applied in this mode, and PackEnterTime and
                    // PackLeaveTime are left unset. Lengths are raw values divided by 10 and
                    // volumes raw divided by 1000; for example, raw Length 3456 is stored as
                    // 345.6.
                    MeasureData = meaData;
                    Log3DCamera.LogInfo($"length:{meaData.Length.ToString("0.00")}\t width:{meaData.Width.ToString("0.00")}\t height:{meaData.Height.ToString("0.00")}\t volume:{meaData.Volume}\t volume1:{meaData.Volume1}\t packsheltertime:{meaData.PackShelterTime}\t cloudnum:{result.MeasurePara.cloudNum}\t boxpicnum:{result.MeasurePara.boxpicNum}\t boxlosefram:{result.MeasurePara.boxLoseframe}\t boxangle:{result.MeasurePara.boxAngle}\t boxextend:{result.MeasurePara.boxExtend}\t boxvolumethod:{result.MeasurePara.boxVoluMethod}\t resflag:{result.MeasurePara.ResFlag}\t flag_boxre:{result.MeasurePara.flag_boxre}  \t {DateTime.Now}");
                    //如果相机时间系统和本地时间相差50毫秒，则同步时间
                    if (Math.Abs(result.CameraTime.Subtract(DateTime.Now).Milliseconds) > 50)
                    {
                        zynqCamera.LockCameraTime();
                    }
                    #endregion
                }
            }
            else
            {
                #region sendtolps
                if (IsLimit)
                {
                    // The limits are compared with the raw values, before the division by 10. So
                    // LengthMax is in the same units as MeasurePara.Length, not in the units that
                    // are reported.
                    if (result.MeasurePara.Length <= LengthMax && result.MeasurePara.Width <= WidthMax && result.MeasurePara.Height <= HeightMax)
                    {
                        // Only a measurement inside the limits clears the error counter that
                        // GetErrorCode builds up.
                        VolumeErrorFlag = 0;

                        Log3DCamera.LogInfo($"VolumeErrorFlag is {VolumeErrorFlag}");

                        // Both Volume and Volume1 are set to the smaller of the two raw volumes.
                        // For example, raw 6,300,000 and 6,100,000 both become 6100.
                        VolumeMeasureData meaData = new VolumeMeasureData()
                        {
                            Length = result.MeasurePara.Length / 10f,
                            Width = result.MeasurePara.Width / 10f,
                            Height = result.MeasurePara.Height / 10f,
                            Volume = (result.MeasurePara.Volume > result.MeasurePara.Volume1 ? result.MeasurePara.Volume1 : result.MeasurePara.Volume) / 1000f,
                            Volume1 = (result.MeasurePara.Volume > result.MeasurePara.Volume1 ? result.MeasurePara.Volume1 : result.MeasurePara.Volume) / 1000f,
                            PackShelterTime = GetShelterTime(result.MeasurePara.boxTouchTime_sec, result.MeasurePara.boxTouchTime_nsec, 0),
                            PackShelterTime1 = GetShelterTime(result.MeasurePara.boxLeaveTime_sec, result.MeasurePara.boxLeaveTime_nsec, 1),
                            PackEnterTime = GetDateTime(result.MeasurePara.boxTouchTime_sec, result.MeasurePara.boxTouchTime_nsec, 0),
                            PackLeaveTime = GetDateTime(result.MeasurePara.boxLeaveTime_sec, result.MeasurePara.boxLeaveTime_nsec, 1),
                            DisToLeftEdge = result.MeasurePara.d_toLedge,
                            DisToRightEdge = result.MeasurePara.d_toRedge,
                        };
                        // invoke voluemData to lps
                        Log3DCamera.LogInfo($"invoke volumeData to Lps time: {DateTime.Now.ToString("yyyy - MM - dd HH: mm:ss.fff")},shelterTime:{meaData.PackShelterTime},leaveTime:{meaData.PackShelterTime1}");
                        // Listeners are called before MeasureData is replaced. If a handler
                        // throws, the stored measurement stays the previous one and the exception
                        // leaves this method.
                        GetVolumeMeasureData?.Invoke(this, meaData);
                        // Stored so that a later barcode replay returns this parcel.
                        MeasureData = meaData;
                        Log3DCamera.LogInfo($"length:{meaData.Length.ToString("0.00")}\t width:{meaData.Width.ToString("0.00")}\t height:{meaData.Height.ToString("0.00")}\t volume:{meaData.Volume}\t volume1:{meaData.Volume1}\t packsheltertime:{meaData.PackShelterTime}\t cloudnum:{result.MeasurePara.cloudNum}\t boxpicnum:{result.MeasurePara.boxpicNum}\t boxlosefram:{result.MeasurePara.boxLoseframe}\t boxangle:{result.MeasurePara.boxAngle}\t boxextend:{result.MeasurePara.boxExtend}\t boxvolumethod:{result.MeasurePara.boxVoluMethod}\t resflag:{result.MeasurePara.ResFlag}\t flag_boxre:{result.MeasurePara.flag_boxre}  \t {DateTime.Now}");
                        ////如果相机时间系统和本地时间相差50毫秒，则同步时间
                        if (Math.Abs(result.CameraTime.Subtract(DateTime.Now).Milliseconds) > 50)
                        {
                            zynqCamera.LockCameraTime();
                        }

                    }
                    else
                    {
                        // An over-range parcel is not dropped. It is reported as a fixed 30 x 20 x
                        // 10 box with volume 6000 (30 * 20 * 10) but keeps its real times and edge
                        // distances. VolumeErrorFlag is not reset on this path, and MeasureData is
                        // not updated.
                        VolumeMeasureData meaData = new VolumeMeasureData()
                        {
                            Length = 30f,
                            Width = 20f,
                            Height = 10f,
                            Volume = 6000,
                            Volume1 = 6000,
                            PackShelterTime = GetShelterTime(result.MeasurePara.boxTouchTime_sec, result.MeasurePara.boxTouchTime_nsec, 0),
                            PackShelterTime1 = GetShelterTime(result.MeasurePara.boxLeaveTime_sec, result.MeasurePara.boxLeaveTime_nsec, 1),
                            PackEnterTime = GetDateTime(result.MeasurePara.boxTouchTime_sec, result.MeasurePara.boxTouchTime_nsec, 0),
                            PackLeaveTime = GetDateTime(result.MeasurePara.boxLeaveTime_sec, result.MeasurePara.boxLeaveTime_nsec, 1),
                            DisToLeftEdge = result.MeasurePara.d_toLedge,
                            DisToRightEdge = result.MeasurePara.d_toRedge
                        };
                        // invoke voluemData to lps
                        Log3DCamera.LogInfo($"invoke volumeData to Lps time: {DateTime.Now.ToString("yyyy - MM - dd HH: mm:ss.fff")},shelterTime:{meaData.PackShelterTime},leaveTime:{meaData.PackShelterTime1}");
                        // Only the substitute box goes to listeners; the log line after it keeps
                        // the real raw sizes.
                        GetVolumeMeasureData?.Invoke(this, meaData);
                        Log3DCamera.LogInfo($"over range data length:{result.MeasurePara.Length.ToString("0.00")}\t width:{result.MeasurePara.Width.ToString("0.00")}\t height:{result.MeasurePara.Height.ToString("0.00")}\t volume:{result.MeasurePara.Volume}\t volume1:{result.MeasurePara.Volume1}\t packsheltertime:{meaData.PackShelterTime}\t cloudnum:{result.MeasurePara.cloudNum}\t boxpicnum:{result.MeasurePara.boxpicNum}\t boxlosefram:{result.MeasurePara.boxLoseframe}\t boxangle:{result.MeasurePara.boxAngle}\t boxextend:{result.MeasurePara.boxExtend}\t boxvolumethod:{result.MeasurePara.boxVoluMethod}\t resflag:{result.MeasurePara.ResFlag}\t flag_boxre:{result.MeasurePara.flag_boxre}  \t {DateTime.Now}");
                        //如果相机时间系统和本地时间相差50毫秒，则同步时间
                        if (Math.Abs(result.CameraTime.Subtract(DateTime.Now).Milliseconds) > 50)
                        {
                            zynqCamera.LockCameraTime();
                        }
                    }
                }
                else
                {
                    // Null results were already filtered out in GetDetectResult, so this test
                    // always passes when called from there.
                    if (result != null)
                    {
                        VolumeErrorFlag = 0;
                        Log3DCamera.LogInfo($"VolumeErrorFlag is {VolumeErrorFlag}");
                        Log3DCamera.LogInfo($"raw data：length:{result.MeasurePara.Length}\t width:{result.MeasurePara.Width}\t height:{result.MeasurePara.Height}\t volume:{result.MeasurePara.Volume}\t volume1:{result.MeasurePara.Volume1}");

                        // IsUseRound, read from the XML when the type loaded, picks between
                        // rounded sizes with a computed volume and plain scaled values.
                        var dealtData = DealData(result, IsUseRound);

                        Log3DCamera.LogInfo($"invoke volumeData to Lps time: {DateTime.Now.ToString("yyyy - MM - dd HH: mm:ss.fff")},shelterTime:{dealtData.PackShelterTime},leaveTime:{dealtData.PackShelterTime1}");
                        // MeasureData is not updated on this path, so barcode replays return
                        // whatever was stored before.
                        GetVolumeMeasureData?.Invoke(this, dealtData);
                        Log3DCamera.LogInfo($"dealt data: length:{dealtData.Length}\t width:{dealtData.Width}\t height:{dealtData.Height}\t volume:{dealtData.Volume}\t volume1:{dealtData.Volume1}\t packsheltertime:{dealtData.PackShelterTime}\t cloudnum:{result.MeasurePara.cloudNum}\t boxpicnum:{result.MeasurePara.boxpicNum}\t boxlosefram:{result.MeasurePara.boxLoseframe}\t boxangle:{result.MeasurePara.boxAngle}\t boxextend:{result.MeasurePara.boxExtend}\t boxvolumethod:{result.MeasurePara.boxVoluMethod}\t resflag:{result.MeasurePara.ResFlag}\t flag_boxre:{result.MeasurePara.flag_boxre}  \t {DateTime.Now}");
                        //如果相机时间和系统时间不一致则重新同步相机时间
                        if (Math.Abs(result.CameraTime.Subtract(DateTime.Now).Milliseconds) > 50)
                        {
                            zynqCamera.LockCameraTime();
                        }
                    }
                }
                #endregion
            }

            #endregion


        }

        /// <summary>
        /// 获取NET到体积的数据转换
        /// </summary>
        /// <returns></returns>
        public VolumeMeasureData DealData(Measure3dResult result, bool IsRound)
        {
            VolumeMeasureData dealData = new VolumeMeasureData();

            // Each size is divided by 10 and rounded to one decimal, with halves going away from
            // zero. The volume is then the product of the rounded sizes, worked out in decimal,
            // and it does not use MeasurePara.Volume. For example, raw 305, 204 and 101 give 30.5,
            // 20.4 and 10.1, and a volume of 6284.22.
            if (IsRound)
            {
                dealData = new VolumeMeasureData()
                {
                    Length = (float)Math.Round(result.MeasurePara.Length / 10.0f, 1, MidpointRounding.AwayFromZero),
                    Width = (float)Math.Round(result.MeasurePara.Width / 10.0f, 1, MidpointRounding.AwayFromZero),
                    Height = (float)Math.Round(result.MeasurePara.Height / 10.0f, 1, MidpointRounding.AwayFromZero)
                };
                dealData.Volume = (float)((decimal)dealData.Length * (decimal)dealData.Width * (decimal)dealData.Height);
            }
            else
            {
                // Without rounding, the sizes are raw values divided by 10 and the volume is the
                // raw volume divided by 1000, as in CallBackVolume.
                dealData = new VolumeMeasureData()
                {
                    Length = result.MeasurePara.Length / 10f,
                    Width = result.MeasurePara.Width / 10f,
                    Height = result.MeasurePara.Height / 10f,
                    Volume = result.MeasurePara.Volume / 1000f,
                };
            }

            // Volume1 always comes from the raw second volume divided by 1000, whichever branch
            // ran above.
            dealData.Volume1 = result.MeasurePara.Volume1 / 1000f;
            dealData.PackShelterTime = GetShelterTime(result.MeasurePara.boxTouchTime_sec, result.MeasurePara.boxTouchTime_nsec, 0);
            dealData.PackShelterTime1 = GetShelterTime(result.MeasurePara.boxLeaveTime_sec, result.MeasurePara.boxLeaveTime_nsec, 1);
            dealData.DisToLeftEdge = result.MeasurePara.d_toLedge;
            dealData.DisToRightEdge = result.MeasurePara.d_toRedge;
            dealData.PackEnterTime = GetDateTime(result.MeasurePara.boxTouchTime_sec, result.MeasurePara.boxTouchTime_nsec, 0);
            dealData.PackLeaveTime = GetDateTime(result.MeasurePara.boxLeaveTime_sec, result.MeasurePara.boxLeaveTime_nsec, 1);

            return dealData;
        }

        /// <summary>
        /// 设置3D相机的速度
        /// </summary>
        public bool? SendMulitiVelocityVal(uint val)
        {
            // Null when no camera object exists, for example before InitVolumeCamera or after
            // CloseVolumeCamera.
            return zynqCamera?.SetMulitiVelocity(val);
        }

        /// <summary>
        /// 关闭3d线激光相机
        /// </summary>
        /// <returns></returns>
        public bool CloseVolumeCamera()
        {
            Log3DCamera.LogInfo("start close 3d volumeCamera");
            // Laser and grabber are switched off while the link is still open; after Close, those
            // commands could not be sent.
            CameraClose();
            zynqCamera?.Close(false);
            // With the reference cleared, null-conditional calls such as SendMulitiVelocityVal do
            // nothing until InitVolumeCamera builds a new camera object.
            zynqCamera = null;
            find = null;
            Log3DCamera.LogInfo("close 3d volumeCamera success");
            return true;
        }

        /// <summary>
        /// The camera time is read as seconds since 1970 UTC plus nanoseconds, and only whole
        /// milliseconds are kept. For example, ns 250,999,999 adds 250 ms. The result is converted
        /// to local time.
        /// </summary>
        private DateTime GetDateTime(long s, long ns, int type)
        {
            DateTime startTraceTime_UTCReferTimestamp;
            DateTime startTraceTime_UTCReferTimestampLocal;

            DateTime dtStart = new DateTime(1970, 1, 1);
            dtStart = dtStart.AddSeconds(s);

            startTraceTime_UTCReferTimestamp = dtStart.AddMilliseconds(ns / 1000 / 1000);

            startTraceTime_UTCReferTimestampLocal = TimeZone.CurrentTimeZone.ToLocalTime(startTraceTime_UTCReferTimestamp);

            // type only labels the log line; callers pass 0 for the touch time and 1 for the leave
            // time.
            Log3DCamera.LogInfo($"time:{type},dateTime:{startTraceTime_UTCReferTimestampLocal.ToString("yyyy - MM - dd HH: mm:ss.fff")}");

            return startTraceTime_UTCReferTimestampLocal;
        }


        /// <summary>
        /// 相机使用config配置文件
        /// </summary>
        public void ConfigFile()
        {
            try
            {
                #region 3d线激光相机初始化信息记录
                // The file is looked up in the working directory. If it is missing or anything
                // else fails, the empty catch below swallows the error and initialisation goes on.
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Environment.CurrentDirectory + "\\PritaRel.dll");
                Log3DCamera.LogInfo("Init 3DCamera Volume,SystemVersion:" + versionInfo.FileVersion + "  SystemDescription:" + versionInfo.ProductName);

                // Limits are logged as parsed when the type loaded; this method does not read the
                // XML again.
                Log3DCamera.LogInfo($"VolumeConfig配置文件中:长:{LengthMax};宽:{WidthMax};高:{HeightMax}");
                #endregion
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A non-zero flag_boxre always marks the parcel as irregular. Otherwise it is irregular
        /// only if its length exceeds the configured threshold. IsStrangeObj is null when the
        /// threshold cannot be parsed.
        /// </summary>
        private void CaluStrangeObj(VolumeMeasureData meaData, Measure3dResult result)
        {
            double LengthShowji = 0;

            if (result.MeasurePara.flag_boxre == 0)
            {
                // The threshold is compared with the reported Length, which has already been
                // divided by 10. LengthMax, by contrast, is checked against raw values.
                if (Double.TryParse(VolumeConfig.LengthThreshold, out LengthShowji))
                {
                    if (meaData.Length > LengthShowji)
                    {
                        meaData.IsStrangeObj = true;
                    }
                    else
                    {
                        meaData.IsStrangeObj = false;
                    }
                }
                else
                {
                    Log3DCamera.LogError("无法转换配置文件中的长度阈值");
                    meaData.IsStrangeObj = null;
                }
            }
            else
            {
                meaData.IsStrangeObj = true;
            }

            // LengthShowji is logged as 0 when flag_boxre is non-zero or the threshold cannot be
            // parsed.
            Log3DCamera.LogInfo($"规则长方体{result.MeasurePara.flag_boxre}，测量结果的长{meaData.Length}，异形件判断结果为{meaData.IsStrangeObj}，阈值限定为{LengthShowji}");
        }

        /// <summary>
        /// Returns how many milliseconds ago the camera timestamp was, measured against UtcNow in
        /// UTC. For example, a touch time 120 ms before now returns about 120. The local-time
        /// conversion is only used for the log.
        /// </summary>
        private double GetShelterTime(long s, long ns, int type)
        {
            Log3DCamera.LogInfo($"s:{s},ns:{ns}");
            DateTime startTraceTime_UTCReferTimestamp;
            DateTime startTraceTime_UTCReferTimestampLocal;

            DateTime dtStart = new DateTime(1970, 1, 1);
            dtStart = dtStart.AddSeconds(s);

            startTraceTime_UTCReferTimestamp = dtStart.AddMilliseconds(ns / 1000 / 1000);

            startTraceTime_UTCReferTimestampLocal = TimeZone.CurrentTimeZone.ToLocalTime(startTraceTime_UTCReferTimestamp);

            Log3DCamera.LogInfo($"time{type}:{startTraceTime_UTCReferTimestampLocal.ToString("yyyy - MM - dd HH: mm:ss.fff")}");

            DateTime d2 = DateTime.UtcNow;

            // Both sides are in UTC, so the local time zone has no effect on the result. A camera
            // clock ahead of the PC gives a negative value.
            return d2.Subtract(startTraceTime_UTCReferTimestamp).TotalMilliseconds;
        }

        /// <summary>
        /// A single false does not reach listeners. "false" is raised only after more than 20 false
        /// reports in a row, while Volumestate drops at once. Any true resets the count and is
        /// raised immediately. A null state is ignored.
        /// </summary>
        private void GetCameraState(object sender, bool? state1)
        {
            if (state1.HasValue)
            {
                if (state1 == false)
                {
                    FailedCounts++;
                    Volumestate = false;
                    // Example: the first twenty false reports stay silent, the 21st raises
                    // "false", and every further false report raises it again.
                    if (FailedCounts > 20)
                    {
                        VolumeCameraState?.Invoke(this, Volumestate);
                    }
                }
                else
                {
                    FailedCounts = 0;
                    Volumestate = true;
                    VolumeCameraState?.Invoke(this, Volumestate);
                }
                Log3DCamera.LogInfo($"volumeCamera state :{Volumestate}");
            }
        }

        /// <summary>
        /// 回调信息，判断是否发送相机初始化命令
        /// </summary>
        /// <param name="controlConnected"></param>
        private void ZynqCamera_CallBackCamSate(bool controlConnected)
        {
            // A reconnect that this class did not request, because no reboot is pending, does not
            // rerun the settings.
            if (IsRebootCamera && controlConnected)
            {
                // The flag is cleared before CameraInit, so each requested reboot leads to exactly
                // one re-initialisation.
                IsRebootCamera = false;
                CameraInit();
                Log3DCamera.LogInfo("相机控制通道重连成功，相机工作模式初始化");
            }
        }

        /// <summary>
        /// 相机初始化
        /// </summary>
        private void CameraInit()
        {
            //开启相机状态监测
            zynqCamera.IsRefreshState = true;

            //相机运行模式
            zynqCamera?.TrySetParameter(WZ_CTRLCHAN_CMD.WZ_eSetRunningMode, WZ_RUNNING_MODE.RM_eWorkMode);
            Log3DCamera.LogInfo("设置为测量模式");
            // A 50 ms pause follows each of the four commands, so the sequence blocks the calling
            // thread for at least 200 ms.
            Thread.Sleep(50);

            //相机触发模式
            zynqCamera?.TrySetParameter(WZ_CTRLCHAN_CMD.WZ_eSetTriggerMode, WZ_CAMERA_TRIGERMODE.UNIFORMLY);
            // The trigger mode is sent only here; CameraStateJudge does not check it again.
            Log3DCamera.LogInfo("设置为等间隔拍照");
            Thread.Sleep(50);

            //相机激光状态
            zynqCamera?.TrySetParameter(WZ_CTRLCHAN_CMD.WZ_eSetLaserState, WZ_LASER_STATE.RM_LASER_OPEN);
            Log3DCamera.LogInfo("设置为激光打开模式");
            Thread.Sleep(50);

            //相机采图状态  默认抓取
            zynqCamera?.TrySetParameter(WZ_CTRLCHAN_CMD.WZ_eCameraGrabber, WZ_CAMERA_GRABBER.RM_Start_Grabber);
            Log3DCamera.LogInfo("设置为采图模式");
            Thread.Sleep(50);
        }

        /// <summary>
        /// Waits for the calibration callback for at most WaitMaxTime, checking every 500 ms. It
        /// returns true only if all six files have reported success at some point.
        /// </summary>
        private bool JudgeCalibImSt()
        {
            // The request only asks the camera for the state. The answer comes back through the
            // GetCalibImSt event handled in VolumeCamera_GetCaliImSt.
            zynqCamera.GetCalibFileImportState();
            DateTime StartTime = DateTime.Now;
            //还没有启动过程序的情况下和已经启动过程序的情况下等待的时间
            while (!GetCalibImstAll && DateTime.Now.Subtract(StartTime).TotalMilliseconds < WaitMaxTime)
            {
                Thread.Sleep(500);
            }

            // Flags are read as they stand once the wait ends. If no callback arrived within
            // WaitMaxTime, any flag not set by an earlier callback is still false.
            return CaliImst_01 && CaliImst_02 && CaliImst_03 && CaliImst_04 && CaliImst_05 && CaliImst_06;
        }

        /// <summary>
        /// 相机关闭
        /// </summary>
        private void CameraClose()
        {
            //关闭相机激光状态
            zynqCamera?.TrySetParameter(WZ_CTRLCHAN_CMD.WZ_eSetLaserState, WZ_LASER_STATE.RM_LASER_CLOSE);
            // Laser first, then grabber, with 50 ms between them. Running mode and trigger mode
            // keep the values CameraInit set.
            Thread.Sleep(50);

            //关闭相机采图状态
            zynqCamera?.TrySetParameter(WZ_CTRLCHAN_CMD.WZ_eCameraGrabber, WZ_CAMERA_GRABBER.RM_Stop_Grabber);
            Thread.Sleep(50);
        }

        //每6个小时检测一次日志目录大小
        private readonly object objLock = new object();
        /// <summary>
        /// Created with the instance but not started until DealLog sets its interval and handler.
        /// </summary>
        private System.Timers.Timer time = new System.Timers.Timer();
    }
}
