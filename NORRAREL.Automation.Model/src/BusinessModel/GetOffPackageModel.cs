/*
 * Minimal model holding a single string Code and nothing else.
 */
namespace NORRAREL.Automation.Model.BusinessModel
{
    public class GetOffPackageModel
    {
        public string Code { get; set; }
    }
}
