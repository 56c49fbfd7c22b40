using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Target line: source fields are read-only, and the base fields and IsComplex can be written.
    /// </summary>
    public interface IReferenceTarget : IReferenceReadWrite
    {
        #region 源对象信息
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
        /// 源明细行行号
        /// </summary>
        int LineNum { get; }

        /// <summary>
        /// 信息类型(决定分摊细节)
        /// </summary>
        DocInfoType InfoType { get; }

        /// <summary>
        /// Built from LineNum and InfoType, as on IReferenceSource.
        /// </summary>
        string AbsID { get; }
        #endregion

        #region 基对象信息
        /// <summary>
        /// 引用单据传递记录区分（通常自编号）
        /// </summary>
        string BaseRef { get; set; }

        /// <summary>
        /// 对应基对象类型上层默认的流程码
        /// </summary>
        int BaseTypeD { get; set; }

        /// <summary>
        /// 基对象类型：为单据类型的极简代号（《1, O》标准码，禁止将其两位视为类别编码）
        /// 此代码非常小，FindModel使用遍历查询，无法使用UniqueKey或PK
        /// </summary>
        int BaseType { get; set; }

        /// <summary>
        /// 上级单据抬头编号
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
        /// 复合标记(数量引用下不用折分硬性引用,复合引用公式只用复合标记修正)
        /// 0/""  默认不处理
        /// 1/"M" 是否主产品
        /// 2/"S" 是否次产品
        /// 3/"X" 是否副产品
        /// 4/"Y" 是否投料
        /// 5/"打包":表示当前记录不用折分
        /// </summary>
        string IsComplex { get; set; }

        /// <summary>
        /// 汇总源单据状态
        /// </summary>
        void FillOverview(IReferenceOverview overview);
    }
}
