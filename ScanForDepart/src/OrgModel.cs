namespace ScanForDepart
{
    /// <summary>
    /// 网点存储
    /// </summary>
    public class OrgModel
    {
        /// <summary>
        /// 网点代码
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 网点名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 网点类型
        /// </summary>
        public string OrgType { get; set; }
    }
}
