using System.Collections.Generic;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 根据车辆编码查询可配置网点应答模型
    /// </summary>
    public class GetNextOrgCodeByCarCodeResponse
    {
        /// <summary>
        /// 目的地列表数组
        /// </summary>
        public List<NextOrgList> busiDataArray { get; set; }
    }
    /// <summary>
    /// One destination entry in busiDataArray; key order in JSON does not matter for binding.
    /// </summary>
    public class NextOrgList
    {
        /// <summary>
        /// 目的地网点编码
        /// </summary>
        public string endOrgCode { get; set; }
        /// <summary>
        /// 备用3
        /// </summary>
        public string extend3 { get; set; }
        /// <summary>
        /// 备用2
        /// </summary>
        public string extend2 { get; set; }
        /// <summary>
        /// 备用1
        /// </summary>
        public string extend1 { get; set; }
        /// <summary>
        /// 目的网点名称
        /// </summary>
        public string endOrgName { get; set; }
    }
}
