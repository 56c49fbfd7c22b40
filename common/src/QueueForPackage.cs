using BizEntity;
using System.Collections.Concurrent;

namespace common
{
    /// <summary>
    /// The one queue of parcels the device reported and the unloading screen takes one at a time.
    /// </summary>
    public class QueueForPackage
    {
        private static readonly QueueForPackage instance = new QueueForPackage();
        private readonly ConcurrentQueue<Package_DataByQueue> queueForGetoff = new ConcurrentQueue<Package_DataByQueue>();

        public static QueueForPackage GetQueuePachage()
        {
            return instance;
        }

        public void SetQueueForGetoff(Package_DataByQueue package)
        {
            queueForGetoff.Enqueue(package);
        }

        /// <summary>
        /// The oldest parcel, or an empty one (code null) when none waits.
        /// </summary>
        public Package_DataByQueue GetQueueForGetoff()
        {
            queueForGetoff.TryDequeue(out var package);
            return package;
        }
    }
}
