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
        Task = 1,
        /// <summary>
        /// The desktop (WinForms) client is CodeVision: its rows are the ExecuteSubject 0 rows.
        /// </summary>
        Desktop = CodeVision,
        WinForm = CodeVision,
        /// <summary>
        /// Chosen value (see README).
        /// </summary>
        Monitor = 2
    }

}
