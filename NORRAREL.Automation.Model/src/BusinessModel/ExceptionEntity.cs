using NORRAREL.Automation.Model.HttpModel;

namespace NORRAREL.Automation.Model.BusinessModel
{
    /// <summary>
    /// Holds both OpCodeEnum and a plain int opCode; they are set separately and are not kept in
    /// step.
    /// </summary>
    public class ExceptionEntity
    {
        /// <summary>
        /// 操作码
        /// </summary>
        public OpCodeEnum OpCodeEnum { get; set; }
        /// <summary>
        /// 业态类型
        /// </summary>
        public int bussinessType { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string devType { get; set; }
        /// <summary>
        /// waybillNo has no doc comment; it holds the waybill number of the report.
        /// </summary>
        public string waybillNo { get; set; }
        /// <summary>
        /// 异常编码
        /// </summary>
        public string unusualCode { get; set; }
        /// <summary>
        /// 异常信息
        /// </summary>
        public string unusualMsg { get; set; }
        /// <summary>
        /// cq编号
        /// </summary>
        public string cqNumber { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public long optTime { get; set; }

        /// <summary>
        /// 操作id
        /// </summary>
        public int opCode { get; set; }

        /// <summary>
        /// Extend fields have no fixed meaning in this class.
        /// </summary>
        public string Extend1 { get; set; }

        public string Extend2 { get; set; }

        public string Extend3 { get; set; }
    }
}
