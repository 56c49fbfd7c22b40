/*
 * Holds process-wide settings for PLC, DWS and sorter connections as static members of the partial
 * class EditConfig. Most public properties fill themselves on first read from one of three
 * sections of ZkValueConfig.SwitchValueConfig. They cache that value in a nullable backing field,
 * and callers can override it through the setter. Once a value is cached or set, later changes to
 * the underlying section are not seen. The auto-properties have no config source and keep their
 * type defaults until assigned. Nothing here locks, so two threads doing a first read at the same
 * time may each fetch from the config, and the last write wins.
 */
using System.Diagnostics.CodeAnalysis;
using CommonUserControl.Helper;
using CommonUserControl.Model;
using ElroLin;
using ElroLin.Configs;

namespace ElroLin
{
    #region Á¥ßÂáëÂûãÈÖçÁΩÆÊñá‰ª∂
// ReSharper disable InconsistentNaming

    public partial class EditConfig
    {
        
        /// <summary>
        /// A compile-time constant, so referencing assemblies embed this string when they are
        /// built; changing it means rebuilding those callers too.
        /// </summary>
        public const string CameraStateDataType = "CameraState";       
        private static int? optionalIntFirst;
        private static string imageSavePath;
        private static int cameraConfigSpan;
        private static bool flag1;
        private static byte byte1;
        private static int int1;
        private static int int2;
        private static int int3;
        private static int int4;
        private static int int5;
        private static string text1;
        private static int int6;
        private static int int7;
        private static string textThird;
        private static string textFourth;
        private static string dwsOutputType;
        private static string nodeName2;
        /// <summary>
        /// A public mutable static field rather than a property, so any code can reassign it
        /// directly, with no lazy load or setter logic involved.
        /// </summary>
        public static string NodeName;
        private static int int8;
        private static int int9;
        private static string text2;
        private static int int10;
        private static string text3;
        private static int intTwelfth;
        private static int intThirteenth;
        private static uint uintFirst;
        private static int int11;
        private static int int12;
        private static int int13;
        private static string outputComName;
        private static int intSeventeenth;
        private static string textTenth;
        private static int intEighteenth;
        private static string minWaitTime2;
        private static string maxWaitTime2;
        /// <summary>
        /// These fields are separate from the same-named properties below, which read through
        /// ZkValueConfig on each access and do not use these fields.
        /// </summary>
        private static ElroLin.Configs.CtrlConfig ctrlConfig;
        private static ElroLin.Configs.CtrlConfig2 ctrlConfig2;
        private static ElroLin.Configs.WeightCfg weightConfig;
        private static bool flag2;
        private static string text4;
        private static string text5;
        private static string text6;
        private static bool flag3;
        private static string text7;
        private static bool flag4;
        private static bool flag5;
        private static bool? optFlag1;
        private static int? optInt1;
        private static int? optInt2;
        private static string text8;
        private static int? optInt3;
        private static string text9;
        private static int? optInt4;
        private static int? optInt5;
        private static long? optLong1;
        private static int? optInt6;
        private static bool? optFlag2;
        private static bool? optFlag3;
        private static string text10;
        private static string text11;
        private static int int14;
        private static string text12;
        private static bool? optFlag4;
        private static int? optInt7;
        private static int int15;
        private static int intTwentyFirst;

        /// <summary>
        /// ÁôæÁ¥¢Êú¨Âú∞PLCÁ´ØÂè£
        /// </summary>
        public static int SpanCount2 { get; set; }

        /// <summary>
        /// ÁùÄÈáçÁÇπ‰∏™Êï∞
        /// </summary>
        public static int SpanCount { get; set; }

        /// <summary>
        /// Const baibi version0
        /// </summary>
        public const int BaibiVer0 = 0;
        /// <summary>
        /// Const baibi version1
        /// </summary>
        public const int BaibiVer1 = 1;
        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Const baibi version2
        /// </summary>
        public const int BaibiVer2 = 2;

         /// <summary>
        /// ÊéßÂà∂ÁôæÁ¥¢
        /// </summary>
        private static ElroLin.Configs.CtrlConfig CtrlConfig
        {
            get
            {
                // Returns the section live on every access and caches nothing.
                // ZkValueConfig.SwitchValueConfig must be populated before any lazy property that
                // uses this section is first read, or that read throws NullReferenceException.
                return ZkValueConfig.SwitchValueConfig.BaibiConfig;
            }
        }

