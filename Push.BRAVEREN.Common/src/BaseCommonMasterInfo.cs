/*
 * Abstract base for document header records, covering identity, status, dates, ownership, audit,
 * locking and comment summary columns. Each Property-marked value is read and written through the
 * RecordInfo indexer. The class carries the TimeStamp attribute and implements ITimeStamp through
 * a private field that sits outside that store; it also implements ISupportRelease and
 * ISupportLocked. GetDocDate is the one member that enforces a rule: when no document date is set
 * it throws a WarnException instead of returning null. DocEntry, DocKind, ObjType, PrnCount and
 * DraftKey convert through ToInt, while the other properties use direct casts.
 */
using System;
using Push.Data;
using Push.Data.Query;
using Push.Core;

namespace Push.BRAVEREN.Common
{
    [System.Serializable]
    [TimeStamp]
    public abstract class BaseCommonMasterInfo : RecordInfo, ISupportRelease, ITimeStamp, ISupportLocked
    {
        /// <summary>
        /// This is the only constructor, so every derived record class must pass its schema through
        /// it.
        /// </summary>
        public BaseCommonMasterInfo(RecordSchema schema) : base(schema) { }

        #region Property
        // 单据内码*
        [KeyProperty]
        public int DocEntry
        {
            // Read through ToInt rather than a cast, so the getter returns a plain int instead of
            // unboxing the stored object directly.
            get { return (this["DocEntry"]).ToInt(); }
            set { this["DocEntry"] = value; }
        }

        // 业务类型*
        [Property]
        public int DocKind
        {
            get { return this["DocKind"].ToInt(); }
            set { this["DocKind"] = value; }
        }

        // DocType对象类型
        [Property]
        public int ObjType
        {
            get { return this["ObjType"].ToInt(); }
            set { this["ObjType"] = value; }
        }

        // 单号*
        [Property]
        public string AbsID
        {
            // A direct string cast returns null for a null value but throws InvalidCastException
            // if the store holds a non-string value.
            get { return (string)(this["AbsID"]); }
            set { this["AbsID"] = value; }
        }

        // 审核状态*
        [Property]
        public string DocStatus
        {
            get { return (string)(this["DocStatus"]); }
            set { this["DocStatus"] = value; }
        }

        // 单据日期*
        [Property]
        public DateTime? DocDate
        {
            // A missing date stays null here. Callers that need a definite date should use
            // GetDocDate, which throws instead.
            get { return (DateTime?)(this["DocDate"]); }
            set { this["DocDate"] = value; }
        }

        // 打印次数*
        [Property]
        public int PrnCount
        {
            get { return this["PrnCount"].ToInt(); }
            set { this["PrnCount"] = value; }
        }

        // 已红冲
        [Property]
        public string IsConfirmed
        {
            get { return (string)(this["IsConfirmed"]); }
            set { this["IsConfirmed"] = value; }
        }

        // 已回写
        [Property]
        public string IsSubmitted
        {
            get { return (string)(this["IsSubmitted"]); }
            set { this["IsSubmitted"] = value; }
        }

        // 备注
        [Property]
        public string Remarks
        {
            get { return (string)(this["Remarks"]); }
            set { this["Remarks"] = value; }
        }

        // 附件
        [Property]
        [ExtraStorage("Push.BRAVEREN.Support.XmlEmbedProvider,Push.BRAVEREN.Support")]
        public string Attachment
        {
            // The attachment value goes through the provider named in the ExtraStorage attribute
            // above. That type name is a plain string the compiler cannot check, so it must match
            // the provider's full type name and assembly.
            get { return (string)(this["Attachment"]); }
            set { this["Attachment"] = value; }
        }

        // 草稿拾取密钥
        [Property]
        public int DraftKey
        {
            get { return (this["DraftKey"]).ToInt(); }
            set { this["DraftKey"] = value; }
        }

        // 草稿拾取Guid
        [Property]
        public string DraftGuid
        {
            get { return (string)(this["DraftGuid"]); }
            set { this["DraftGuid"] = value; }
        }

        /// <summary>
        /// Backs ITimeStamp.TimeStamp. As a plain field it has no Property mark and lies outside
        /// the indexed store, so it is separate from the DateTimeStamp column below.
        /// </summary>
        private long _timeStamp;
        /// <summary>
        /// Explicit implementation, so this value is reachable only through an ITimeStamp reference
        /// and not as a member of the class.
        /// </summary>
        long ITimeStamp.TimeStamp { get => _timeStamp; set => _timeStamp = value; }

        // 单据时间戳
        [Property]
        public Int64? DateTimeStamp
		{
			// Unboxing into Int64? needs a boxed long or null in the store. A boxed int would
			// throw InvalidCastException.
			get { return (Int64?)(this["DateTimeStamp"]); }
			set { this["DateTimeStamp"] = value; }
		}

