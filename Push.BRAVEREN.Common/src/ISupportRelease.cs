using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// A record that goes through release: DocStatus sets where it stands, and DraftKey and
    /// DraftGuid point at its draft.
    /// </summary>
    public interface ISupportRelease
    {
        int ObjType { get; }

        string KeyTitle { get; }

        PrimaryKey PrimaryKey { get; }

        /// <summary>
        /// 草稿单的主键
        /// </summary>
        int DraftKey { get; set; }

        /// <summary>
        /// 草稿GUID
        /// </summary>
        string DraftGuid { get; set; }

        /// <summary>
        /// 文档状态
        /// O 开启(表示审核通过EXEC)
        /// W 等待(表示需要审核,PROG)
        /// N 否定(表示拒绝通过RJCT)
        /// S 暂存为草稿单据(NEW/DRAFT)
        /// Y 起诉过(JDGD/JDRF)
        /// X 正在回顾中(SENDBACK)
        /// H 历史(表示引用完毕,OLAP中使用)
        /// E 完结(表示标记为关闭、终止、完结)
        /// F 冻结(表示受控冻结，需要联系审核员或者管理员)
        /// L 受限(表示通过工作流轨迹受限无法搜索到的结果，请点击工作流轨迹查看)
        /// K 是否挂起(可用户自己决定选用)
        /// P 已请求(表示审核员接受工作流审查)
        /// R 受限请求决定(表示用户接受审查状态，做最后确认)
        /// C 已取消(表示手动停止工作流)
        /// Q 临时请求修改(RQCQ/RQNQ/RQBQ/REOQ)
        /// M 受控领取(CTRM)
        /// Z 归档(表示管控提交保存)
        /// V 变动申请(表示请求变动)
        /// I 正去处理中(后台处理中还未提交前处于脏数据的状态)
        /// B 受批准单据
        /// A 已警告单据,具有风险以及安全隐患
        /// T 临时记录可删除
        /// D 已删除记录
        /// Z 归档
        /// <see cref="DocStatus"/>对应说明
        /// </summary>
        string DocStatus { get; set; }
    }
}
