using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Read-only source line; AbsID joins LineNum and InfoType.
    /// </summary>
    public interface IReferenceSource : IReferenceReadWrite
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
        /// 源明细行行号
        /// </summary>
        int LineNum { get; }

        /// <summary>
        /// 信息类型(决定分摊细节)
        /// </summary>
        DocInfoType InfoType { get; }

        /// <summary>
        /// AbsId,
        /// SampleAbsID
        /// ValueA=LineNum
        /// ValueB=InfoType
        /// </summary>
        string AbsID { get; }
    }
}
