using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Follow-up line that carries its source header, its source line and its base document in one
    /// record.
    /// </summary>
    public interface IReferenceForward : IReferenceReadWrite, IReferenceOverview
    {
        #region 源抬头对象信息

        /// <summary>
        /// 源单据抬头Key
        /// </summary>
        int DocEntry { get; set; }

        /// <summary>
        /// 源单据表类型ID
        /// ""    默认主表
        /// "TRAN_RF_D" 逆向-回退主表
        /// </summary>
        string TableID { get; set; }

        /// <summary>
        /// 源单据分类编码
        /// 0     无分类
        /// 1     销售单据
        /// 2     采购单据
        /// 3     库存单据
        /// 4     生产单据
        /// 5     财务业务、凭证
        /// </summary>
        int DocKind { get; set; }

        /// <summary>
        /// 源单据内码=流水码
        /// </summary>
        int DocNum { get; set; }

        /// <summary>
        /// 源单据展示编号
        /// </summary>
        string DispNum { get; set; }

        /// <summary>
        /// 源单据类型编码
        /// （超过1000为出厂的标准单据，1000以内为保留缺少对应的单据类型）
        /// 多级单据用点连接如：系列订单抬头.明细
        /// </summary>
        int ObjType { get; set; }
        #endregion

        #region 源明细行对象信息
        /// <summary>
        /// 源明细行行号
        /// </summary>
        int LineNum { get; set; }
        #endregion

        #region 基对象信息
        /// <summary>
        /// 引用单据传递记录区分（通常自编号）
        /// </summary>
        string BaseRef { get; set; }

        /// <summary>
        /// 基对象类型：为单据类型的极简代号（《1, O》标准码，禁止将其两位视为类别编码）
        /// 此代码非常小，FindModel使用遍历查询，无法使用UniqueKey或PK
        /// </summary>
        int BaseType { get; set; }

        /// <summary>
        /// 上级单据抬头编号=实际存在的Key值
        /// 源BaseEntry,复制操作时无法直接读取源记录的信息不能复写
        /// </summary>
        int BaseEntry { get; set; }

        /// <summary>
        /// 上级单据分类ID
        /// </summary>
        int BaseDocKind { get; set; }

        /// <summary>
        /// 上级单据展示编号
        /// </summary>
        string BaseDispNum { get; set; }

        /// <summary>
        /// 上级单据明细记录ID，用于重复折分引用
        /// </summary>
        int BaseLineNum { get; set; }
        #endregion

        /// <summary>
        /// 折分基础数量
        /// </summary>
        decimal SplitQty { get; set; }

        /// <summary>
        /// 折分备注信息
        /// </summary>
        string FreeTxt { get; set; }

        /// <summary>
        /// 明细记录引用状态
        /// O 开启
        /// L 受限
        /// E 完结
        /// F 冻结
        /// D 删除
        /// B 变更/锁定
        /// S 注释挂起
        /// A 已警告/冻结挂起
        /// Q 等待处理/临时
        /// M 受控领取
        /// C 已取消
        /// V 变动申请
        /// I 正去处理中
        /// T 临时记录可删除
        /// K 是否挂起
        /// H 历史
        /// R 受限请求决定
        /// P 已请求
        /// W 挂起
        /// N 否定
        /// Y 有毒的
        /// X 否决
        /// </summary>
        string LineStatus { get; set; }

    }
}
