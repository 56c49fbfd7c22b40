/*
 * Declares two generic API contracts for records that implement ISupportRelease. The first clones,
 * views, updates, restores and cancels records and counts their comments. The second also requires
 * ISupportClosed and opens and closes records, singly or by key array. Reads are marked ApiGet and
 * tagged View, writes ApiPost and Edit, and open/close AdvEdit.
 */
using Push.Api2.Core;
using Push.Data;
using Push.Data.Query;
using Push.Data.Server;
using System.Web;

namespace Push.BRAVEREN.Common
{
    public interface IApiReleaseManager<TInfo> : IApiBaseComment
        where TInfo: RecordInfo, ISupportRelease
    {
        [ApiPost]
        [Function("Edit")]
        TInfo Clone(object key);

        [ApiGet]
        [Function("View")]
        ActionResult Get(object key);

        [ApiGet]
        [Function("View")]
        ActionResult GetView(object key);

        [ApiPost]
        [Function("Edit")]
        ActionResultKey Update(ActionData<TInfo> data);


        [ApiPost]
        [Function("Edit")]
        ActionResultKey PartUpdate(ActionData<TInfo> data);

        [ApiPost]
        [Function("Edit")]
        ActionResultKey Restore(object key);

        [ApiPost]
        [Function("Edit")]
        ActionResultKey Cancel(object key);

        [ApiGet]
        [Function("View")]
        int GetCmtCount(string key);
    }

    public interface IApiReleaseStatus<TInfo>
        where TInfo: RecordInfo, ISupportRelease, ISupportClosed
    {
        [ApiPost]
        [Function("AdvEdit")]
        ActionReleaseKey Open(object key);

        [ApiPost]
        [Function("AdvEdit")]
        ActionReleaseKey Close(object key);

        /// <summary>
        /// The batch variants take a PrimaryKey array and return a single string instead of an
        /// ActionReleaseKey per record.
        /// </summary>
        [ApiPost]
        [Function("AdvEdit")]
        string ExecOpen(PrimaryKey[] keys);

        [ApiPost]
        [Function("AdvEdit")]
        string ExecClose(PrimaryKey[] keys);

    }
}
