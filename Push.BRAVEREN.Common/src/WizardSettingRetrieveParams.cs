/*
 * Adds no members; it carries only the inherited PageSettingRetrieveParams properties.
 */
namespace Push.BRAVEREN.Common
{
    public class WizardSettingRetrieveParams : PageSettingRetrieveParams
    {
    }
}
