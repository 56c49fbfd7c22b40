using System.Collections.Generic;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Public fields, not properties; Newtonsoft binds them by name all the same.
    /// </summary>
    public class OpFrequencyResponse
    {
        /// <summary>
        /// 输入的关键字
        /// </summary>
        public string queryNo;

        /// <summary>
        /// 操作码和操作名称数组信息
        /// </summary>
        public List<OpFrequencyBusiDataArrayResponse> busiDataArray;

    }
    /// <summary>
    /// One operation code with its name.
    /// </summary>
    public class OpFrequencyBusiDataArrayResponse
    {
        /// <summary>
        /// 操作码编码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 操作码名称
        /// </summary>
        public string name { get; set; }

    }
}
