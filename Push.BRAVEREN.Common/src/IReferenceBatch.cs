using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// A batch line is told apart by BatchObj, BatchKey and BaseEntry together, when uniqueness is
    /// required.
    /// </summary>
    public interface IReferenceBatch : IReferenceReadWrite
    {
        /// <summary>
        /// 基批次记录的单据类型（若有要求必须同时唯一）
        /// </summary>
        int BatchObj { get; }

        /// <summary>
        /// 基批次记录单据的Key值（若有要求必须同时唯一）
        /// </summary>
        int BatchKey { get; }

        /// <summary>
        /// 基批次的单据的基本的行号（若有要求必须同时唯一）
        /// </summary>
        int BaseEntry { get; }

        /// <summary>
        /// 数量（其总合就是价值）
        /// </summary>
        decimal Qty { get; set; }
    }
}
