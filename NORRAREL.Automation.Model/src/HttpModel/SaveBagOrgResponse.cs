/*
 * An empty type with no members, so reading a reply body into it keeps no data.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
    public class SaveBagOrgResponse
    {
    }
}
