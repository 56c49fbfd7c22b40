/*
 * Holds the sorting line's settings as public properties: PLC and conveyor connection details,
 * link modes, delays, video length and backend message codes. Every instance property carries an
 * AutoSaveConfig key string. PostSharp's NotifyPropertyChanged aspect makes the setters raise
 * change notifications, so listeners see edits. Only WaitReplayTime is static and has no key.
 */
using Global;
using Newtonsoft.Json.Linq;
using PostSharp.Patterns.Model;
using Common;
using System.Windows;

namespace ElroLin
{
    /// <summary>
    /// 配置 超时信息：单位 秒
    /// </summary>
    [NotifyPropertyChanged]
    public partial class EditConfig  //配置文件
    {
        /// <summary>
        /// The key BaibiPlcType differs from the property name, so any lookup by key must use
        /// BaibiPlcType. As a byte, the line number is limited to 0–255.
        /// </summary>
        [AutoSaveConfig("BaibiPlcType")]
        public byte DwsLineNo { get; set; }   //分拣线号 2016/11/11
        [AutoSaveConfig("BaibiPlcPort")]
        public int BaibiPlcPort { get; set; }   //摆笔PLC端口
        [AutoSaveConfig("BaibiPlcTcpIp")]
        public string BaibiPlcTcpIp { get; set; } // 摆笔PLC IP 
        [AutoSaveConfig("NeedDataLength")]
        public int NeedDataLength { get; set; }
        [AutoSaveConfig("DwsSpeed")]
        public int DwsSpeed { get; set; }
        /// <summary>
        /// Static, so one value is shared by all instances. It has no AutoSaveConfig key and starts
        /// at 10.
        /// </summary>
        public static int WaitReplayTime { get; set; } = 10;
        /// <summary>
        /// The initializer runs at construction, so this default holds until something assigns the
        /// property.
        /// </summary>
        [AutoSaveConfig("CvPlcIP")]
        public string CvPlcIP { get; set; } = "192.168.10.42";

        [AutoSaveConfig("CvTcpPort")]
        public int CvTcpPort { get; set; }

        /// <summary>
        /// This flag and IsCvComMode are separate bools. Nothing in this class stops both being
        /// true or both being false.
        /// </summary>
        [AutoSaveConfig("IsCvTcpMode")]
        public bool IsCvTcpMode { get; set; }

        [AutoSaveConfig("IsCvComMode")]
        public bool IsCvComMode {  get; set; }

        [AutoSaveConfig("DwsPlcCommunicate2")]
        public int DwsPlcCommunicate2 { get; set; }
        [AutoSaveConfig("DwsPlcTcpIp")]
        public string DwsPlcTcpIp { get; set; }

        [AutoSaveConfig("DwsPlcTcpPort")]
        public int DwsPlcTcpPort { get; set; }

        [AutoSaveConfig("DwsPlcTcpMode")]
        public int DwsPlcTcpMode { get; set; }

        [AutoSaveConfig("TcpServerEnableBaiBiPLCMode")]
        public int TcpServerEnableBaiBiPLCMode { get; set; }     //摆笔Tcp连接模式
        [AutoSaveConfig("BaiBiPositionDelayTime")]
        public int BaiBiPositionDelayTime { get; set; }   //摆笔延时
        [AutoSaveConfig("BaiBiIpStrAddress")]
        public string BaiBiIpStrAddress { get; set; }    //摆笔串口
        [AutoSaveConfig("MaxLength")]
        public int MaxLength { get; set; }       //视频长度
        [AutoSaveConfig("DwsPlcTimeIp")]
        public string DwsPlcTimeIp { get;set; } = "192.168.0.184";

        /// <summary>
        /// The defaults here and below are set at construction, like the one on CvPlcIP.
        /// </summary>
        [AutoSaveConfig("DWSPlcTimePort")]
        public int DWSPlcTimePort { get; set; } = 119;

        [AutoSaveConfig("DWSPlcTimeMode")]
        public int DWSPlcTimeMode { get; set; } = 3;

        //分拣机发送配置
        [AutoSaveConfig("PVer")]
        public int PVer { get; set; }

        /// <summary>
        /// Unlike the int mode settings above, this setting is a plain bool.
        /// </summary>
        [AutoSaveConfig("IsCompatibleMode")]
        public bool IsCompatibleMode { get; set; }

        #region 与后台连接配置
        /// <summary>
        /// 厢型车扫描信息TopCode
        /// </summary>
        [AutoSaveConfig("Cmd8883")]  //分拣机配置
        public string Cmd8883 { get; set; }
        /// <summary>
        /// 厢型车0106错误信息TopCode
        /// </summary>
        [AutoSaveConfig("Cmd0106Error")]
        public string Cmd0106Error { get; set; }
        /// <summary>
        /// 厢型车无指令错误信息TopCode
        /// </summary>
        [AutoSaveConfig("NoCodeError")]
        public string NoCodeError { get; set; }
        /// <summary>
        /// 877C是否与8883一起发送
        /// </summary>
        [AutoSaveConfig("Sendwith8885")]  //8885（扫描完成信息）与877C 同时发送
        public bool Sendwith8885 { get; set; }

        [AutoSaveConfig("ComName")]
        public string ComName { get; set; }

        /// <summary>
        /// 878B是否与0105处理一起
        /// </summary>
        [AutoSaveConfig("Reply880B")]
        public bool Reply880B { get; set; }


        #endregion
        #region 客户端通讯测试配置
        /// <summary>
        /// 客户端通讯测试，按键测试开关
        /// </summary>
        [AutoSaveConfig("EnableClientTest")]
        public string EnableClientTest { get; set; }

        #endregion
    }
}
