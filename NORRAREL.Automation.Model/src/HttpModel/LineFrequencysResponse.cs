using System.Collections.Generic;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Lines or districts for a query; extend1 holds the vehicle kind as "0", "1" or "2".
    /// </summary>
    public class LineFrequencysResponse
    {
        /// <summary>
        /// 输入的关键字
        /// </summary>
        public string queryNo { get; set; }
        /// <summary>
        /// 目的网点
        /// </summary>
        public string nextOrgCode { get; set; }
        /// <summary>
        /// 目的网点名称
        /// </summary>
        public string nextOrgCodeName { get; set; }
        /// <summary>
        /// 扩展字段1(车辆类型,"1"火车，"2"飞机，"0"汽车)
        /// </summary>
        public string extend1 { get; set; }
        /// <summary>
        /// 班次和区部包含数组信息
        /// </summary>
        public List<LineFrequencysBusiDataArrayResponse> busiDataArray { get; set; }
    }
    /// <summary>
    /// Entry holding a line or district code and its name.
    /// </summary>
    public class LineFrequencysBusiDataArrayResponse
    {
        /// <summary>
        /// 线路或区部编码
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// 线路或区部名称
        /// </summary>
        public string value { get; set; }
    }
}
