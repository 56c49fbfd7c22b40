/*
 * A property bag of string fields plus a list of waybill numbers. It has no logic or validation,
 * so every member stays null until a caller sets it, including the list, which is never created
 * here.
 */
using System.Collections.Generic;

namespace LannoZo
{
    public class PrintSourceData
    {
        public string PrintDate { get; set; }
        public string PrintTime { get; set; }
        public string Datoubi { get; set; }
        public string PackageName { get; set; }
        public string Info { get; set; }
        public string SrcOrgCode { get; set; }
        public string EndDate { get; set; }
        public string Key { get; set; }
        public string PackageType { get; set; }
        public string UnpackOrgCode { get; set; }
        public string UnpackOrgName { get; set; }

        public string AttachID { get; set; }

        public string WayBillNo { get; set; }

        public List<string> WayBillNoList { get; set; }
    }
}
