using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Source document header; every field but DocNum is read-only.
    /// </summary>
    public interface IReferenceMainSource : IReferenceReadWrite
    {
        /// <summary>
        /// 源单据抬头Key
        /// </summary>
        int DocEntry { get; }

        /// <summary>
        /// 源单据分类编码
        /// 0     无分类
        /// 1     销售单据
        /// 2     采购单据
        /// 3     库存单据
        /// 4     生产单据
        /// 5     财务业务、凭证
        /// </summary>
        int DocKind { get; }

        /// <summary>
        /// 源单据内码=流水码
        /// </summary>
        int DocNum { get; set; }

        /// <summary>
        /// 源单据展示编号
        /// </summary>
        string DispNum { get; }

        /// <summary>
        /// 源单据类型编码
        /// （超过1000为出厂的标准单据，1000以内为保留缺少对应的单据类型）
        /// 多级单据用点连接如：系列订单抬头.明细
        /// </summary>
        int ObjType { get; }

        /// <summary>
        /// 源单据状态
        /// O 开启(表示可以继续引用)
        /// H 历史(表示引用完毕,OLAP中使用)
        /// E 完结(表示标记为关闭、终止、完结)
        /// F 冻结(表示受控引用，需要联系审核员或者管理员)
        /// C 已取消
        /// I 正去处理中(后台处理中还未提交前处于脏数据的状态)
        /// S 暂存为草稿单据
        /// Y 起诉过
        /// X 正在回顾中
        /// W 挂起
        /// A 已警告
        /// N 否定
        /// P 已请求
        /// R 受限请求决定
        /// L 受限
        /// K 是否挂起
        /// Q 等待处理/临时
        /// M 受控领取
        /// Z 归档
        /// V 变动申请
        /// B 受批准
        /// T 临时记录可删除
        /// D 已删除
        /// <see cref="DocStatusName"/>对应说明
        /// </summary>
        string DocStatus { get; }



    }
}
