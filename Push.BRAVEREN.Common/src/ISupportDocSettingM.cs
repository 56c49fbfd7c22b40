/*
 * Exposes a record's read-only ObjType, DocKind and OpUserSign.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public interface ISupportDocSettingM
    {
        /// <summary>
        /// 哪种业务单据类型
        /// </summary>
        int ObjType { get; }


        int DocKind { get; }

        string OpUserSign { get; }
    }
}
