using common;
using LogisticsBaseCSharp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Camera
{
    /// <summary>
    /// 读码相机：一个进程一个，启动读码系统（LogisticsBaseCSharp），把读到的条码交给 ReceiveDataEvent，
    /// 相机上下线交给 CameraStateChangedEvent，实时图像交给 CameraDisplay。
    /// </summary>
    public class CodeReader
    {
        public delegate void ReceiveDataDelegate(Data data);
        public delegate void CameraStateChangedHandler(List<CameraState> states);

        /// <summary>
        /// 读到条码
        /// </summary>
        public event ReceiveDataDelegate ReceiveDataEvent;

        /// <summary>
        /// 相机状态变化
        /// </summary>
        public event CameraStateChangedHandler CameraStateChangedEvent;

        /// <summary>
        /// 显示相机图像的界面
        /// </summary>
        public static ICameraDisplay CameraDisplay { get; set; }

        /// <summary>
        /// 读码系统配置文件
        /// </summary>
        public static string ConfigPath = "./Cfg/LogisticsBase.cfg";

        private static readonly object locker = new object();
        private static CodeReader instance;

        private readonly LogisticsWrapper wrapper = LogisticsWrapper.Instance;
        private readonly Dictionary<string, IntPtr> devicePtrs = new Dictionary<string, IntPtr>();
        private Timer stateTimer;

        /// <summary>
        /// 当前作业（揽收、上车、下车…）
        /// </summary>
        public string OperationType { get; private set; }

        /// <summary>
        /// 当前网点
        /// </summary>
        public string Org { get; private set; }

        /// <summary>
        /// 工作相机及其状态
        /// </summary>
        public List<CameraState> WorkingCameras { get; private set; } = new List<CameraState>();

        private CodeReader()
        {
        }

        public static CodeReader GetInstance()
        {
            lock (locker)
            {
                if (instance == null)
                {
                    instance = new CodeReader();
                    instance.Start();
                }
                return instance;
            }
        }

        public CodeReader SetOperationType(string operationType)
        {
            OperationType = operationType;
            return this;
        }

        public CodeReader SetOrg(string org)
        {
            Org = org;
            return this;
        }

        private void Start()
        {
            int ret = wrapper.Initialization(ConfigPath);
            if (ret != 0)
            {
                LogHelper.CameraWriteLog("读码系统初始化失败：" + ret);
                return;
            }
            wrapper.CodeHandle += Wrapper_CodeHandle;
            wrapper.CameraDisconnectEventHandler += (s, e) => RefreshCameras();
            wrapper.RealImageEventHandler += Wrapper_RealImageEventHandler;
            wrapper.AttachCameraDisconnectCB();
            wrapper.AttachRealImageCB();
            ret = wrapper.Start();
            LogHelper.CameraWriteLog("读码系统启动：" + ret);
            WorkingCameras = GetCameraStatus().ToList();
            // 断线有回调，重新上线没有：每秒比对一次相机状态
            stateTimer = new Timer(_ => RefreshCameras(), null, 1000, 1000);
        }

        private void RefreshCameras()
        {
            lock (devicePtrs)
            {
                var states = GetCameraStatus().ToList();
                var old = WorkingCameras;
                if (states.Count == old.Count && states.Select((s, i) => s.CameraKey == old[i].CameraKey && s.OK == old[i].OK).All(same => same))
                {
                    return;
                }
                WorkingCameras = states;
                LogHelper.CameraWriteLog("相机状态：" + string.Join(",", states.Select(s => s.CameraKey + (s.OK ? ":1" : ":0"))));
                OnCameraStateChangedEvent(states);
            }
        }

        public void OnCameraStateChangedEvent(List<CameraState> states)
        {
            CameraStateChangedEvent?.Invoke(states);
        }

        /// <summary>
        /// 读码系统当前的工作相机及状态
        /// </summary>
        public IEnumerable<CameraState> GetCameraStatus()
        {
            var infos = wrapper.GetWorkCameraInfo().ToList();
            int i = 0;
            foreach (var tags in wrapper.GetCamerasStatus())
            {
                var info = i < infos.Count ? infos[i] : null;
                i++;
                yield return new CameraState
                {
                    CameraKey = tags.key,
                    OK = tags.isOnline,
                    CameraPtr = DevicePtr(tags.key, new CameraDeviceInfo
                    {
                        chUserDefinedName = tags.deviceUserID,
                        chSerialNumber = info?.camDevSerialNumber ?? tags.key,
                        chModelName = info?.camDevModelName ?? "",
                        nReserved = new uint[4],
                    }),
                };
            }
        }

        public CameraList GetCameraList()
        {
            var states = GetCameraStatus().ToList();
            return new CameraList { nDeviceNum = (uint)states.Count, pstCamInfo = states.Select(s => s.CameraPtr).ToArray() };
        }

        public static CameraDeviceInfo GetTheCamera(IntPtr cameraPtr)
        {
            return (CameraDeviceInfo)Marshal.PtrToStructure(cameraPtr, typeof(CameraDeviceInfo));
        }

        // One block per camera for the life of the process, so a CameraPtr handed out stays readable.
        private IntPtr DevicePtr(string key, CameraDeviceInfo info)
        {
            lock (devicePtrs)
            {
                if (!devicePtrs.TryGetValue(key, out IntPtr ptr))
                {
                    ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CameraDeviceInfo)));
                    devicePtrs[key] = ptr;
                }
                Marshal.StructureToPtr(info, ptr, false);
                return ptr;
            }
        }

        private void Wrapper_CodeHandle(object sender, LogisticsCodeEventArgs e)
        {
            foreach (string code in e.CodeList ?? new List<string>())
            {
                LogHelper.CameraWriteLog("相机" + e.CameraID + "读到条码：" + code);
                ReceiveDataEvent?.Invoke(new Data
                {
                    CodeInfo = code,
                    CodeId = Guid.NewGuid().ToString("N"),
                    CameraKey = e.CameraID,
                    getTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff"),
                });
            }
        }

        private void Wrapper_RealImageEventHandler(object sender, RealImageArgs e)
        {
            var display = CameraDisplay;
            if (display == null)
            {
                return;
            }
            try
            {
                display.Display(ToImage(e.realImage));
            }
            catch (Exception ex)
            {
                LogHelper.CameraWriteLog("相机图像显示异常：" + ex);
            }
        }

        // The image buffer belongs to the library for the callback only: its bytes are copied out here.
        private static Image ToImage(LogisticsAPIStruct.VslbImage image)
        {
            byte[] bytes = new byte[image.dataSize];
            Marshal.Copy(image.ImageData, bytes, 0, bytes.Length);
            if (image.type == (int)LogisticsAPIStruct.EImageType.eImageTypeJpeg)
            {
                return Image.FromStream(new MemoryStream(bytes));
            }
            int channels = image.type == (int)LogisticsAPIStruct.EImageType.eImageTypeBGR ? 3 : 1;
            var bmp = new Bitmap(image.width, image.height, PixelFormat.Format24bppRgb);
            var bits = bmp.LockBits(new Rectangle(0, 0, image.width, image.height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            byte[] row = new byte[bits.Stride];
            for (int y = 0; y < image.height; y++)
            {
                for (int x = 0; x < image.width; x++)
                {
                    int src = (y * image.width + x) * channels;
                    row[x * 3] = bytes[src];
                    row[x * 3 + 1] = bytes[src + channels / 2];
                    row[x * 3 + 2] = bytes[src + channels - 1];
                }
                Marshal.Copy(row, 0, bits.Scan0 + y * bits.Stride, bits.Stride);
            }
            bmp.UnlockBits(bits);
            return bmp;
        }
    }
}
