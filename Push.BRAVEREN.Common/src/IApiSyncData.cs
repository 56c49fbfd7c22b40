/*
 * Two POST endpoints that take JSON text: one syncs data, one removes it.
 */
using Push.Api2.Core;
using Push.Data;
using Push.Data.Server;

namespace Push.BRAVEREN.Common
{
    public interface IApiSyncData
    {
        [ApiPost]
        void SyncData(string jsonStr);

        [ApiPost]
        void SyncRemove(string jsonStr);
    }
}
