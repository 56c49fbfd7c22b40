/*
 * Column-name constants, each equal to its own name, plus fill methods that stamp audit and status
 * values onto a RecordInfo. Every fill method writes a column only when info.Schema reports it, so
 * one method serves tables holding any subset of these columns and absent columns are skipped
 * silently. User values come from SessionUser.GetCurrent and date and time from Helper.NowDate and
 * Helper.NowTime at the moment of the call. The constants are public static and writable, so
 * assigning one changes the column name used by every method here and by ExtendFactory.
 */
using Push.Data;
using Push.Data.Mapping;
using Push.Utils;

namespace Push.BRAVEREN.Common
{
    public class SystemFields
    {
        /// <summary>
        /// 填充创建信息
        /// </summary>
        /// <param name="info">数据行</param>
        public static void FillOp(RecordInfo info)
        {
            // The business organisation is filled only when the column exists and its current
            // value is empty, so a value the caller set beforehand is kept.
            if (info.Schema.Exists(SOrgID) && VHelper.ToString(info[SOrgID]).IsEmpty())
            {
                // SysData.Variables is read once and supplies both organisation ids.
                Variables variables = SysData.Variables;
                info[SOrgID] = variables.SOrgID;
                // SLegalID is set only inside this branch, so it is overwritten exactly when the
                // organisation was blank and otherwise left untouched, even if it is itself empty.
                if (info.Schema.Exists(SLegalID))
                {
                    info[SLegalID] = variables.SLegalID;
                }
            }
            // The current session user is fetched on each call; ClientID, UserSign and UserName
            // below are all read from this one object.
            SessionUser user = SessionUser.GetCurrent();
            // AppID receives the session's client id, not a value taken from the record.
            if (info.Schema.Exists(AppID))
            {
                info[AppID] = user.ClientID;
            }
            // Sign and name are written whenever the columns exist, so calling FillOp again on a
            // saved record replaces the original creator.
            if (info.Schema.Exists(OpUserSign))
            {
                info[OpUserSign] = user.UserSign;
            }
            // Sign and name come from the same user object, so they always describe the same
            // person.
            if (info.Schema.Exists(OpUserName))
            {
                info[OpUserName] = user.UserName;
            }
            // Date and time come from two separate properties into two columns, the OpDate and
            // OpTime pair that ExtendFactory.OpData formats together.
            if (info.Schema.Exists(OpDate))
            {
                info[OpDate] = Helper.NowDate;
            }
            if (info.Schema.Exists(OpTime))
            {
                info[OpTime] = Helper.NowTime;
            }
        }
        /// <summary>
        /// 填充创建信息（不含业务组织）
        /// </summary>
        /// <param name="info">数据行</param>
        public static void FillOpUnSOrg(RecordInfo info)
        {
            // Same stamping as FillOp without the organisation step, so SOrgID and SLegalID keep
            // whatever the record already holds.
            SessionUser user = SessionUser.GetCurrent();
            if (info.Schema.Exists(AppID))
            {
                info[AppID] = user.ClientID;
            }
            if (info.Schema.Exists(OpUserSign))
            {
                info[OpUserSign] = user.UserSign;
            }
            if (info.Schema.Exists(OpUserName))
            {
                info[OpUserName] = user.UserName;
            }
            if (info.Schema.Exists(OpDate))
            {
                info[OpDate] = Helper.NowDate;
            }
            if (info.Schema.Exists(OpTime))
            {
                info[OpTime] = Helper.NowTime;
            }
        }
        /// <summary>
        /// 填充修改信息
        /// </summary>
        /// <param name="info">数据行</param>
        public static void FillCh(RecordInfo info)
        {
            // Writes only the Ch columns; creator columns and AppID are left as they were, so
            // creator data survives edits.
            SessionUser user = SessionUser.GetCurrent();
            if (info.Schema.Exists(ChUserSign))
            {
                // A record with none of the Ch columns is left unchanged, so calling FillCh on it
                // has no effect.
                info[ChUserSign] = user.UserSign;
            }
            if (info.Schema.Exists(ChUserName))
            {
                info[ChUserName] = user.UserName;
            }
            // Change date and time are overwritten on every call.
            if (info.Schema.Exists(ChDate))
            {
                info[ChDate] = Helper.NowDate;
            }
            if (info.Schema.Exists(ChTime))
            {
                info[ChTime] = Helper.NowTime;
            }
        }
        /// <summary>
        /// 填充关闭信息
        /// </summary>
        /// <param name="info">数据行</param>
        public static void FillClose(RecordInfo info)
        {
            // Closing records the date and sets the flag to the string "Y", not a boolean, so the
            // column has to accept that text.
            if (info.Schema.Exists(ClDate))
            {
                info[ClDate] = Helper.NowDate;
            }
            // IsClose is written even when ClDate is absent, and the other way round; each column
            // is handled on its own.
            if (info.Schema.Exists(IsClose))
            {
                info[IsClose] = "Y";
            }
        }
        /// <summary>
        /// 填充打开信息
        /// </summary>
        /// <param name="info">数据行</param>
        public static void FillOpen(RecordInfo info)
        {
            // Reopening clears the close date to null and sets the flag to "N", undoing exactly
            // the two columns FillClose writes.
            if (info.Schema.Exists(ClDate))
            {
                info[ClDate] = null;
            }
            if (info.Schema.Exists(IsClose))
            {
                info[IsClose] = "N";
            }
        }
        /// <summary>
        /// 业务组织
        /// </summary>
        public static string SOrgID = nameof(SOrgID);
        /// <summary>
        /// 合同组织
        /// </summary>
        public static string SLegalID = nameof(SLegalID);
        /// <summary>
        /// 应用ID
        /// </summary>
        public static string AppID = nameof(AppID);
        /// <summary>
        /// 数据中心
        /// </summary>
        public static string CorpID = nameof(CorpID);
        /// <summary>
        /// 创建人登录账户
        /// </summary>
        public static string OpUserSign = nameof(OpUserSign);
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public static string OpUserName = nameof(OpUserName);
        /// <summary>
        /// 创建日期
        /// </summary>
        public static string OpDate = nameof(OpDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public static string OpTime = nameof(OpTime);
        /// <summary>
        /// 修改人登录账户
        /// </summary>
        public static string ChUserSign = nameof(ChUserSign);
        /// <summary>
        /// 修改人姓名
        /// </summary>
        public static string ChUserName = nameof(ChUserName);
        /// <summary>
        /// 修改日期
        /// </summary>
        public static string ChDate = nameof(ChDate);
        /// <summary>
        /// 修改时间
        /// </summary>
        public static string ChTime = nameof(ChTime);
        /// <summary>
        /// 关闭日期
        /// </summary>
        public static string ClDate = nameof(ClDate);
        /// <summary>
        /// 关闭标识
        /// </summary>
        public static string IsClose = nameof(IsClose);
        /// <summary>
        /// 单据标识
        /// </summary>
        public static string ObjType = nameof(ObjType);
        /// <summary>
        /// 草稿单键
        /// </summary>
        public static string DraftKey = nameof(DraftKey);
        /// <summary>
        /// 草稿单标识
        /// </summary>
        public static string DraftGuid = nameof(DraftGuid);
        /// <summary>
        /// 日志实例
        /// </summary>
        public static string LogInstanc = nameof(LogInstanc);
        /// <summary>
        /// 日期时间标记
        /// </summary>

        public static string DateTimeStamp = nameof(DateTimeStamp);
        /// <summary>
        /// 所属人用户ID
        /// </summary>
        public static string OwnerID = nameof(OwnerID);
        /// <summary>
        /// 所属人用户姓名
        /// </summary>
        public static string OwnerName = nameof(OwnerName);
        /// <summary>
        /// 授权Code
        /// </summary>
        public static string PurviewID = nameof(PurviewID);
        /// <summary>
        /// 锁定标记
        /// </summary>
        public static string Locked = nameof(Locked);

        /// <summary>
        /// 锁定用户
        /// </summary>
        public static string LockUserSign = nameof(LockUserSign);
        /// <summary>
        /// 锁定用户
        /// </summary>
        public static string LockUserName = nameof(LockUserName);
        /// <summary>
        /// 锁定日期
        /// </summary>
        public static string LockDate = nameof(LockDate);
        /// <summary>
        /// 锁定备注
        /// </summary>
        public static string LockNotes = nameof(LockNotes);

        /// <summary>
        /// 审批状态
        /// </summary>
        public static string WddStatus = nameof(WddStatus);
        /// <summary>
        /// 单据状态
        /// </summary>
        public static string DocStatus = nameof(DocStatus);
        /// <summary>
        /// 明细状态
        /// </summary>
        public static string LineStatus = nameof(LineStatus);
        /// <summary>
        /// 确认标记
        /// </summary>
        public static string IsConfirmed = nameof(IsConfirmed);
        /// <summary>
        /// 提交标记
        /// </summary>
        public static string IsSubmitted = nameof(IsSubmitted);
        /// <summary>
        /// 审批Guid
        /// </summary>
        public static string Approved = nameof(Approved);
        /// <summary>
        /// 审批人标记
        /// </summary>
        public static string ApprovedBy = nameof(ApprovedBy);
        /// <summary>
        /// 审批日期
        /// </summary>
        public static string ApprovedDate = nameof(ApprovedDate);
        /// <summary>
        /// 审批次数
        /// </summary>
        public static string ApprovedCount = nameof(ApprovedCount);

        /// <summary>
        /// 单据票据条码
        /// </summary>
        public static string ExpandID = nameof(ExpandID);
        /// <summary>
        /// 单据内部号
        /// </summary>
        public static string DocEntry = nameof(DocEntry);
        /// <summary>
        /// 单据明细内部号
        /// </summary>
        public static string LineNum = nameof(LineNum);
        /// <summary>
        /// 单据编号
        /// </summary>
        public static string DocNum = nameof(DocNum);
        /// <summary>
        /// 显示单据编号
        /// </summary>
        public static string DispNum = nameof(DispNum);
        /// <summary>
        /// 单据日期
        /// </summary>
        public static string DocDate = nameof(DocDate);
        /// <summary>
        /// 单据唯一标记
        /// </summary>
        public static string DocUID = nameof(DocUID);
        /// <summary>
        /// 往来方标记
        /// </summary>
        public static string CrdID = nameof(CrdID);
        /// <summary>
        /// 往来方名称
        /// </summary>
        public static string CrdName = nameof(CrdName);
        /// <summary>
        /// 业务伙伴
        /// </summary>
        public static string AbsID = nameof(AbsID);
        /// <summary>
        /// 我自提标记
        /// </summary>
        public static string SelfPay = nameof(SelfPay);

        //附件Key
        public static string Attachment = nameof(Attachment);
        //发布编号
        public static string ReleaseKey = nameof(ReleaseKey);

        //原单的Entry
        public static string OrigEntry = nameof(OrigEntry);

        //是否修订版PO
        public static string IsRevisionPo = nameof(IsRevisionPo);
    }
}
