namespace Push.Export
{
    /// <summary>
    /// MsSql设置信息
    /// </summary>
    public class MsSqlSetInfo
    {
        public string DbServer { get; set; }

        public string DbUser { get; set; }

        public string DbPassword { get; set; }

        /// <summary>
        /// Folder on the SQL Server machine that takes the new database's mdf/ldf files.
        /// </summary>
        public string DbPath { get; set; }
    }
}
