/*
 * Exposes four scan-screen switches as boolean properties, each reading and writing its own flag
 * field directly with no checks or side effects, so setting one never changes another.
 */
namespace ScanForGetOn
{
    public partial class ScanForGetOnCore
    {
        /// <summary>
        /// 配置数据内部类
        /// 存储扫描界面的各种显示配置
        /// </summary>
        public partial class ConfigData
        {
            /// <summary>
            /// The setter only stores the value; nothing here updates the display, so whoever
            /// changes it must apply the change.
            /// </summary>
            public bool isWeightShow
            {
                get
                {
                    return weightShowFlag;
                }
                set
                {
                    weightShowFlag=value;
                }
            }
            public bool isCheckBagWeightShow
            {
                get
                {
                    return checkBagWeightShowFlag;
                }
                set
                {
                    checkBagWeightShowFlag=value;
                }
            }
            /// <summary>
            /// This flag records a checked state rather than visibility, but it is stored the same
            /// plain way.
            /// </summary>
            public bool isSumWeightChecked
            {
                get
                {
                    return sumWeightCheckedFlag;
                }
                set
                {
                    sumWeightCheckedFlag=value;
                }
            }
            public bool isAutoCreateCarCodeShow
            {
                get
                {
                    return autoCreateCarCodeShowFlag;
                }
                set
                {
                    autoCreateCarCodeShowFlag=value;
                }
            }
        }
    }
}