        /// <summary>
        /// ÊéßÂà∂ÁôæÁ¥¢2
        /// </summary>
        private static ElroLin.Configs.CtrlConfig2 CtrlConfig2
        {
            get
            {
                // Source for BaibiEnable2, DwsLineNo, NeedDataLength, DwsSpeed and CvTcpPort.
                return ZkValueConfig.SwitchValueConfig.BaibiConfig2;
            }
        }

        /// <summary>
        /// ÊéßÂà∂ÁôæÁ¥¢===ÊéßÂà∂ÂûãÁôæÁ¥¢
        /// </summary>
        private static ElroLin.Configs.WeightCfg WeightCfg
        {
            get
            {
                // Source for the DwsPlc* properties and DwsPlcTimeIp.
                return ZkValueConfig.SwitchValueConfig.WeightCfg;
            }
        }

        /// <summary>
        /// Null means not yet loaded; it stays null until the first get of BaibiEnable2 or an
        /// explicit set.
        /// </summary>
        private static bool? _BaibiEnable2;

        /// <summary>
        /// ÊòØÂê¶ÂêØÁî®ÁôæÁ¥¢2
        /// </summary>
        public static bool BaibiEnable2
        {
            get
            {
                // The first read copies CtrlConfig2.Enable into the backing field and returns it;
                // every later read returns the cached value. Example: config Enable is true, so
                // the first read gives true; after BaibiEnable2 = false, reads give false even if
                // the config later changes to true.
                return (_BaibiEnable2 == null ? (_BaibiEnable2 = CtrlConfig2.Enable).Value : _BaibiEnable2).Value;
            }
            set { _BaibiEnable2 = value; }
        }

        /// <summary>
        /// Unlike BaibiEnable2, this has no config fallback and reads false until something assigns
        /// it.
        /// </summary>
        public static bool BaibiEnable { get; set; }

        /// <summary>
        /// ÊòØÂê¶ÂêØÁî®‰ΩìÁßØÊùÉÈáçÂ§çÊ†∏
        /// </summary>
        public static bool VolEnable { get; set; }

        private static byte? _DwsLineNo;

        public static byte DwsLineNo
        {
            get
            {
                // Same lazy load as BaibiEnable2, but the value is a byte taken from CtrlConfig2.
                return (_DwsLineNo == null ? (_DwsLineNo = CtrlConfig2.DwsLineNo).Value : _DwsLineNo).Value;
            }
            set
            {
                _DwsLineNo = value;
            }
        }
         private static int? _BaibiPlcPort;
        /// <summary>
        /// ÁôæÁ¥¢PLCÁöÑÁ´ØÂè£
        /// </summary>
        public static int BaibiPlcPort
        {
            get
            {
                // Reads the CtrlConfig section, not CtrlConfig2 like the neighbouring properties.
                return (_BaibiPlcPort == null ? (_BaibiPlcPort = CtrlConfig.BaiBiPLCTcpPort).Value : _BaibiPlcPort).Value;
            }
            set { _BaibiPlcPort = value; }
        }

        private static int? _NeedDataLength;

        /// <summary>
        /// ‰∏éPLCÈÄöËÆØÔºå‰∏ÄÊ¨°ÂæÄÂâçÈáçÂ§çÊ†∏ÁöÑÊï∞ÊçÆÊù°Êï∞
        /// </summary>
        public static int NeedDataLength
        {
            get
            {
                return (_NeedDataLength == null ? (_NeedDataLength = CtrlConfig2.NeedDataLength).Value : _NeedDataLength).Value;
            }
            // For value-type properties an override is permanent: the setter cannot store null, so
            // the property can never fall back to the config value again.
            set { _NeedDataLength = value; }
        }

        private static int? _DwsSpeed;

        /// <summary>
        /// ÂàÜÊã£Êú∫ÈÄüÂ∫¶mm/s
        /// </summary>
        public static int DwsSpeed
        {
            get
            {
                // Loaded once from CtrlConfig2; a later change to DwsSpeed in the config is
                // ignored once this has been read.
                return (_DwsSpeed == null ? (_DwsSpeed = CtrlConfig2.DwsSpeed).Value : _DwsSpeed).Value;
            }
            set { _DwsSpeed = value; }
        }

