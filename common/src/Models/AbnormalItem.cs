using Newtonsoft.Json.Linq;

namespace common.Models
{
    /// <summary>
    /// One abnormal parcel to report: its code, the report body and when it was queued
    /// (Environment.TickCount).
    /// </summary>
    public class AbnormalItem
    {
        public string NorrarelCode { get; set; }
        public JObject AbnormalInfo { get; set; }
        public int CreateTime { get; set; }
        public PackageData PackageInfo { get; set; }
    }

    /// <summary>
    /// What the device measured of a parcel.
    /// </summary>
    public class PackageData
    {
        public string weight { get; set; }
    }
}
