namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 查询部门信息
    /// </summary>
    public class GetOrgInfoRequest
    {
        //目的地名称
        public string queryValue { get; set; }
        //查询方式
        public string queryType { get; set; }
        //查询视图
        public string viewType { get; set; }
        //中心代码
        public string extend1 { get; set; }
        //网点代码
        public string extend2 { get; set; }
        /// <summary>
        /// Property names are serialized as written, so renaming any of them changes the JSON field
        /// name sent.
        /// </summary>
        public string extend3 { get; set; }
    }
}