         private static int? _CvTcpPort;
        /// <summary>
        /// Â§çÊ†∏Á∫øcvÁ™ÅÊú∫TCPÁ´ØÂè£
        /// </summary>
        public static int CvTcpPort
        {
            get
            {
                // Port loaded once from CtrlConfig2.
                return (_CvTcpPort == null ? (_CvTcpPort = CtrlConfig2.CvTcpPort).Value : _CvTcpPort).Value;
            }
            set { _CvTcpPort = value; }
        }

        private static int? _DwsPlcCommunicate2;

        /// <summary>
        /// ‰∏éPLCÈÄöËÆØÊñπÂºèÊòØÂê¶‰∏∫‰ª•Â§™ÁΩë‰∏≠ÁöÑPLCÈÄöËÆØÔºå1Ôºö‰ΩøÁî®‰ª•Â§™ÁΩëËøõË°åÈÄöËÆØÔºå2Ôºö‰ΩøÁî®ÈááÈõÜÊùøTCPÁ´ØÂè£ËøõË°åÈÄöËÆØ
        /// </summary>
        public static int DwsPlcCommunicate2
        {
            get
            {
                // Loaded from WeightCfg and independent of DwsPlcCommunicate, which never consults
                // config, so the two can differ. Example: config value 2 and nothing set, so this
                // reads 2 while DwsPlcCommunicate reads 0.
                return (_DwsPlcCommunicate2 == null ? (_DwsPlcCommunicate2 = WeightCfg.DwsPlcCommunicate).Value : _DwsPlcCommunicate2).Value;
            }
            set { _DwsPlcCommunicate2 = value; }
        }

        /// <summary>
        /// ‰∏éPLCÈÄöËÆØÊñπÂºèÊòØÂê¶‰∏∫‰ª•Â§™ÁΩë‰∏≠ÁöÑPLCÈÄöËÆØÔºå1Ôºö‰ΩøÁî®‰ª•Â§™ÁΩëËøõË°åÈÄöËÆØÔºå2Ôºö‰ΩøÁî®ÈááÈõÜÊùøTCPÁ´ØÂè£ËøõË°åÈÄöËÆØ
        /// ‰∏ªË¶ÅË¢´Á≥ªÁªüÊûö‰∏æ‰ΩøÁî®
        /// </summary>
        public static int DwsPlcCommunicate
        {
            // Plain auto-property; it reads 0 until assigned.
            get;
            set;
        }


        private static string _DwsPlcTcpIp;

        /// <summary>
        /// ÂàÜÊã£Êú∫ÁöÑTCPÁ´ØÂè£Âú∞ÂùÄ
        /// </summary>
        public static string DwsPlcTcpIp
        {
            get
            {
                // For strings the null check is also the not-loaded marker. If
                // WeightCfg.DwsPlcTcpIp is itself null, nothing is cached and each read consults
                // the config again. Assigning null drops an override, so the next read reloads
                // from config.
                return (_DwsPlcTcpIp == null ? (_DwsPlcTcpIp = WeightCfg.DwsPlcTcpIp) : _DwsPlcTcpIp);
            }
            set { _DwsPlcTcpIp = value; }
        }

        private static int? _DwsPlcTcpPort;

        /// <summary>
        /// ÂàÜÊã£Êú∫ÁöÑTCPÁ´ØÂè£
        /// </summary>
        public static int DwsPlcTcpPort
        {
            get
            {
                // Same lazy pattern as the other int ports, sourced from WeightCfg.
                return (_DwsPlcTcpPort == null ? (_DwsPlcTcpPort = WeightCfg.DwsPlcTcpPort).Value : _DwsPlcTcpPort).Value;
            }
            set { _DwsPlcTcpPort = value; }
        }

        private static int? _DwsPlcTcpMode;

