using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// ToExport returns the object used for export.
    /// </summary>
    public interface ISupportImport
    {
        /// <summary>
        /// 可导出
        /// </summary>
        /// <returns></returns>
        object ToExport();
    }
}
