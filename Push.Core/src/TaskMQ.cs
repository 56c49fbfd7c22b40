namespace Push.Core
{
    public class TaskMQ
    {

        /// <summary>
        /// 定时任务键
        /// </summary>
        public string TaskKey { get; set; }


        /// <summary>
        /// 企业ID
        /// </summary>
        public string CompanyID { get; set; }
        /// <summary>
        /// 账套ID
        /// </summary>
        public string AccountID { get; set; }
        /// <summary>
        /// 业务公司ID
        /// </summary>
        public string CorpID { get; set; }
    }
}
