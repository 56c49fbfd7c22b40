using Push.Data;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 用于扩展行
    /// </summary>
    public interface ISupportXLine
    {
        /// <summary>
        /// Line status is a one-letter code.
        /// </summary>
        string LineStatus { get; set; }

        /// <summary>
        /// 计算扩展
        /// </summary>
        void CalcXLine();
    }
}
