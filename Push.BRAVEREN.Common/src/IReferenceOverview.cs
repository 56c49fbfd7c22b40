using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Totals for one business object; IReferenceTarget.FillOverview writes into it.
    /// </summary>
    public interface IReferenceOverview
    {
        /// <summary>
        /// 业务对象编号
        /// </summary>
        string BDataID { get; set; }

        /// <summary>
        /// 业务对象名称
        /// </summary>
        string BDataName { get; set; }

        /// <summary>
        /// 业务对象类型
        /// </summary>
        string BDataType { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        decimal Qty { get; set; }
    }
}
