namespace NORRAREL.Automation.Model.DBModel
{
    /// <summary>
    /// Row of t_bag_print_number_record (030 SQLiteHelper): the print count of one bag label kind.
    /// </summary>
    public class ExpBagPrintNumber
    {
        public string UnbagOrgName { get; set; }

        public string UnbagOrgCode { get; set; }

        public string PackageName { get; set; }

        public string PackageType { get; set; }

        public string ProductType { get; set; }

        public string KeyData { get; set; }

        public string FirstCode { get; set; }

        /// <summary>
        /// PrintNum is an int, so it defaults to 0 when unset and cannot hold null.
        /// </summary>
        public int PrintNum { get; set; }

        /// <summary>
        /// EXTEND1 to EXTEND5 are upper case, unlike the other properties; keep that spelling.
        /// </summary>
        public string EXTEND1 { get; set; }
        public string EXTEND2 { get; set; }
        public string EXTEND3 { get; set; }
        public string EXTEND4 { get; set; }
        public string EXTEND5 { get; set; }
    }
}
