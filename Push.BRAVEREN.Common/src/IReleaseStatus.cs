/*
 * Opens and closes records that support both release and closing; each call is an ApiPost tagged
 * AdvEdit and returns a ReleaseResult of the record.
 */
using Push.Api2.Core;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public interface IReleaseStatus<TInfo>
        where TInfo: RecordInfo, ISupportRelease, ISupportClosed
    {
        [ApiPost]
        [Function("AdvEdit")]
        ReleaseResult<TInfo> OpenEx(TInfo info);

        [ApiPost]
        [Function("AdvEdit")]
        ReleaseResult<TInfo> CloseEx(TInfo info);
    }
}
