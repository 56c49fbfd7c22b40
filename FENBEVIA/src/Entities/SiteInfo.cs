namespace Entities
{
    /// <summary>Apply task record (TaskClass.TypeSiteInfoTGetTaskClass).</summary>
    public class SiteInfoT
    {
        public string SITE_CODE { get; set; }
        public string SITE_NAME { get; set; }
        public string USER_SITE { get; set; }
        public string APPLY_REAL_NUM { get; set; }
        /// <summary>
        /// Int fields stay 0 when a source has no value, so 0 cannot be told apart from a missing
        /// value.
        /// </summary>
        public int ROW_ID { get; set; }
        public int APPLY_STATUS { get; set; }
        public int APPLY_ID { get; set; }
        public int PACKAGE_TYPE { get; set; }
        public int BUSINESS_TYPE { get; set; }
    }

    /// <summary>Allocation-out task record.</summary>
    public class SiteInfoDO
    {
        public int TASK_STATUS { get; set; }
        public string ACCEPT_SITE_CODE { get; set; }
        public string SITE_NAME { get; set; }
        public string ALLOCATION_NUM { get; set; }
        public int ROW_ID { get; set; }
        public int TASK_ID { get; set; }
        public int PACKAGE_TYPE { get; set; }
    }

    /// <summary>Allocation-in task record.</summary>
    public class SiteInfoDI
    {
        public int TASK_STATUS { get; set; }
        public string CALL_OUT_SITE_CODE { get; set; }
        public string SITE_NAME { get; set; }
        public string ALLOCATION_NUM { get; set; }
        public int ROW_ID { get; set; }
        public int TASK_ID { get; set; }
    }
}
