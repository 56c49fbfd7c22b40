/*
 * Export envelope made of five free text fields plus a V0 wrapper that holds one TInfo record,
 * where TInfo must be a RecordInfo. V0 starts null.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public class DesignDataExportInfo<TInfo> where TInfo : RecordInfo
    {
        public string ExTxt1 { get; set; }
        public string ExTxt2 { get; set; }
        public string ExTxt3 { get; set; }
        public string ExTxt4 { get; set; }
        public string ExTxt5 { get; set; }
        public DesignDataExportV0Info<TInfo> V0 { get; set; }
    }
    public class DesignDataExportV0Info<TInfo> where TInfo : RecordInfo
    {
        public TInfo Info { get; set; }
    }
}
