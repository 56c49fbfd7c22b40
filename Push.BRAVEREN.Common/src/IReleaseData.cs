/*
 * Does the same work as IBaseData, but for ISupportRelease records: insert, update and delete
 * return a ReleaseResult of TInfo instead of a bare TInfo.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public interface IReleaseData<TInfo> where TInfo : RecordInfo, ISupportRelease
    {
        TInfo NewInfo();

        TInfo Clone(TInfo info);

        ReleaseResult<TInfo> InsertEx(TInfo info);

        ReleaseResult<TInfo> UpdateEx(TInfo info);

        ReleaseResult<TInfo> DeleteEx(TInfo info);
    }
}
