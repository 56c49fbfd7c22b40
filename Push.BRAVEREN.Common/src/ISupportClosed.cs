/*
 * Records that implement this keep their closed state in the string IsClose.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public interface ISupportClosed
    {
        /// <summary>
        /// 单据始终允许关闭,已经关闭的单据,允许开启
        /// </summary>
        string IsClose { get; set; }
    }
}
