/*
 * Holds one device scan record and renders it as an SQL INSERT into tab_deviceScan.
 */
using System;

namespace FENBEVIA.Protocol
{
    public class Device
    {
        public string id { get; set; }
        public string rfid { get; set; }
        public string package { get; set; }
        public string datetime { get; set; }
        public string deviceid { get; set; }
        public string VersionNumber { get; set; }
        public string SiteCode { get; set; }
        public string BuySite { get; set; }
        public string Attr1 { get; set; }
        public string ToStringSql()
        {

            // Writes only rfid, package, datetime and deviceid, each with single quotes doubled. A
            // null field becomes an empty string, and each call uses a fresh Guid as the id.
            return string.Format(@"INSERT INTO tab_deviceScan(
       [id], [rfid], [package], [datetime], [deviceid]) 
values('{0}', '{1}',   '{2}',        '{3}' ,'{4}')", Guid.NewGuid(), rfid?.Replace("'", "''"), package?.Replace("'", "''"), datetime?.Replace("'", "''"), deviceid?.Replace("'", "''"));
        }
    }
}
