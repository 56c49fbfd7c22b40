/*
 * Abstract record base that adds the comment summary columns: the comment text, a count, and the
 * latest commenter's ID, name, date, time and timestamp. Each getter is a direct cast over the
 * RecordInfo indexer. The stored object must therefore already be of the target type or null, and
 * any other type makes the getter throw InvalidCastException.
 */
using System;
using Push.Data;
using Push.Data.Query;

namespace Push.BRAVEREN.Common
{
    [System.Serializable]
    public abstract class BaseCommentInfo : RecordInfo
    {
        public BaseCommentInfo(RecordSchema schema) : base(schema) { }

        #region Property
        // 评论*
        [Property]
        public string Comment
        {
            get { return (string)(this["Comment"]); }
            set { this["Comment"] = value; }
        }

        // 评论数
        [Property]
        public int? CmtCount
        {
            // Unboxing into int? works for a boxed int or for null. A boxed long or decimal would
            // throw.
            get { return (int?)(this["CmtCount"]); }
            set { this["CmtCount"] = value; }
        }

        // 最近评论人ID
        [Property]
        public string CmtUserSign
        {
            get { return (string)(this["CmtUserSign"]); }
            set { this["CmtUserSign"] = value; }
        }

        // 最近评论人名称
        [Property]
        public string CmtUserName
        {
            get { return (string)(this["CmtUserName"]); }
            set { this["CmtUserName"] = value; }
        }

        // 最近评论日期
        [Property]
        public DateTime? CmtDate
        {
            get { return (DateTime?)(this["CmtDate"]); }
            set { this["CmtDate"] = value; }
        }

        // 最近评论时间
        [Property]
        public int? CmtTime
        {
            get { return (int?)(this["CmtTime"]); }
            set { this["CmtTime"] = value; }
        }

        // 最近评论时间戳
        [Property]
        public Int64? CmtDateTimeStamp
		{
			get { return (Int64?)(this["CmtDateTimeStamp"]); }
			set { this["CmtDateTimeStamp"] = value; }
		}
        #endregion
    }
}
