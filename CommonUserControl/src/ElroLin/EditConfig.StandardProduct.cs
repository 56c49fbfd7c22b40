using Norrarel.Common.Config;

namespace ElroLin
{
    /// <summary>
    /// 参数设置 标品
    /// </summary>
    public partial class EditConfig
    {
        /// <summary>
        /// Static and shared by every screen for the whole process, so a change made on one screen
        /// is seen at once by all others. Null means no limit value is held.
        /// </summary>
        public static int? MaxWeight { get; set; }

        /// <summary>
        /// 标品PLC重量补偿
        /// </summary>
        public static int? PlcWeightComRate { get; set; }

        /// <summary>
        /// 读码模式 
        /// </summary>
        public static int? HKReadMode { get; set; }

        /// <summary>
        /// 允许等待的最短时间
        /// </summary>
        public static long? MinWaitTime { get; set; }

        /// <summary>
        /// 最短等待时长
        /// </summary>
        public static long? MinWaitTimeValue { get; set; }

        /// <summary>
        /// 允许等待的最长时间
        /// </summary>
        public static int? MaxWaitTime { get; set; }

        /// <summary>
        /// 最长等待时长
        /// </summary>
        public static int MaxWaitTimeValue { get; set; }

        /// <summary>
        /// 允许申通2.0
        /// </summary>
        public static bool? AllowZt2 { get; set; }

        /// <summary>
        /// Plain bool, unlike the nullable AllowZt2 above, so it reads as false until set. The two
        /// flags are separate properties and setting one never changes the other.
        /// </summary>
        public static bool AllowZt { get; set; }

        /// <summary>
        /// Nullable, so null is a third state next to true and false. Readers must decide how to
        /// treat it.
        /// </summary>
        public static bool? Sync8803Result { get; set; }

        /// <summary>
        /// 补码接口-发送指令内容
        /// </summary>
        public static string SuppleCodeCmd { get; set; }

        /// <summary>
        /// 未知口笼格无数据的报错时间设置
        /// </summary>
        public static string NoPortDataError { get; set; }

        /// <summary>
        /// DWS上报判断方式
        /// </summary>
        public static int VolumeCameraType3 { get; set; }

        /// <summary>
        /// 计时相机设置
        /// </summary>
        public static string JishiType2 { get; set; }

        /// <summary>
        /// 计时相机设置
        /// </summary>
        public static string JishiType { get; set; }

        /// <summary>
        /// 允许称重设置口机笼格
        /// </summary>
        public static bool? AllowSetting { get; set; }

        /// <summary>
        /// Nullable, unlike WaitPortTime below, so null can mean this value was never set, while
        /// WaitPortTime always holds a number. Readers must check HasValue before using .Value, or
        /// it throws.
        /// </summary>
        public static int? WaitPortTime2 { get; set; }

        /// <summary>
        /// Non-nullable, so it reads as 0 until some screen assigns it. A zero here cannot be told
        /// apart from an unset value.
        /// </summary>
        public static int WaitPortTime { get; set; }

        /// <summary>
        /// 时差
        /// </summary>
        public static int DiffTimeValue { get; set; }

        /// <summary>
        /// 等待时长
        /// </summary>
        public static int WaitTimeValue { get; set; }

        /// <summary>
        /// 流明过高算法 流明低于多少，启动时间并且算法数据
        /// </summary>
        public static int LiuMianSaoTime2 { get; set; }

        /// <summary>
        /// Reads as 0 until assigned, and is kept apart from LiuMianSaoTime2.
        /// </summary>
        public static int LiuMianSaoTime { get; set; }

        /// <summary>
        /// PDA上传件型是否同步  
        /// </summary>
        public static bool AutoSendWithPackageDataType { get; set; }

        /// <summary>
        /// Reads as 0 until assigned.
        /// </summary>
        public static int ProcessEndTIme { get; set; }

        /// <summary>
        /// 高速线体 称重大于多少入归集
        /// </summary>
        public static bool IsHighSpeedWeight { get; set; }

        /// <summary>
        /// Reads as 0 until assigned.
        /// </summary>
        public static int PortMaxLen { get; set; }

        /// <summary>
        /// 子父件测量相机
        /// </summary>
        public static bool Jiaceng { get; set; }

        /// <summary>
        /// 面单打印失败. 锁dws
        /// </summary>
        public static bool LockDwsEnable { get; set; }

        /// <summary>
        /// 称重范围内，称重异常时，该直接重置的阈值
        /// </summary>
        public static int? DirectAbnormalShutdownThreshold { get; set; }
    }
}
