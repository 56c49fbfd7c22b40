/*
 * Abstract base for line records whose key column is DocEntry. The getter reads it from the
 * RecordInfo indexer through ToInt, so the key comes back as a plain int.
 */
using Push.Data;
using Push.Data.Query;

namespace Push.BRAVEREN.Common
{
    [System.Serializable]
    public abstract class BaseCommonLineInfo : RecordInfo
    {
        public BaseCommonLineInfo(RecordSchema schema) : base(schema) { }

        #region Property
        // 单据内码*
        [KeyProperty]
        public int DocEntry
        {
            get { return (this["DocEntry"]).ToInt(); }
            set { this["DocEntry"] = value; }
        }
        #endregion
    }
}
