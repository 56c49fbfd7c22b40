using System.Collections.Generic;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Direction types for a queried number, as key and value pairs.
    /// </summary>
    public class IoTypesResponse
    {
        /// <summary>
        /// 输入的关键字
        /// </summary>
        public string queryNo { get; set; }

        /// <summary>
        /// 进出港类型数组信息
        /// </summary>
        public List<IoTypesBusiDataArrayResponse> busiDataArray { get; set; }
    }
    /// <summary>
    /// One direction type; "extend" is unused.
    /// </summary>
    public class IoTypesBusiDataArrayResponse
    {
        /// <summary>
        /// 进出港类型编码
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// 进出港类型名称
        /// </summary>
        public string value { get; set; }
        /// <summary>
        /// 暂时不用
        /// </summary>
        public string extend { get; set; }
    }
}
