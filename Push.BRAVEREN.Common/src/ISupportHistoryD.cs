/*
 * Identifies a history record by its document entry, kind and display number.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public interface ISupportHistoryD : ISupportHistory
    {
        int DocEntry { get; }

        int DocKind { get; }


        string DispNum { get; }
    }
}
