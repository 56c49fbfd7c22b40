/*
 * Identifies a history record by StgGuid, primary key and title, and exposes its VRecordInfo.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public interface ISupportHistoryDG : ISupportHistory
    {
        string StgGuid { get; }

        PrimaryKey PrimaryKey { get; }

        string KeyTitle { get; }

        VRecordInfo Info { get; }
    }
}
