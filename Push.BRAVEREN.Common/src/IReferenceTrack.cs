using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Direct parent of a line, which can differ from the base document further up the chain.
    /// </summary>
    public interface IReferenceTrack
    {
        /// <summary>
        /// 直接上级引用单据传递区分（通常自编号）
        /// </summary>
        string SourRef { get; set; }

        /// <summary>
        /// 直接上级引用单据类型（超过1000为出厂的标准单据，1000以内为保留缺少对应的单据类型）
        /// <see cref="SBOObjectTypes"/>
        /// </summary>
        int SourType { get; set; }

        /// <summary>
        /// 直接上级引用单据抬头编号=实际存在的Key值
        /// </summary>
        int SourEntry { get; set; }

        /// <summary>
        /// 直接上级引用单据分类
        /// </summary>
        int SourDocKind { get; set; }

        /// <summary>
        /// 直接上级引用单据展示编号
        /// </summary>
        string SourDispNum { get; set; }

        /// <summary>
        /// 直接上级引用单据明细记录ID，用于重复折分引用
        /// </summary>
        int SourLineNum { get; set; }

    }
}
