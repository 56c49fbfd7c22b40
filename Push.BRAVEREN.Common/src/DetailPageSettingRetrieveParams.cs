/*
 * Extends PageSettingRetrieveParams with the MainApiService and FormTableName strings.
 */
namespace Push.BRAVEREN.Common
{
    public class DetailPageSettingRetrieveParams : PageSettingRetrieveParams
    {
        public string MainApiService { get; set; }
        public string FormTableName { get; set; }
    }
}
