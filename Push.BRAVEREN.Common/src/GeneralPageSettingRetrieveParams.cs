/*
 * Extends PageSettingRetrieveParams with a TableName string and an optional integer ObjType.
 */
namespace Push.BRAVEREN.Common
{
    public class GeneralPageSettingRetrieveParams : PageSettingRetrieveParams
    {
        public string TableName { get; set; }
        public int? ObjType { get; set; }
    }
}
