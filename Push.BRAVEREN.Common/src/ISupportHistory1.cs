/*
 * Extends ISupportHistory with a read-only document kind, a single string key value and a key
 * title.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public interface ISupportHistory1 : ISupportHistory
    {


        /// <summary>
        /// 单据分类
        /// </summary>
        int DocKind { get; }

        /// <summary>
        /// 业务对象
        /// </summary>
        string KeyValue { get; }

        string KeyTitle { get; }
    }
}