        // 应用程序ID
        [Property]
        public string AppID
        {
            get { return (string)(this["AppID"]); }
            set { this["AppID"] = value; }
        }

        // 所属公司ID
        [Property]
        public string CorpID
        {
            get { return (string)(this["CorpID"]); }
            set { this["CorpID"] = value; }
        }

        // 所属人员ID
        [Property]
        public string OwnerID
        {
            // OwnerID, OwnerName and PurviewID are independent columns. Setting one does not
            // update the others.
            get { return (string)(this["OwnerID"]); }
            set { this["OwnerID"] = value; }
        }

        // 所属人员名称
        [Property]
        public string OwnerName
        {
            get { return (string)(this["OwnerName"]); }
            set { this["OwnerName"] = value; }
        }

        // 权限人员ID
        [Property]
        public string PurviewID
        {
            get { return (string)(this["PurviewID"]); }
            set { this["PurviewID"] = value; }
        }

        // 创建用户
        [Property]
        public string OpUserSign
        {
            get { return (string)(this["OpUserSign"]); }
            set { this["OpUserSign"] = value; }
        }

        // 创建用户
        [Property]
        public string OpUserName
        {
            get { return (string)(this["OpUserName"]); }
            set { this["OpUserName"] = value; }
        }

        // 创建日期
        [Property]
        public DateTime? OpDate
        {
            // The creation date and the time of day are stored in separate columns, as DateTime?
            // and int?, and each getter casts its own value.
            get { return (DateTime?)(this["OpDate"]); }
            set { this["OpDate"] = value; }
        }

        // 创建时间
        [Property]
        public int? OpTime
        {
            get { return (int?)(this["OpTime"]); }
            set { this["OpTime"] = value; }
        }

        // 更新人
        [Property]
        public string ChUserSign
        {
            get { return (string)(this["ChUserSign"]); }
            set { this["ChUserSign"] = value; }
        }

        // 更新人
        [Property]
        public string ChUserName
        {
            get { return (string)(this["ChUserName"]); }
            set { this["ChUserName"] = value; }
        }

        // 更新日期
        [Property]
        public DateTime? ChDate
        {
            get { return (DateTime?)(this["ChDate"]); }
            set { this["ChDate"] = value; }
        }

        // 更新时间
        [Property]
        public int? ChTime
        {
            get { return (int?)(this["ChTime"]); }
            set { this["ChTime"] = value; }
        }

        // 被锁定
        [Property]
        public string Locked
        {
            // The lock flag and its user, date and notes are separate columns. These properties do
            // no cross-checks, so keeping them consistent is left to callers.
            get { return (string)(this["Locked"]); }
            set { this["Locked"] = value; }
        }

        // 锁定人
        [Property]
        public string LockUserSign
        {
            get { return (string)(this["LockUserSign"]); }
            set { this["LockUserSign"] = value; }
        }

        // 锁定人
        [Property]
        public string LockUserName
        {
            get { return (string)(this["LockUserName"]); }
            set { this["LockUserName"] = value; }
        }

        // 锁定日期
        [Property]
        public DateTime? LockDate
        {
            get { return (DateTime?)(this["LockDate"]); }
            set { this["LockDate"] = value; }
        }

        // 锁定原因
        [Property]
        public string LockNotes
        {
            get { return (string)(this["LockNotes"]); }
            set { this["LockNotes"] = value; }
        }

        // 评论
        [Property]
        public string Comment
        {
            // The comment summary columns repeat those of BaseCommentInfo, because this class
            // derives from RecordInfo directly and cannot inherit them too.
            get { return (string)(this["Comment"]); }
            set { this["Comment"] = value; }
        }

        // 评论数
        [Property]
        public int? CmtCount
        {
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

        #region Method
        /// <summary>
        /// Returns the document date, or throws WarnException with a message looked up through R.G
        /// when DocDate is null. Use it instead of DocDate.Value wherever a missing date should
        /// reach the user as a warning rather than an InvalidOperationException.
        /// </summary>
        public DateTime GetDocDate()
        {
            if (DocDate == null)
            {
                throw new WarnException(1150017, R.G(115017001));
            }
            return DocDate.Value;
        }
        #endregion

        #region ISupportRelease 成员

        /// <summary>
        /// The explicit ISupportRelease members forward to RecordInfo's own KeyTitle and
        /// PrimaryKey, so the interface view returns the record's base values.
        /// </summary>
        string ISupportRelease.KeyTitle
        {
            get { return base.KeyTitle; }
        }

        PrimaryKey ISupportRelease.PrimaryKey
        {
            get { return base.PrimaryKey; }
        }

        #endregion
    }
}