        /// <summary>
        /// ÂàÜÊã£Êú∫ÁöÑTCPÊ®°ÂºèÔºå1Âú°ÔºåÊ∞∏Ë∑ùÔºåÈÇÆÁßØÊ∏ØËÆæÂ§áÈúÄË¶ÅÔºå01Ë°®Á§∫Âú°ÂèëÂû´ÂèëÂèã
        /// </summary>
        public static int DwsPlcTcpMode
        {
            get
            {
                // Loaded once from WeightCfg and then cached like the other int settings.
                return (_DwsPlcTcpMode == null ? (_DwsPlcTcpMode = WeightCfg.DwsPlcTcpMode).Value : _DwsPlcTcpMode).Value;
            }
            set { _DwsPlcTcpMode = value; }
        }

        private static int? _TcpServerEnableBaiBiPLCMode;
        /// <summary>
        /// ‰∏çÂêåÁôæÁ¥¢Â•óÁ≥ªÁªüÁöÑbaibi ipÂíåÁ´ØÂè£Ê®°Âºè(0Ôºö‰ΩøÁî®Êú¨Âú∞ÁöÑIPÂíåPort 1Ôºö‰ΩøÁî®Â§ñÈÉ®ÁöÑIPÂíåPort)
        /// </summary>
        public static int TcpServerEnableBaiBiPLCMode
        {
            get
            {
                // The cached branch uses ?? 0 instead of .Value. It is only reached when the field
                // already holds a value, so it returns that stored value.
                return (_TcpServerEnableBaiBiPLCMode == null ? (_TcpServerEnableBaiBiPLCMode = CtrlConfig.TcpServerEnableBaiBiPLCMode).Value : _TcpServerEnableBaiBiPLCMode ?? 0);
            }
            set
            {
                _TcpServerEnableBaiBiPLCMode = value;
            }
        }

        private static int? _BaiBiPositionDelayTime;
        /// <summary>
        /// BaiBiPositionDelayTimeÁôæÁ¥¢Âà∞Ëææ‰Ωç‰øùÊåÅÁöÑ‰∫ã‰ª∂Ôºàms)
        /// </summary>
        public static int BaiBiPositionDelayTime
        {
            get
            {
                return (_BaiBiPositionDelayTime == null ? (_BaiBiPositionDelayTime = CtrlConfig.BaiBiPositionDelayTime).Value : _BaiBiPositionDelayTime).Value;
            }
            // Setting this does not touch BaiBiPositionDelayTimeValue, an auto-property with no
            // config source; the two hold separate values.
            set { _BaiBiPositionDelayTime = value; }
        }

        /// <summary>
        /// ÁôæÁ¥¢Âà∞Ëææ‰Ωç‰øùÊåÅÁöÑ‰∫ã‰ª∂Êó∂Èó¥
        /// </summary>
        public static int BaiBiPositionDelayTimeValue { get; set; }

        private static string _BaiBiIpStrAddress;
        /// <summary>
        /// ÁôæÁ¥¢PLCÁöÑIPÂú∞ÂùÄ
        /// </summary>
        public static string BaiBiIpStrAddress
        {
            get
            {
                // String lazy load from CtrlConfig; a null config value is not cached and is
                // re-read on each access.
                return (_BaiBiIpStrAddress == null ? (_BaiBiIpStrAddress = CtrlConfig.BaiBiIpStrAddress) : _BaiBiIpStrAddress);
            }
            set { _BaiBiIpStrAddress = value; }
        }
        private static int? _MaxLength;
        /// <summary>
        /// ÊúÄÂ§ßÈïøÂ∫¶
        /// </summary>
        public static int MaxLength
        {
            get
            {
                // Loaded once from CtrlConfig and cached; assign to override it for the rest of
                // the process.
                return (_MaxLength == null ? (_MaxLength = CtrlConfig.MaxLength).Value : _MaxLength).Value;
            }
            set { _MaxLength = value; }
        }

        private static string _DwsPlcTimeIp;

        /// <summary>
        /// ÂàùÂßãÁß∞ÈáçËÆæÂ§áÁöÑTCPÁ´ØÂè£Âú∞ÂùÄ
        /// </summary>
        public static string DwsPlcTimeIp
        {
            get
            {
                // Same null-driven lazy load as DwsPlcTcpIp, from the WeightCfg section.
                return (_DwsPlcTimeIp == null ? (_DwsPlcTimeIp = WeightCfg.DwsPlcTimeIp) : _DwsPlcTimeIp);
            }
            set { _DwsPlcTimeIp = value; }
        }

    }
// ReSharper restore InconsistentNaming
    #endregion
}
