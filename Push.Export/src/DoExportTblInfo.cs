namespace Push.Export
{
    /// <summary>
    /// 表信息
    /// </summary>
    public class DoExportTblInfo
    {
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 表描述
        /// </summary>
        public string TableDesc { get; set; }

        /// <summary>
        /// 是否需要拆分
        /// </summary>
        public bool UseSplit { get; set; }

        /// <summary>
        /// 表字段信息
        /// </summary>
        public DoExportTblFieldInfo[] Fields { get; set; }
    }
}
