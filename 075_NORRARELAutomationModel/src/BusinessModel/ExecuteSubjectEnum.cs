using System.Threading.Tasks;

namespace NORRAREL.Automation.Model.BusinessModel
{
    /// <summary>
    /// Stored in ExpWayBillCheckModel.ExecuteSubject as its int value, so the numbers must not
    /// change.
    /// </summary>
    public enum ExecuteSubjectEnum
    {
        CodeVision = 0,
        Task = 1
    }

}
