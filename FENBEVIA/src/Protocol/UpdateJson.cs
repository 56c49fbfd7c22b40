/*
 * Five string properties for app version, system version, flag type, machine type and site code,
 * with no behaviour.
 */
namespace FENBEVIA.Protocol
{
    public class UpdateJson
    {
        public string app_version { get; set; }
        public string sys_version { get; set; }
        public string flag_type { get; set; }
        public string machine_type { get; set; }
        public string site_code { get; set; }
    }
}
