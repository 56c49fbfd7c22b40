using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Release with a user-set approval flow; Info holds the record that goes through it.
    /// </summary>
    public interface ISupportCusRelease : ISupportRelease
    {
        string ObjSource { get; }

        /// <summary>
        /// 审核流程标识
        /// </summary>
        string StgGuid { get; }

        /// <summary>
        /// 审核流程名称
        /// </summary>
        string StgName { get; }

        /// <summary>
        /// 存储表
        /// </summary>
        string TableName { get; }

        /// <summary>
        /// 草稿特殊属性
        /// </summary>
        string DraftFields { get; }

        /// <summary>
        /// 自定义属性
        /// </summary>
        string CustFields { get; }

        /// <summary>
        /// 自定义审批金额
        /// </summary>
        string CustAmountField { get; }

        VRecordInfo Info { get; set; }
    }
}
