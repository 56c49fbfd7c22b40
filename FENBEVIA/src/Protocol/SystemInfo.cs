/*
 * Two plain property holders with the same shape. SystemInfo describes the commissioning side
 * (company, site, contact name and phone) and SystemInfoDevie the using side. Both also carry an
 * SN code, two spare attributes, a device type, a version and a numeric status.
 */
namespace FENBEVIA.Protocol
{
    /// <summary>
    /// 委托方信息
    /// </summary>
    public class SystemInfo
    {
        public string BuyCompany { get; set; }
        public string SiteCode { get; set; }
        public string BuySite { get; set; }
        public string BuyName { get; set; }
        public string Tell { get; set; }
        public string SNCode { get; set; }
        public string Attr1 { get; set; }
        public string Attr2 { get; set; }

        public string DType { get; set; }
        public string VersionNumber { get; set; }
        /// <summary>
        /// Status is held as a plain int, not an enum type.
        /// </summary>
        public int DStatusEnum { get; set; }
    }

    /// <summary>
    /// 使用方信息
    /// </summary>
    public class SystemInfoDevie
    {
        public string UseCompany { get; set; }
        public string UseSiteCode { get; set; }
        public string UseSite { get; set; }
        public string UseName { get; set; }
        public string UseTell { get; set; }
        public string SNCode { get; set; }
        public string Attr1 { get; set; }
        public string Attr2 { get; set; }

        public string DType { get; set; }
        public string VersionNumber { get; set; }
        public int DStatusEnum { get; set; }
    }
}
