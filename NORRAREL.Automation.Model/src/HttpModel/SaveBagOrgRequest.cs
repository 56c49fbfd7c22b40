namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 保存虚拟包签的组织名称与代码
    /// </summary>
    public class SaveBagOrgRequest
    {
        /// <summary>
        /// The lower-case names are the JSON field names when serialized, so keep their spelling.
        /// </summary>
        public string orgCode { get; set; }
        public string orgName { get; set; }
        //科室代码（分拣标识码）
        public string extend1 { get; set; }
        /// <summary>
        /// extend2 and extend3 carry no stated meaning here.
        /// </summary>
        public string extend2 { get; set; }
        public string extend3 { get; set; }
    }
}
