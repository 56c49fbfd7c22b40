using System;
using System.Collections.Generic;

namespace BizEntity
{
    /// <summary>
    /// 配置信息
    /// </summary>
    [Serializable]
    public class SystemConfig
    {
        /// <summary>
        /// 是否在线
        /// </summary>
        public bool IsOnline { get; set; }
        /// <summary>
        /// 服务端配置
        /// </summary>
        public ServerConfig ServerConfig { get; set; }
        /// <summary>
        /// WebScoket配置
        /// </summary>
        public WcsConfig WscConfig { get; set; }
        /// <summary>
        /// 设备监控配置
        /// </summary>
        public MonitorConfig MonitorConfig { get; set; }
        /// <summary>
        /// 提示音配置
        /// </summary>
        public NoticeVoiceConifg NoticeVoiceConifg { get; set; }
        /// <summary>
        /// 层区口提示音
        /// </summary>
        public TipVoiceLayerConfig TipVoiceLayerConfig { get; set; }
        /// <summary>
        /// 操作员许可证
        /// </summary>
        public string OperationName { get; set; }
        /// <summary>
        /// 模式配置信息
        /// </summary>
        public ModeInfo ModeInfo { get; set; }
        /// <summary>
        /// 动态称
        /// </summary>
        public DwsTcpConfig DwsTcpConfig { get; set; }
        /// <summary>
        /// 条码枪
        /// </summary>
        public BarcodeTcpConfig BarcodeTcpConfig { get; set; }
        /// <summary>
        /// 体积枪摄像机MAC地址
        /// </summary>
        public MacAddress MacAddress { get; set; }
        /// <summary>
        /// 图片处理参数
        /// </summary>
        public ImageParam ImageParam { get; set; }

        /// <summary>
        /// 本地IP
        /// </summary>
        public LocalIP LocalIP { get; set; }
        /// <summary>
        /// OSD配置
        /// </summary>
        public OSDConfig OSDConfig { get; set; }

