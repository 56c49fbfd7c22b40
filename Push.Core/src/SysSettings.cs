/*
 * Holds system settings: a log path, three logging switches and a JSON size limit.
 */
namespace Push.Core
{
    public class SysSettings
    {
        public string LogPath { get; set; }
        public bool IsLogDb { get; set; }
        public bool IsLogCaching { get; set; }
        public bool IsLogRedis { get; set; }
        public int LimitJsonSize { get; set; }
    }
}
