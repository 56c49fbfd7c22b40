using System;
using System.Collections;
using Push.Api2.Core;

namespace Push.Api2.Client
{
    /// <summary>
    /// 客户端ETag缓存数据
    /// </summary>
    [Serializable]
    public class ApiClientCacheData
    {
        public string ETag { get; set; }
        public DateTime LastModified { get; set; }
        public object Result { get; set; }
    }

    /// <summary>
    /// 客户端ETag缓存：按请求Url保存远端版本与结果
    /// </summary>
    public class ApiClientCaching
    {
        /// <summary>
        /// Keyed by the full request URL. Update always stores a new entry object, so a reader
        /// never sees half of one.
        /// </summary>
        static readonly Hashtable hashCaches = Hashtable.Synchronized(new Hashtable());

        public static ApiClientCacheData Get(string url)
        {
            // Returns null for a URL that has not been cached yet.
            return hashCaches[url] as ApiClientCacheData;
        }

        public static void Update(string url, ApiETag eTag, object result)
        {
            // eTag must not be null. A later update for the same URL replaces the earlier entry.
            hashCaches[url] = new ApiClientCacheData() { ETag = eTag.ETag, LastModified = eTag.LastModified, Result = result };
        }
    }
}
