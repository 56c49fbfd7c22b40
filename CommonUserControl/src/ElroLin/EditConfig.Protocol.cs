/*
 * Holds protocol, serial-port and timing settings as static auto-properties on one partial class,
 * so the whole process shares a single copy with no checks or change notification. Each value
 * keeps its type's default (0, false or null) until something assigns it.
 */
using Norrarel.Config;

namespace ElroLin
{
    public partial class EditConfig
    {
        /// <summary>
        /// 端口
        /// 
        /// </summary>
        public static int DWSPlcTimePort { get; set;  }
        /// <summary>
        /// 校时模式
        /// 
        /// </summary>
        public static int DWSPlcTimeMode { get; set; }
        /// <summary>
        /// Kept as text, so a reader must convert it before using it as a number.
        /// </summary>
        public static string WeightBaudrate { get; set; }
        /// <summary>
        /// 协议版本
        /// 
        /// </summary>
        public static int PVer { get; set;  }

        /// <summary>
        /// 协议版本值
        /// 
        /// </summary>
        public static int PVerValue { get; set;  }

        public static bool IsCompatibleMode { get; set;  }

        public static string Cmd8883 { get; set;  }

        public static string Cmd0106Error { get; set; }
        public static string NoCodeError { get; set; }

        public static bool Sendwith8885 { get; set;  }

        public static int SendWithPackageDataType { get; set; }

        public static bool SendWithPackageDataTypeAuto { get; set; }

        /// <summary>
        /// 串口链接名称
        /// 
        /// </summary>
        public static string ComName { get; set; }

        public static bool Reply880B { get; set; }
        public static bool ReplyReset8806 { get; set; }
        /// <summary>
        /// Nullable, so an unassigned value stays null, apart from an explicit false.
        /// </summary>
        public static bool? SaveImage { get; set; }

        /// <summary>
        /// Nullable like DiffTime, so a reader must handle null before using the number.
        /// </summary>
        public static int? WaitTime { get; set;  }
        public static int? DiffTime { get; set;  }

        public static string PlcComName { get; set; }
        /// <summary>
        /// Nullable int, unlike the string WeightBaudrate.
        /// </summary>
        public static int? PlcComRate { get; set; }
        public static string PlcWeightComName { get; set; }
    }
}
