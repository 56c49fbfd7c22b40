using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// LogInstanc orders the history events of one record.
    /// </summary>
    public interface ISupportHistory
    {
        /// <summary>
        /// 哪种业务单据类型
        /// </summary>
        int ObjType { get; }

        /// <summary>
        /// 业务事件顺序
        /// </summary>
        int LogInstanc { get; set; }
    }
}
