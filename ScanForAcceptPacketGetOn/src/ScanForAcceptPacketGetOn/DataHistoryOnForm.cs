namespace ScanForAcceptPacketGetOn {
    /// <summary>
    /// Every column is a string, including weights, sizes and time. Any number formatting is left
    /// to the code that fills the record.
    /// </summary>
    public class DataHistoryOnForm {

        /// <summary>
        /// The index is stored as text, so sorting it as a string puts "10" before "2".
        /// </summary>
        public string index {
            get;
            set;
        }

        /// <summary>
        /// 扫描条码
        /// </summary>
        public string scancode {
            get;
            set;
        }

        /// <summary>
        /// 车签
        /// </summary>
        public string carlabel {
            get;
            set;
        }

        /// <summary>
        /// 下一站
        /// </summary>
        public string nextorg {
            get;
            set;
        }
        /// <summary>
        /// 目的地
        /// </summary>

        public string destnation {
            // The spelling destnation is the key when serialized. Correcting it changes that key.
            get;
            set;
        }

        /// <summary>
        /// 状态标志
        /// </summary>
        public string state {
            get;
            set;
        }
        /// <summary>
        /// 入口重量
        /// </summary>
        public string putinweight {
            // This is text as given, with no unit or rounding applied here.
            get;
            set;
        }

        /// <summary>
        /// 称量重量
        /// </summary>

        public string weighweight {
            get;
            set;
        }

        /// <summary>
        /// 高
        /// </summary>

        public string height {
            get;
            set;
        }

        /// <summary>
        /// No unit is set here. Length, width and height hold whatever text the caller supplies.
        /// </summary>
        public string length {
            get;
            set;
        }

        public string width {
            get;
            set;
        }


        /// <summary>
        /// 操作员
        /// </summary>
        public string person {
            get;
            set;
        }

        /// <summary>
        /// 是否人工
        /// </summary>
        public string custom {
            // This is a string flag, not a bool. Any value is accepted.
            get;
            set;
        }

        /// <summary>
        /// 扫描时间
        /// </summary>

        public string scantime {
            get;
            set;
        }

        /// <summary>
        /// 输送线体
        /// </summary>
        public string panelline {
            get;
            set;
        }

        /// <summary>
        /// 消息
        /// </summary>
        public string message {
            get;
            set;
        }
    }
}
