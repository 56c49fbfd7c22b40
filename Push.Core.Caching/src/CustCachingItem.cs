using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Push.Core.Caching
{
    /// <summary>
    /// 纯内存模式下的：缓存数据存储（线程安全）
    /// </summary>
    public class CustCachingItem : ICachingData, IEquatable<CustCachingItem>
    {
        /// <summary>
        /// A counter, not a flag, so overlapping updates keep InUpdate true until the last one
        /// finishes.
        /// </summary>
        private long update = 0;//if 0: no in update, if != 0 in update
        /// <summary>
        /// 初始化对象
        /// </summary>
        public CustCachingItem(string key, string version, object data, DateTime initDate)
        {
            Key = key;
            Version = version;
            Data = data;
            Timestamp = initDate;
            CheckDate = initDate;
        }

        /// <summary>
        /// 标识
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// 版本号
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// 最后校验版本号的时间
        /// </summary>
        public DateTime CheckDate { get; private set; }

        /// <summary>
        /// 是否已到校验版本的时间
        /// </summary>
        public bool IsChecking(int checking, DateTime nowDate)
        {
            // Zero or negative Checking means the version is checked on every read.
            if (checking > 0)
            {
                // E.g. with Checking 5 and a check at 10:00:00, the next check happens after
                // 10:00:05.
                return CheckDate.AddSeconds(checking) < nowDate;
            }
            return true;
        }

        /// <summary>
        /// 设置最后校验时间
        /// </summary>
        public void SetCheckDate(DateTime nowDate) => CheckDate = nowDate;

        /// <summary>
        /// 缓存数据
        /// </summary>
        public object Data { get; private set; }

        /// <summary>
        /// 缓存时间截
        /// </summary>
        public DateTime Timestamp { get; private set; }

        /// <summary>
        /// 已经超时
        /// </summary>
        public bool IsTimeout(int timeout, DateTime nowDate) => Timestamp.AddSeconds(timeout) < nowDate;

        /// <summary>
        /// 判断：是否正在更新
        /// </summary>
        public bool InUpdate()
        {
            // InUpdate and the increment in Update are separate steps, so two threads can both see
            // false and both update.
            return Interlocked.Read(ref update) != 0;
        }

        /// <summary>
        /// 更新当前的缓存
        /// </summary>
        public void Update<TData>(string version, Func<TData> funcData, DateTime initDate)
        {
            try
            {
                Interlocked.Increment(ref update);//标记开始更新
                //用户获取数据
                Data = funcData();//获取数据
                Version = version;
                CheckDate = initDate;
                Timestamp = initDate;
            }
            finally
            {
                // The finally block clears the mark even if funcData throws; in that case Version,
                // Data and Timestamp keep their old values.
                Interlocked.Decrement(ref update);//标记更新完成
            }
        }

        /// <summary>
        /// 获取标识
        /// </summary>
        public string GetKey() => Key;

        /// <summary>
        /// 获取比较key
        /// </summary>
        public bool Equals(CustCachingItem other)
        {
            // Equal only when both key and version match; Data is not compared.
            return other != null && this.Key == other.Key && this.Version == other.Version;
        }
    }
}
