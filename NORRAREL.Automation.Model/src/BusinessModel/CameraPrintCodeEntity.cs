using NORRAREL.Automation.Model.HttpModel;

namespace NORRAREL.Automation.Model.BusinessModel
{
    public class CameraPrintCodeEntity
    {
        /// <summary>
        /// 单号
        /// </summary>
        public string WayBillNo { get; set; }
        /// <summary>
        /// 操作码
        /// </summary>
        public OpCodeEnum OpCodeEnum { get; set; }
        /// <summary>
        /// 工号
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 发往网点
        /// </summary>
        public string NextOrgCode { get; set; }
        /// <summary>
        /// 操作名
        /// </summary>
        public string OpName { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string OptTime { get; set; }
        /// <summary>
        /// 格口号
        /// </summary>
        public string Extend1 { get; set; }
        /// <summary>
        /// Extend2 has no doc comment; its content depends on the caller.
        /// </summary>
        public string Extend2 { get; set; }
        /// <summary>
        /// 大头笔
        /// </summary>
        public string Extend3 { get; set; }

        /// <summary>
        /// LatticeNo is kept separate from Extend1, which also holds a chute number.
        /// </summary>
        public string LatticeNo { get; set; }

        /// <summary>
        /// OsdDevice, MaxTextSize, EasyMode and TryCount are plain ints and flags with no range
        /// check in this class.
        /// </summary>
        public int OsdDevice { get; set; }

        public int MaxTextSize { get; set; }

        public bool EasyMode { get; set; }
        public int TryCount { get; set; }

    }
}
