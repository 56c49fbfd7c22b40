/*
 * Holds service address settings, Url, IotUrl, and the ERP and group interface addresses, with no
 * logic.
 */
namespace Push.Core
{
    public class MsgSrvSettings
    {
        public string Url { get; set; }
        public string IotUrl { get; set; }

        /// <summary>
        /// ERP接口地址
        /// </summary>
        public string ErpServer { get; set; }

        /// <summary>
        /// 集团接口地址
        /// </summary>
        public string GrpServer { get; set; }

    }
}
