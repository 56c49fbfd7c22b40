/*
 * Declares the permission codes, the remote API contracts and a few enums shared by the business
 * objects. Fn holds the string codes that the [Function] attributes on most interface methods
 * name, so each of those endpoints states its required permission next to its ApiGet or ApiPost
 * verb. IApiObject supplies identity metadata. IApiBaseData and IApiReleaseData build on it and on
 * IApiBaseComment, and the master and master-detail interfaces stack on IApiReleaseData, adding
 * per-document actions and batch Exec calls over PrimaryKey arrays. Draft, status and history
 * managers are separate interfaces, and the draft and release managers are reached through
 * ApiExternal properties.
 */
using Newtonsoft.Json;
using Push.Api2.Core;
using Push.Api2.Server;
using Push.Core;
using Push.Core.Caching;
using Push.Data;
using Push.Data.Server;
using SyraZo;
using Push.Utils;
using System;
using System.Collections.Generic;
using System.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Because info8 is dynamic, every member read or written on it is bound at runtime, so a
    /// misspelled member fails only when a handler runs, not at compile time; info75 and prop stay
    /// statically typed.
    /// </summary>
    public delegate void AIO75To8Action(dynamic info8, AIO75Info info75, AIO75InfoProp prop);

    #region Fn Util

    /// <summary>
    /// 功能编号
    /// </summary>
    public static class Fn
    {
        /// <summary>
        /// 保留功能【View Edit Delete AdvEdit】
        /// </summary>
        public const string View = "View";

        /// <summary>
        /// Edit gates creation and modification below: NewInfo, Clone, Insert, PartInsert, Update,
        /// PartUpdate, BuildFromEdi, the draft inserts and UpdateAttachment all require it.
        /// </summary>
        public const string Edit = "Edit";
        /// <summary>
        /// Delete gates both Delete and DeleteAndCopy, so DeleteAndCopy needs this code rather than
        /// Edit, even though it returns a TInfo.
        /// </summary>
        public const string Delete = "Delete";
        /// <summary>
        /// AdvEdit gates the confirm and submit transitions, the owner and document-date changes,
        /// their batch Exec forms, and IApiBaseStatus Open and Close.
        /// </summary>
        public const string AdvEdit = "AdvEdit";

        //客户端定义
        public const string Protected = "Protected";

        //单据控制【Print Export BarCode Approve Status】
        public const string Print = "Print";

        public const string Export = "Export";
        public const string BarCode = "BarCode";
        public const string Approve = "Approve";
        /// <summary>
        /// Status gates DocOpen, DocClose, LineOpen, LineClose and their Exec batch forms, whereas
        /// IApiBaseStatus.Open and Close use AdvEdit instead.
        /// </summary>
        public const string Status = "Status";
        //子单据功能【LineAdd LineEdit LineDel Split】
        public const string LineAdd = "LineAdd";

        /// <summary>
        /// LineAdd gates AppendLine, LineEdit gates UpdateLine, and LineDel gates both XLine and
        /// DeleteLine, so line changes are granted separately from header Edit.
        /// </summary>
        public const string LineEdit = "LineEdit";
        public const string LineDel = "LineDel";
        public const string Split = "Split";

        //高级控制【Logout Quality Release Finished Locked Transaction Cashflow Build Manage】
        public const string Logout = "Logout";

        public const string Quality = "Quality";
        public const string Release = "Release";
        public const string Finished = "Finished";
        /// <summary>
        /// Locked gates DocLocked, ExecLock, ExecUnLock and the history Lock and UnLock, so locking
        /// and unlocking share one permission.
        /// </summary>
        public const string Locked = "Locked";
        public const string Transaction = "Transaction";
        public const string Cashflow = "Cashflow";
        public const string Build = "Build";
        public const string Manage = "Manage";

        //附件功能【AttUpload AttRemove AttDownload AttPreview】
        public const string AttUpload = "AttUpload";

        public const string AttRemove = "AttRemove";
        public const string AttDownload = "AttDownload";
        public const string AttPreview = "AttPreview";
    }

    #endregion Fn Util

    #region 通用接口定义

    /// <summary>
    /// 带评论功能
    /// </summary>
    public interface IApiBaseComment
    {
        /// <summary>
        /// 获得评论列表
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        [ApiGet]
        [Function(Fn.View)]
        List<CmtShow> GetComments(string key);

        /// <summary>
        /// 添加评论，回复
        /// </summary>
        /// <param name="key"></param>
        /// <param name="conHtml"></param>
        /// <param name="replyToLineNum"></param>
        /// <param name="images"></param>
        /// <returns></returns>
        [ApiPost]
        [Function(Fn.View)]
        CmtShow AddComment(string key, string conHtml, int? replyToLineNum, string images);

        /// <summary>
        /// 删除评论
        /// </summary>
        /// <param name="key"></param>
        /// <param name="lineNum"></param>
        [ApiPost]
        [Function(Fn.View)]
        void DelComment(string key, int lineNum);

        /// <summary>
        /// 评论点赞/取消点赞
        /// </summary>
        /// <param name="key"></param>
        /// <param name="lineNum"></param>
        /// <param name="isLike"></param>
        [ApiPost]
        [Function(Fn.View)]
        void SetCmtLike(string key, int lineNum, string isLike);

        /// <summary>
        /// 评论微喜欢
        /// </summary>
        /// <param name="key"></param>
        /// <param name="lineNum"></param>
        /// <param name="isFav"></param>
        [ApiPost]
        [Function(Fn.View)]
        void SetCmtFav(string key, int lineNum, string isFav);
    }

    /// <summary>
    /// 业务通用接口
    /// </summary>
    public interface IApiBaseData<TInfo>: IApiObject, IApiBaseComment
       where TInfo : RecordInfo
    {
        #region Action

        [ApiPost]
        [Function(Fn.Edit)]
        TInfo NewInfo([ApiIgnorable] object p);

        [ApiPost]
        [Function(Fn.Edit)]
        TInfo Clone(object key);

        [ApiPost]
        [Function(Fn.Delete)]
        TInfo DeleteAndCopy(object key);

        #endregion Action

        #region Data

        /// <summary>
        /// Get is the only member of this interface exposed on both verbs; GetView returns an
        /// ActionResultView wrapper instead of ActionResult.
        /// </summary>
        [ApiPost]
        [ApiGet]
        [Function(Fn.View)]
        ActionResult<TInfo> Get(object key);

        [ApiPost]
        [Function(Fn.View)]
        ActionResultView<TInfo> GetView(object key);

        [ApiPost]
        [Function(Fn.Edit)]
        ActionResultKey Insert(TInfo info);

        /// <summary>
        /// Overloads Insert(TInfo): an argument whose static type is TInfo binds to the typed
        /// overload, while anything typed as object binds here.
        /// </summary>
        [ApiPost]
        [Function(Fn.Edit)]
        ActionResultKey Insert(object obj);

        /// <summary>
        /// PartInsert, Update and PartUpdate take an ActionData&lt;TInfo&gt; wrapper instead of a
        /// bare TInfo.
        /// </summary>
        [ApiPost]
        [Function(Fn.Edit)]
        ActionResultKey PartInsert(ActionData<TInfo> data);

        [ApiPost]
        [Function(Fn.Edit)]
        ActionResultKey Update(ActionData<TInfo> data);

        [ApiPost]
        [Function(Fn.Edit)]
        ActionResultKey PartUpdate(ActionData<TInfo> data);

        [ApiPost]
        [Function(Fn.Delete)]
        ActionResultKey Delete(object key);

        /// <summary>
        /// GetSupports and GetTableNum carry no Function attribute, unlike the actions around them.
        /// </summary>
        [ApiGet]
        Dictionary<string, bool> GetSupports();

        [ApiPost]
        TInfo GetTableNum(TInfo info);
        /// <summary>
        /// In this interface BuildFromEdi is ApiGet with a plain p; the IApiReleaseData version is
        /// ApiPost and marks p ApiIgnorable.
        /// </summary>
        [ApiGet]
        [Function(Fn.Edit)]
        TInfo BuildFromEdi(object p, string ediResultId);

        #endregion Data
    }

    /// <summary>
    /// 具备Release和Draft两个角色
    /// </summary>
    public interface IApiReleaseData<TInfo> : IApiObject, IApiBaseComment
       where TInfo : RecordInfo, ISupportRelease
    {
        #region Action

        [ApiPost]
        [Function(Fn.Edit)]
        TInfo NewInfo([ApiIgnorable] object p);

        [ApiPost]
        [Function(Fn.Edit)]
        TInfo Clone(object key);

        [ApiPost]
        [Function(Fn.Delete)]
        TInfo DeleteAndCopy(object key);

        [ApiPost]
        [Function(Fn.Edit)]
        TInfo BuildFromEdi([ApiIgnorable] object p, string ediResultId);

        #endregion Action

        #region Data

        /// <summary>
        /// Get and GetView are ApiGet only here, whereas IApiBaseData.Get also accepts POST.
        /// </summary>
        [ApiGet]
        [Function(Fn.View)]
        ActionResult<TInfo> Get(object key);

        [ApiGet]
        [Function(Fn.View)]
        ActionResultView<TInfo> GetView(object key);

        /// <summary>
        /// Saves through the released path return ActionReleaseKey, while DraftInsert and
        /// DraftPartInsert below return ActionResultKey.
        /// </summary>
        [ApiPost]
        [Function(Fn.Edit)]
        ActionReleaseKey Insert(TInfo info);

        [ApiPost]
        [Function(Fn.Edit)]
        ActionReleaseKey PartInsert(ActionData<TInfo> data);

        [ApiPost]
        [Function(Fn.Edit)]
        ActionReleaseKey Update(ActionData<TInfo> data);

        [ApiPost]
        [Function(Fn.Edit)]
        ActionReleaseKey PartUpdate(ActionData<TInfo> data);

        [ApiPost]
        [Function(Fn.Delete)]
        ActionReleaseKey Delete(object key);

        [ApiPost]
        [Function(Fn.Edit)]
        ActionResultKey DraftInsert(TInfo info);

        [ApiPost]
        [Function(Fn.Edit)]
        ActionResultKey DraftPartInsert(ActionData<TInfo> data);

        [ApiExternal]
        IApiDraftManager<TInfo> Draft { get; }

        [ApiExternal]
        IApiReleaseManager<TInfo> Release { get; }

        [ApiGet]
        Dictionary<string, bool> GetSupports();

        [ApiPost]
        TInfo GetTableNum(TInfo info);

        #endregion Data
    }

    /// <summary>
    /// 基本档案ActiveID接口
    /// </summary>
    public interface IApiBaseCommonMasterData<TInfo> : IApiReleaseData<TInfo>
       where TInfo : BaseCommonMasterInfo
    {
        #region Action Master

        /// <summary>
        /// Single-document transitions take a dynamic key and return ActionReleaseKey; only
        /// DocLocked also takes a PLockedInfo.
        /// </summary>
        [ApiPost]
        [Function(Fn.AdvEdit)]
        ActionReleaseKey DocConfirmed(dynamic key);

        [ApiPost]
        [Function(Fn.AdvEdit)]
        ActionReleaseKey DocSubmitted(dynamic key);

        [ApiPost]
        [Function(Fn.Locked)]
        ActionReleaseKey DocLocked(dynamic key, PLockedInfo pInfo);

        [ApiPost]
        [Function(Fn.Status)]
        ActionReleaseKey DocOpen(dynamic key);

        [ApiPost]
        [Function(Fn.Status)]
        ActionReleaseKey DocClose(dynamic key);

        /// <summary>
        /// UpdateAttachment, ChangeOwner and ChangeDocDate return ActionResultKey rather than
        /// ActionReleaseKey. GetChangeOwner and GetChangeDocDate return the same info types that
        /// ChangeOwner and ChangeDocDate take as chgInfo.
        /// </summary>
        [ApiPost]
        [Function(Fn.Edit)]
        ActionResultKey UpdateAttachment(dynamic key, string attachment);

        [ApiPost]
        [Function(Fn.AdvEdit)]
        ChangeOwnerInfo GetChangeOwner(dynamic key);

        [ApiPost]
        [Function(Fn.AdvEdit)]
        ChangeDocDateInfo GetChangeDocDate(dynamic key);

        [ApiPost]
        [Function(Fn.AdvEdit)]
        ActionResultKey ChangeOwner(dynamic key, ChangeOwnerInfo chgInfo);

        [ApiPost]
        [Function(Fn.AdvEdit)]
        ActionResultKey ChangeDocDate(dynamic key, ChangeDocDateInfo chgInfo);

        #endregion Action Master

        #region Exec Master

        /// <summary>
        /// Batch forms take a PrimaryKey array and return a single string. Y and N variants pair up
        /// for confirm and submit, as do Lock with UnLock and Open with Close.
        /// </summary>
        [ApiPost]
        [Function(Fn.AdvEdit)]
        string ExecDocConfirmedY(PrimaryKey[] keys);

        [ApiPost]
        [Function(Fn.AdvEdit)]
        string ExecDocConfirmedN(PrimaryKey[] keys);

        [ApiPost]
        [Function(Fn.AdvEdit)]
        string ExecDocSubmittedY(PrimaryKey[] keys);

        [ApiPost]
        [Function(Fn.AdvEdit)]
        string ExecDocSubmittedN(PrimaryKey[] keys);

        [ApiPost]
        [Function(Fn.Locked)]
        string ExecLock(PrimaryKey[] keys);

        [ApiPost]
        [Function(Fn.Locked)]
        string ExecUnLock(PrimaryKey[] keys);
        [ApiPost]
        [Function(Fn.Status)]
        string ExecDocOpen(PrimaryKey[] keys);

        [ApiPost]
        [Function(Fn.Status)]
        string ExecDocClose(PrimaryKey[] keys);

        #endregion Exec Master
    }

    /// <summary>
    /// 基本档案ActiveID接口
    /// </summary>
    public interface IApiBaseCommonMasterDetailsData<TInfo, TDInfo> : IApiBaseCommonMasterData<TInfo>, IApiReleaseData<TInfo>, IApiObject, IApiBaseComment
       where TInfo : BaseCommonMasterInfo, ICommonLineInfo<TDInfo>
       where TDInfo : BaseCommonLineInfo
    {
        #region Action Detail

        /// <summary>
        /// GetLineKey is ApiGet and carries no Function attribute.
        /// </summary>
        [ApiGet]
        string GetLineKey();

        [ApiPost]
        [Function(Fn.Edit)]
        TDInfo NewLine([ApiIgnorable] object p);

        [ApiPost]
        [Function(Fn.Edit)]
        TDInfo CloneLine(dynamic lineKey);

        #endregion Action Detail

        #region Data Detail

        /// <summary>
        /// GetDetails takes a header key and an ApiIgnorable line key and returns dynamic, all
        /// three dynamic, so the contract does not fix the result's shape.
        /// </summary>
        [ApiPost]
        [Function(Fn.View)]
        dynamic GetDetails(dynamic key, [ApiIgnorable] dynamic lineKey);

        [ApiPost]
        [Function(Fn.View)]
        ActionResult<TDInfo> GetLine(dynamic key);

        [ApiPost]
        [Function(Fn.View)]
        ActionResultView<TDInfo> GetLineView(dynamic key);

        /// <summary>
        /// GetLineViewLocal takes a TDInfo object instead of a key.
        /// </summary>
        [ApiPost]
        [Function(Fn.View)]
        ActionResultView<TDInfo> GetLineViewLocal(TDInfo lineInfo);

        [ApiPost]
        [Function(Fn.LineAdd)]
        ActionResultKey AppendLine(dynamic key, TDInfo lineInfo);

        [ApiPost]
        [Function(Fn.LineEdit)]
        ActionResultKey UpdateLine(dynamic key, TDInfo lineInfo);

        /// <summary>
        /// XLine and DeleteLine have identical signatures and both need LineDel.
        /// </summary>
        [ApiPost]
        [Function(Fn.LineDel)]
        ActionResultKey XLine(dynamic key, dynamic lineKey);

        [ApiPost]
        [Function(Fn.LineDel)]
        ActionResultKey DeleteLine(dynamic key, dynamic lineKey);
        [ApiPost]
        [Function(Fn.Status)]
        ActionResultKey LineOpen(dynamic key, dynamic lineKey);

        [ApiPost]
        [Function(Fn.Status)]
        ActionResultKey LineClose(dynamic key, dynamic lineKey);

        #endregion Data Detail

        #region Exec Detail

        [ApiPost]
        [Function(Fn.Status)]
        string ExecLineOpen(PrimaryKey[] keys);

        [ApiPost]
        [Function(Fn.Status)]
        string ExecLineClose(PrimaryKey[] keys);

        #endregion Exec Detail
    }

    /// <summary>
    /// 支持起草人，支持起草
    /// </summary>
    public interface IApiDraftManager<TInfo> where TInfo: RecordInfo, ISupportRelease
    {
        /// <summary>
        /// Draft-side operations take dynamic keys rather than object, and Get and GetView return
        /// the non-generic ActionResult.
        /// </summary>
        [ApiPost]
        [Function(Fn.Edit)]
        TInfo Clone(dynamic key);

        [ApiGet]
        [Function(Fn.View)]
        ActionResult Get(dynamic key);

        [ApiGet]
        [Function(Fn.View)]
        ActionResult GetView(dynamic key);

        [ApiPost]
        [Function(Fn.Edit)]
        ActionResultKey Update(ActionData<TInfo> data);

        [ApiPost]
        [Function(Fn.Edit)]
        ActionResultKey PartUpdate(ActionData<TInfo> data);

        [ApiPost]
        [Function(Fn.Delete)]
        ActionResultKey Delete(dynamic key);

        [ApiPost]
        [Function(Fn.Edit)]
        ActionReleaseKey ToDoc(dynamic key);

        [ApiPost]
        [Function(Fn.Edit)]
        ActionReleaseKey UpdateToDoc(ActionData<TInfo> data);

        [ApiPost]
        [Function(Fn.Edit)]
        ActionResultKey PartUpdateToDoc(ActionData<TInfo> data);
    }

    /// <summary>
    /// 支持单据开启、关闭功能
    /// </summary>
    public interface IApiBaseStatus<TInfo> where TInfo: RecordInfo, ISupportClosed
    {
        /// <summary>
        /// These need AdvEdit, unlike the master interface's DocOpen and DocClose.
        /// </summary>
        [ApiPost]
        [Function(Fn.AdvEdit)]
        ActionResultKey Open(dynamic key);

        [ApiPost]
        [Function(Fn.AdvEdit)]
        ActionResultKey Close(dynamic key);

        [ApiPost]
        [Function(Fn.AdvEdit)]
        string ExecOpen(PrimaryKey[] keys);

        [ApiPost]
        [Function(Fn.AdvEdit)]
        string ExecClose(PrimaryKey[] keys);
    }

    /// <summary>
    /// 支持历史快照功能
    /// </summary>
    public interface IApiHistoryManager<TInfo> where TInfo : RecordInfo, ISupportHistory
    {
        /// <summary>
        /// History actions are all declared GET. Reads need View, Lock and UnLock need Locked, and
        /// Delete needs Delete.
        /// </summary>
        [ApiGet]
        [Function(Fn.View)]
        ActionResult Get(dynamic key);

        /// <summary>
        /// GetHistories returns a raw DataTable; Compare takes the current TInfo plus a historyId
        /// and returns a list of HistoryCompareInfo.
        /// </summary>
        [ApiGet]
        [Function(Fn.View)]
        DataTable GetHistories(TInfo info);

        [ApiGet]
        [Function(Fn.View)]
        List<HistoryCompareInfo> Compare(TInfo info, int historyId);

        [ApiGet]
        [Function(Fn.Locked)]
        void Lock(int historyId, PLockedInfo pInfo);

        [ApiGet]
        [Function(Fn.Locked)]
        void UnLock(int historyId);

        [ApiGet]
        [Function(Fn.Delete)]
        void Delete(int historyId);
    }

    /// <summary>
    /// Inherited by IApiBaseData and IApiReleaseData, and through them by the master interfaces, so
    /// each of those objects reports its type, name, table, key names and code prefix; no method
    /// here has a Function attribute.
    /// </summary>
    public interface IApiObject
    {
        [ApiGet]
        int GetObjType();

        [ApiGet]
        string GetObjName();

        /// <summary>
        /// 最新版的主表名
        /// </summary>
        /// <returns></returns>
        [ApiGet]
        string GetTableName();

        /// <summary>
        /// Returns an array, so a key may consist of several names.
        /// </summary>
        [ApiGet]
        string[] GetKeyNames();

        [ApiGet]
        string GetBBCodePrefix();
    }

    #endregion 通用接口定义

    #region Enumeration

    /// <summary>
    /// Only 0, 1, 9, 11, 16 and 18 are set explicitly; the other members count up from the one
    /// before, so Int_Number is 2 and so on through Decimal_Duration at 7. Names match the
    /// HASH.DataType strings, so ToString() on a shared member yields that string.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// 空值
        /// </summary>
        Empty = 0,

        /// <summary>
        /// Int_01 整数 时间数据
        /// </summary>
        Int_Time = 1,

        /// <summary>
        /// Int_02 整数 数量数据
        /// </summary>
        Int_Number,

        /// <summary>
        /// Decimal_01 小数 数量小数
        /// </summary>
        Decimal_Quantity,

        /// <summary>
        /// Decimal_02 小数 价格小数
        /// </summary>
        Decimal_Price,

        /// <summary>
        /// Decimal_03 小数 金额小数
        /// </summary>
        Decimal_Money,

        /// <summary>
        /// Decimal_04 小数 平均值小数,折算率
        /// </summary>
        Decimal_Rate,

        /// <summary>
        /// Decimal_05 时长时间数据
        /// </summary>
        Decimal_Duration,

        /// <summary>
        /// Decimal_Percent has no explicit value, so it takes 8, right below DateTime_Date = 9;
        /// inserting another member before it would push it to 9 and duplicate DateTime_Date, which
        /// C# accepts without error.
        /// </summary>
        Decimal_Percent,

        /// <summary>
        /// DateTime_01 日期时间 日期类型
        /// </summary>
        DateTime_Date = 9,

        /// <summary>
        /// DateTime_02 日期时间 日期时间
        /// </summary>
        DateTime_DateTime,

        /// <summary>
        /// String_01 字符型 布尔型
        /// </summary>
        String_Bool = 11,
        /// <summary>
        /// String_Phone through String_FilePath continue from String_Bool = 11 as 12 to 15, exactly
        /// filling the gap before Long_FileSize = 16.
        /// </summary>
        String_Phone,
        String_EMail,
        String_Url,
        String_FilePath,

        /// <summary>
        /// Special 特殊类型 文件大小
        /// </summary>
        Long_FileSize = 16,

        /// <summary>
        /// Special 特殊类型 物理时间戳
        /// </summary>
        Long_DateTimeStamp,

        /// <summary>
        /// 长文本类型 附件（结构化文本）
        /// </summary>
        Clob_Attach = 18,

        /// <summary>
        /// 长文本类型 Html
        /// </summary>
        Clob_Html,

        /// <summary>
        /// 长文本类型 MarkDown
        /// </summary>
        Clob_MarkDown,

        /// <summary>
        /// Clob_Image, Clob_Inv and Clob_SAInv follow Clob_MarkDown (20) as 21, 22 and 23, with no
        /// explicit value to anchor them.
        /// </summary>
        Clob_Image,
        Clob_Inv,
        Clob_SAInv
    }

    /// <summary>
    /// 单据头行状态
    /// </summary>
    public enum DocInfoType
    {
        /// <summary>
        /// 主表
        /// </summary>
        Master,

        /// <summary>
        /// 行表
        /// </summary>
        Line,

        /// <summary>
        /// 行 A
        /// </summary>
        LineA,

        /// <summary>
        /// 行 B
        /// </summary>
        LineB,

        /// <summary>
        /// 未知
        /// </summary>
        Unknown
    }

    /// <summary>
    /// Valid is 0, so a DocRange field left unset reads as Valid.
    /// </summary>
    public enum DocRange
    {
        /// <summary>
        /// 仅有效值
        /// </summary>
        Valid,

        /// <summary>
        /// 包含空值
        /// </summary>
        Full
    }

    /// <summary>
    /// 字体样式
    /// </summary>
    public enum FontStyle
    {
        /// <summary>
        /// Each style is a distinct bit, so styles combine with bitwise OR: Bold | Underline is 1 +
        /// 4 = 5, and (style &amp; FontStyle.Italic) != 0 tests one; Regular, 0, means no bit is
        /// set.
        /// </summary>
        Regular = 0x0,

        //
        // 摘要:
        //     粗体文本。
        Bold = 0x1,

        //
        // 摘要:
        //     斜体文本。
        Italic = 0x2,

        //
        // 摘要:
        //     带下划线的文本。
        Underline = 0x4,

        //
        // 摘要:
        //     带删除线的文本。
        Strikeout = 0x8
    }

    #endregion Enumeration
}
