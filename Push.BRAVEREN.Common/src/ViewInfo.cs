/*
 * Groups into one immutable object a record, a protection flag, and the rule and extension
 * metadata that apply to it.
 */
namespace Push.BRAVEREN.Common
{
    using Push.Data;
    using Push.Data.Mapping;

    /// <summary>
    /// 视图数据
    /// </summary>
    public sealed class ViewInfo
    {
        /// <summary>
        /// Arguments are stored as given with no null checks, and no property can be reassigned
        /// afterwards.
        /// </summary>
        public ViewInfo(RecordInfo data, bool hasProtected, ViewRule rule, ViewExtend extend)
        {
            this.Data = data;
            this.HasProtected = hasProtected;
            this.Rule = rule;
            this.Extend = extend;
        }
        /// <summary>
        /// 数据
        /// </summary>
        public RecordInfo Data { get; }
        /// <summary>
        /// 保护
        /// </summary>
        public bool HasProtected { get; }
        /// <summary>
        /// 规则
        /// </summary>
        public ViewRule Rule { get; }
        /// <summary>
        /// 扩展
        /// </summary>
        public ViewExtend Extend { get; }
    }
}
