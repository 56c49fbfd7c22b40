using System.Linq;
using DalreNo;
using FENBEVIA.Protocol;
using StackExchange.Redis;

namespace FENBEVIA
{
    public static class Utils
    {
        /// <summary>A field of a Redis hash read with HashGetAll; null when absent.</summary>
        public static string GetValue(HashEntry[] values, string name)
        {
            // Field names in a Redis hash are unique, so at most one entry matches; a missing
            // field gives null.
            return values.Where(f => f.Name == name).Select(f => (string)f.Value).FirstOrDefault();
        }

        /// <summary>
        /// Only id, name and capacity are copied; u_Count keeps its default.
        /// </summary>
        public static HeapInfo ToHeapInfo(tab_heapbasic item)
        {
            return new HeapInfo
            {
                id = item.id,
                u_name = item.heapId,
                u_MaxCount = item.heapSize,
            };
        }
    }
}
