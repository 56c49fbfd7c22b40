/*
 * Gives a record an approval flag held as a settable string.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public interface ISupportApproved
    {
        string Approved { get; set; }
    }
}