        /// <summary>
        /// 六面扫自动扫描模式的向上倾斜角度
        /// </summary>
        public string LiuMianAutoMode { get; set; }
    }
    /// <summary>
    /// OSD配置
    /// </summary>
    [Serializable]
    public class OSDConfig
    {
        /// <summary>
        /// Ip
        /// </summary>
        public string IpAddress { get; set; }
        /// <summary>
        /// 端口
        /// </summary>
        public string Port { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string User { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string Pwd { get; set; }
        /// <summary>
        /// X坐标
        /// </summary>
        public string xPos { get; set; }
        /// <summary>
        /// Y坐标
        /// </summary>
        public string yPos { get; set; }
        /// <summary>
        /// 通道号
        /// </summary>
        public string TunnelOrder { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool Startup { get; set; }
    }

    /// <summary>
    /// Serializable like the rest of the config, so the whole SystemConfig can be saved and
    /// restored as one object.
    /// </summary>
    [Serializable]
    public class LocalIP
    {
        /// <summary>
        /// 本地IP地址
        /// </summary>
        public string Address { get; set; }
    }

    /// <summary>
    /// Save folders are derived, not stored: a base "D:\img" yields "D:\img\SaveImage" and
    /// "D:\img\FullViewImage".
    /// </summary>
    [Serializable]
    public class ImageParam {
        public string BaseImageSavePath { get; set; }

        public string ImageSavePath
        {
            get
            {
                // Joined with a backslash, so a base that ends in "\" produces a doubled
                // separator, and a null base produces a path rooted at "\SaveImage".
                return BaseImageSavePath + "\\SaveImage";
            }
        }
        public string FullViewCamSavImgPath
        {
            get
            {
                return BaseImageSavePath + "\\FullViewImage";
            }
        }

        /// <summary>
        /// Unlike the image folders, the service paths are stored as they are set and are not
        /// derived from the base path.
        /// </summary>
        public string DWSServicePath
        {
            get;
            set;
        }
        public string OtherServicePath
        {
            get;
            set;
        }

        public string FullViewServicePath
        {
            get;
            set;
        }
    }

    /// <summary>
    /// IP and port are kept as strings; parse and validate them before opening a socket.
    /// </summary>
    [Serializable]
    public class DwsTcpConfig
    {
        public string DWStcpName
        {
            get;
            set;
        }

        public string DWStcpIP
        {
            get;
            set;
        }
        public string DWStcpPort
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Same layout as DwsTcpConfig, used for the barcode gun connection.
    /// </summary>
    [Serializable]
    public class BarcodeTcpConfig {
        public string BarcodeTcpName
        {
            get;
            set;
        }

        public string BarcodeTcpIP
        {
            get;
            set;
        }
        public string BarcodeTcpPort
        {
            get;
            set;
        }
    }



    /// <summary>
    /// 服务器配置
    /// </summary>
    [Serializable]
    public class ServerConfig
    {
        /// <summary>
        /// 连接状态 0 主服 1 备服
        /// </summary>
        public int ServerState
        {
            // 0 selects the primary server and 1 the backup; other values are not defined here.
            get;
            set;
        }
        /// <summary>
        /// 当前连接服务名称
        /// </summary>
        public string ServerName
        {
            get;
            set;
        }
        /// <summary>
        /// 主服IP地址
        /// </summary>
        public string ServerIP
        {
            get;
            set;
        }
        /// <summary>
        /// 主服端口
        /// </summary>
        public string ServerPort
        {
            get;
            set;
        }

        /// <summary>
        ///  备机服务名称
        /// </summary>
        public string ServerBackName
        {
            get;
            set;
        }
        /// <summary>
        /// 备机IP地址
        /// </summary>
        public string ServerBackIP
        {
            get;
            set;
        }
        /// <summary>
        /// 备机端口
        /// </summary>
        public string ServerBackPort
        {
            get;
            set;
        }
    }
    /// <summary>
    /// WebScoket配置
    /// </summary>
    [Serializable]
    public class WcsConfig
    {
        /// <summary>
        /// websocket名称
        /// </summary>
        public string WcsName { get; set; }
        /// <summary>
        /// WebSocket IP
        /// </summary>
        public string WcsIP { get; set; }
        /// <summary>
        /// 端口号
        /// </summary>
        public string WcsPort { get; set; }
        /// <summary>
        /// 启用
        /// </summary>
        public bool WcsUserd { get; set; }
    }
    /// <summary>
    /// 设备监控配置
    /// </summary>
    [Serializable]
    public class MonitorConfig
    {

        /// <summary>
        /// 设备监控名称
        /// </summary>
        public string MonitorName { get; set; }
        /// <summary>
        /// IP地址
        /// </summary>
        public string MonitorIP { get; set; }
        /// <summary>
        /// 端口
        /// </summary>
        public string MonitorPort { get; set; }
        /// <summary>
        /// 启用
        /// </summary>
        public bool MonitorUserd { get; set; }
    }
    /// <summary>
    /// 提示音配置
    /// </summary>
    [Serializable]
    public class NoticeVoiceConifg
    {
        /// <summary>
        /// 启用默认
        /// </summary>
        public bool IsUseDefalut
        {
            get;
            set;
        }
        /// <summary>
        /// 目录
        /// </summary>
        public string DefalutPath
        {
            get;
            set;
        }
        /// <summary>
        /// 启用默认提示音文件夹
        /// </summary>
        public string DefaultName
        {
            get;
            set;
        }
        /// <summary>
        /// 提示音
        /// </summary>
        public List<NoticeVoice> NoticeVoices
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 提示音
    /// </summary>
    [Serializable]
    public class NoticeVoice
    {
        /// <summary>
        /// A public field, not a property, but serializers that handle fields still write it.
        /// </summary>
        public NoticeVoiceType NoticeVoice_Type;
        public string NoticeVoiceName
        {
            get;
            set;
        }
        /// <summary>
        /// 提示音路径
        /// </summary>
        public string NoticeVoicePath
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 层区口提示音配置
    /// </summary>
    [Serializable]
    public class TipVoiceLayerConfig
    {
        /// <summary>
        /// 启用默认
        /// </summary>
        public bool IsUseDefalut
        {
            get;
            set;
        }
        /// <summary>
        /// 目录
        /// </summary>
        public string DefalutPath
        {
            get;
            set;
        }
        /// <summary>
        /// 启用默认提示音文件夹
        /// </summary>
        public string DefaultName
        {
            get;
            set;
        }
        /// <summary>
        /// 提示音
        /// </summary>
        public List<TipVoiceLayer> TipVoiceLayers
        {
            get;
            set;
        }

    }
    /// <summary>
    /// 提示音
    /// </summary>
    [Serializable]
    public class TipVoiceLayer
    {
        /// <summary>
        /// The name is derived from this enum value, so the name cannot be set on its own.
        /// </summary>
        public TipVoiceLayerType TipVoiceLayer_Type;
        /// <summary>
        /// 提示音名称
        /// </summary>
        public string TipVoiceLayerName
        {
            get
            {
                // Yields the enum member name; a value outside the enum comes out as its number.
                return TipVoiceLayer_Type.ToString();
            }
       
        }
        /// <summary>
        /// 提示音路径
        /// </summary>
        public string TipVoiceLayerPath
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 模式配置
    /// </summary>
    [Serializable]
    public class ModeConfig
    {
       /// <summary>
       /// 模式类型
       /// </summary>
        public ModeType ModeType { get; set; }
    }
    /// <summary>
    /// 体积采集摄像头MacAdress
    /// </summary>
    [Serializable]
    public class MacAddress
    {
        /// <summary>
        /// A null list means no cameras have been configured.
        /// </summary>
        public List<DeviceInfo> DeviceInfos { get; set; }
    }

    [Serializable]
    public class DeviceInfo
    {
        /// <summary>
        /// 摄像头名称
        /// </summary>
        public string CameraName;
        /// <summary>
        /// 摄像头序列号
        /// </summary>
        public string CamearSerial;
        /// <summary>
        /// Mac类型
        /// </summary>
        public string CameraType;
        /// <summary>
        /// Mac地址高24位
        /// </summary>
        public string CamMacHigh;
        /// <summary>
        /// Mac地址低32位
        /// </summary>
        public string CamMacLow;

        /// <summary>
        /// True only when all five fields are null or empty, because concatenation turns each null
        /// into empty text.
        /// </summary>
        public bool isEmpty()
        {
            return string.IsNullOrEmpty(this.CameraName + this.CamearSerial + this.CameraType + this.CamMacHigh + this.CamMacLow);
        }
    }
    /// <summary>
    /// 模式信息配置
    /// </summary>
    [Serializable]
    public class ModeInfo
    {
        /// <summary>
        /// The raw value is stored exactly as set; the getter below maps it.
        /// </summary>
        private ModeType _modeType;
        /// <summary>
        /// 模式类型
        /// </summary>
        public  ModeType Mode_Type
        {
            // DWSOnlyCode, DWSCodeAndWeight and DWSCodeAndWeightVol all have the value 2, the same
            // as DWSOutputType, so this comparison matches any mode with value 2.
            get
            {
                //动态称的各子模式都按动态称单号输出
                if (_modeType == ModeType.DWSOnlyCode || _modeType == ModeType.DWSCodeAndWeight || _modeType == ModeType.DWSCodeAndWeightVol)
                {
                    return ModeType.DWSOutputType;
                }
                return _modeType;
            }
            set
            {
                _modeType = value;
            }
        }

        /// <summary>
        /// 码合格检查
        /// </summary>
        public bool CheckCode { get; set; }
        /// <summary>
        /// 重力检查
        /// </summary>
        public bool CheckWeight { get; set; }

        /// <summary>
        /// 重量信息
        /// </summary>
        public WeigthInfo WeigthInfo { get; set; }
        /// <summary>
        ///体积扫描模式
        /// </summary>
        public bool CheckVol { get; set; }

        /// <summary>
        /// 全景图图扫描
        /// </summary>
        public bool IsPanorama { get; set; }

        /// <summary>
        /// 附加模式1
        /// </summary>
        public ModeAddType ModeAdd_Type { get; set; }

        /// <summary>
        /// 溜棍电子称COM口
        /// </summary>
        public string RollWeightCom { get; set; }

        /// <summary>
        /// 溜棍电子称具波特率
        /// </summary>
        public string RollWeightBaudrate { get; set; } ="38400";

        /// <summary>
        /// Has no default, unlike the neighbouring command strings.
        /// </summary>
        public string RollCtlCmd 
        { get; set; }

        /// <summary>
        /// 交叉带控制指令
        /// </summary>
        public string LayeredSetCmd { get; set; } = "";
        /// <summary>
        /// 交叉带运行指令
        /// </summary>
        public string LayeredRunCmd { get; set; } = "8a 1f 00 00 00 00 00 1f";

        /// <summary>
        /// Spare fields default to empty text rather than null.
        /// </summary>
        public string extend1 { get; set; } = "";
        public string extend2 { get; set; } = "";
        public string extend3 { get; set; } = "";

        /// <summary>
        /// 通信方式 TCP || HTTP
        /// </summary>
        public string CommunicationMode { get; set; }

        /// <summary>
        /// Throws when WeigthInfo is null.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Mode_Type:{0},CheckCode:{1},CheckWeight:{2},WeigthInfo:{3},CheckVol:{4},IsPanorama:{5},ModeAdd_Type:{6}",
                Mode_Type, CheckCode, CheckWeight, WeigthInfo.ToString(), CheckVol, IsPanorama, ModeAdd_Type);
        }
    }
    [Serializable]
    public class WeigthInfo
    {
        public string WeightCom { get; set; }
        /// <summary>
        /// 8200otg暂时110api 固件版本号使用
        /// </summary>
        public string WeightVersion { get; set; }

        /// <summary>
        /// Default serial baud rate of 9600; the roller scale uses 38400 instead.
        /// </summary>
        public string WeightBaudrate { get; set; } = "9600";

        public override string ToString()
        {
            return string.Format("WeightCom:{0},WeightBaudrate:{1},WeightVersion:{2}",WeightCom, WeightBaudrate,WeightVersion);
        }
    }
}
