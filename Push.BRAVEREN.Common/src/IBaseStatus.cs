/*
 * Opens and closes ISupportClosed records, returning the resulting record.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public interface IBaseStatus<TInfo> where TInfo: RecordInfo, ISupportClosed
    {
        TInfo OpenEx(TInfo info);

        TInfo CloseEx(TInfo info);
    }
}
