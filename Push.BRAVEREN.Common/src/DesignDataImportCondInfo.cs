/*
 * Import conditions: the exists and importNew flags, both false by default, plus five free text
 * fields.
 */
namespace Push.BRAVEREN.Common
{
    public class DesignDataImportCondInfo
    {
        public bool exists { get; set; }
        public bool importNew { get; set; }
        public string ExTxt1 { get; set; }
        public string ExTxt2 { get; set; }
        public string ExTxt3 { get; set; }
        public string ExTxt4 { get; set; }
        public string ExTxt5 { get; set; }
    }
}
