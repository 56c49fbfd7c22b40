/*
 * Synchronous and asynchronous contract over a Redis database, grouped by data type: strings, key
 * management, locks, hashes, sets, sorted sets and lists. Values are typed as generic T, so
 * converting them to and from stored form is left to the implementation. Where a single-item call
 * returns bool, its array overload mostly returns long: one number for the whole batch rather than
 * a result for each key. The async section covers only writes, deletes and increments; reads such
 * as StringGet, HashGet and the range queries have no async form here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Push.Core
{
    /// <summary>
    /// 支持的redis版本：3.2版本以上
    /// 该组件基于：StackExchange.Redis 2.0.513
    /// 参考文档：https://stackexchange.github.io/StackExchange.Redis/Basics
    /// 
    /// 关于KeyValue的命名规范：
    ///     Value: single String、Number、Set 元素
    ///     Values: 多个String、Number或者Set 元素集合
    ///     kVal：KeyValue 单个键值对
    ///     kVals：KeyValue 单个键值对集合
    /// 
    /// 关于HashValue的命名规范：
    ///     hashField：某个HashKey对应的Field
    ///     hashKVal：某个HashKey对应的单个HashField-Value键值对， 如end_at：1637549360
    ///     hashKVals：某个HashKey对应的多个HashField-Value键值对集合
    ///     hashValues: hashKey对应的所有Values集合，不包含HashField
    /// </summary>
    public interface IRedisDb
    {
        /// <summary>
        /// Lets callers check the connection before issuing commands.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// expiry and keepTTL are both optional; keepTTL exists only on this synchronous overload,
        /// because StringSetAsync takes no such flag.
        /// </summary>
        bool StringSet<T>(string key, T value, TimeSpan? expiry = null, bool keepTTL = false);

        /// <summary>
        /// Writes several KValue pairs in one call and reports a single bool for the whole batch.
        /// </summary>
        bool StringSet(KValue[] kVals);

        T StringGet<T>(string key);

        T[] StringGet<T>(string[] keys);

        /// <summary>
        /// Takes a glob-style pattern, for example order:*, and returns the names of the matching
        /// keys.
        /// </summary>
        string[] Keys(string pattern);

        /// <summary>
        /// Sets a relative lifetime; the DateTime overload below sets an absolute moment of expiry
        /// instead.
        /// </summary>
        bool KeyExpire(string key, TimeSpan? expiry);

        bool KeyExpire(string key, DateTime? expiry);

        bool KeyDelete(string key);

        /// <summary>
        /// Batch delete that returns one long for all the keys rather than a bool for each key.
        /// </summary>
        long KeyDelete(string[] keys);

        bool KeyExists(string key);

        long KeyExists(string[] keys);

        /// <summary>
        /// Takes a lock on key, tagged with value; LockRelease takes the same key and value pair,
        /// so a holder must keep the value it locked with in order to release the lock. expiry
        /// limits how long the lock lasts if it is never released.
        /// </summary>
        bool LockTake(string key, long value, TimeSpan expiry);

        bool LockRelease(string key, long value);

        //--hash自增操作不能动态修改过期时间，将会破坏hash自增的过期时间。
        long HashLength(string key);

        string[] HashKeys(string key);

        bool HashSet<T>(string key, string hashField, T value);

        void HashSet(string key, KValue[] kVals);

        T HashGet<T>(string key, string hashField);

        T[] HashGet<T>(string key, string[] hashFields);

        /// <summary>
        /// Unlike the other hash reads, this returns field names together with their values as
        /// KValue pairs; T names the value type.
        /// </summary>
        KValue[] HashGetAll<T>(string key);

        bool HashExists(string key, string hashField);

        bool HashDelete(string key, string hashField);

        long HashDelete(string key, string[] hashFields);

        #region Hash自增：HashIncrement 和 HashDecrement，支持Long类型和Double类型的自增、自减

        //--redis并没有处理溢出的情况，计算结果可能是负数，需要业务层处理
        long HashIncrement(string key, string hashField, long value = 1);
        /// <summary>
        /// Mirrors HashIncrement, with the same default step of 1.
        /// </summary>
        long HashDecrement(string key, string hashField, long value = 1);

        //--与HashIncrement相比，只是数值不一样，由Long变为Double。
        //--与IncrementBy相比，多了HashField，key汇总是哈希表，而不是String
        double HashIncrement(string key, string hashField, double value);
        double HashDecrement(string key, string hashField, double value);
        #endregion

        bool SetAdd<T>(string key, T value);

        long SetAdd<T>(string key, T[] values);

        bool SetRemove<T>(string key, T value);

        long SetRemove<T>(string key, T[] values);

        bool SetContains<T>(string key, T value);

        T[] SetMembers<T>(string key);

        /// <summary>
        /// https://redis.io/commands#sorted_set
        /// https://redis.io/commands/zrangebyscore
        /// </summary>

        bool ZSetAdd<T>(string key, T member, double score);
        /// <summary>
        /// Batch form of ZSetAdd that takes VScore items instead of one member and one score.
        /// </summary>
        long ZSetAdd(string key, VScore[] vScores);

        bool ZSetRemove<T>(string key, T member);
        long ZSetRemove<T>(string key, T[] members);

        /// <summary>
        /// ZSetRangeByRank 表示按元素下标取得从 start到stop 之间所有元素的列表
        /// start：开始下标（0开始）
        /// stop：结束下标（-1 表示最后一个元素，-2 表示倒数第二个元素）
        /// </summary>
        T[] ZSetRangeByRank<T>(string key, long start = 0, long stop = -1);
        
        /// <summary>
        /// ZSetRangeByScore 表示按Scoure排序取得分数在start到stop之间的新增元素列表。
        /// start, stop, 表示新增分数区间，(-inf,+inf)是封闭区间，外开区间(start,stop)之类推
        /// </summary>
        T[] ZSetRangeByScore<T>(string key, double start, double stop);

        long ListLength(string key);

        /// <summary>
        /// Appends at the right end; together with ListLeftPop this gives first-in, first-out
        /// order.
        /// </summary>
        long ListRightPush<T>(string key, T value);

        long ListRightPush<T>(string key, T[] values);

        /// <summary>
        /// Removes and returns the leftmost element, which is the oldest one pushed by
        /// ListRightPush.
        /// </summary>
        T ListLeftPop<T>(string key);


        /// <summary>
        /// ListRange[消费者] 结合 ListRightPush[生产者] 可以组成一个类似队列的模式。
        /// start：开始下标（0开始），表示获取List的Left端的数据
        /// stop：结束下标（-1 表示最后一个元素，-2 表示倒数第二个元素）
        /// 这个方法并不真正弹出了数据。数据还在List里面，依然可以读取数据。
        /// </summary>
        T[] ListRange<T>(string key, long start = 0, long stop = -1);

        /// <summary>
        /// value：删除数据
        /// count：是要删除的个数。0：删除所有的；大于0 从Left到Right，小于0 从Right到Left
        /// </summary>
        long ListRemove<T>(string key, T value, long count = 0);

        #region ------------------------async方法------------------------
        /// <summary>
        /// Each async member mirrors a synchronous member of the same name and result type, wrapped
        /// in a Task.
        /// </summary>
        Task<bool> StringSetAsync<T>(string key, T value, TimeSpan? expiry = null);
        Task<bool> StringSetAsync(KValue[] kVals);

        Task<bool> KeyExpireAsync(string key, TimeSpan? expiry);
        Task<bool> KeyExpireAsync(string key, DateTime? expiry);
        Task<bool> KeyDeleteAsync(string key);
        Task<long> KeyDeleteAsync(string[] keys);

        Task<bool> HashSetAsync<T>(string key, string hashField, T value);
        Task HashSetAsync(string key, KValue[] kVals);

        Task<bool> HashDeleteAsync(string key, string hashField);
        Task<long> HashDeleteAsync(string key, string[] hashFields);

        #region ------------Async Hash自增： HashIncrementAsync 和 HashDecrementAsync， 支持Long类型和Double类型的自增、自减

        Task<long> HashIncrementAsync(string key, string hashField, long value = 1);
        Task<long> HashDecrementAsync(string key, string hashField, long value = 1);

        //--与HashIncrement相比，只是数值不一样，由Long变为Double。
        //--与IncrementBy相比，多了HashField，key汇总是哈希表，而不是String
        Task<double> HashIncrementAsync(string key, string hashField, double value);
        Task<double> HashDecrementAsync(string key, string hashField, double value);
        #endregion

        Task<bool> SetAddAsync<T>(string key, T value);

        Task<long> SetAddAsync<T>(string key, T[] values);

        Task<bool> SetRemoveAsync<T>(string key, T value);

        Task<long> SetRemoveAsync<T>(string key, T[] values);

        Task<bool> ZSetAddAsync<T>(string key, T member, double score);
        Task<long> ZSetAddAsync(string key, VScore[] vScores);

        Task<bool> ZSetRemoveAsync<T>(string key, T member);
        Task<long> ZSetRemoveAsync<T>(string key, T[] members);

        Task<long> ListRightPushAsync<T>(string key, T value);

        Task<long> ListRightPushAsync<T>(string key, T[] values);
        #endregion
    }
}
