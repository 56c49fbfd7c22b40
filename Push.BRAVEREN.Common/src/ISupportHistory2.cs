/*
 * Extends ISupportHistory with a read-only document kind, a two-part string key and a key title.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public interface ISupportHistory2 : ISupportHistory
    {
        /// <summary>
        /// 单据分类
        /// </summary>
        int DocKind { get; }

        /// <summary>
        /// 业务对象1：若为多级主对象名为主DocEntry从对象的DocEntry
        /// 当KeyValue为空时，可调用CreateKey建立为业务对象1,2赋值
        /// </summary>
        string KeyValue1 { get; }

        /// <summary>
        /// 业务对象2：若为多级从对象名为LineNum
        /// 当KeyValue为空时，可调用CreateKey建立为业务对象1,2赋值
        /// </summary>
        string KeyValue2 { get; }


        string KeyTitle { get; }

        /// <summary>
        /// Returns a PrimaryKey instead of setting KeyValue1 and KeyValue2, which have no setters
        /// here.
        /// </summary>
        PrimaryKey CreateKey();
    }
}
