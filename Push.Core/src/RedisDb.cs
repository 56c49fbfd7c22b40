using System;
using System.Reflection.Emit;

namespace Push.Core
{
    /// <summary>
    /// Redis 键值对
    /// </summary>
    public class KValue
    {
        /// <summary>
        /// 键值对
        /// </summary>
        /// <param name="key" > 键 </ param >
        /// < param name="value"> 值 </ param >
        public KValue(string key, object value)
        {
            this.Key = key;
            this.Value = value;
        }

        /// <summary>
        /// 键
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; }
    }

    /// <summary>
    /// value - score
    /// </summary>
    public class VScore
    {
        /// <summary>
        /// 值-分数
        /// </summary>
        /// <param name="value"> 值 </ param >
        /// < param name="score"> 分数 </ param >
        public VScore(object value, double score)
        {
            this.Value = value;
            this.Score = score;
        }

        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; }

        /// <summary>
        /// 分数
        /// </summary>
        public double Score { get; }
    }

    /// <summary>
    /// Redis 数据库实现类
    /// </summary>
    public class RedisDb : IRedisDb
    {
        /// <summary>
        /// Redis 数据库实现类
        /// </summary>
        /// <param name="db">Redis 数据库的基础操作接口</param>
        /// <param name="trace">Redis 操作追踪接口</param>
        public RedisDb(IRedisDb db, IRedisTrace trace)
        {
            this.Db = db;
            this.Trace = trace;
        }

        /// <summary>
        /// Redis 数据库的基础操作
        /// </summary>
        public IRedisDb Db { get; private set; }

        /// <summary>
        /// Redis 操作追踪接口
        /// </summary>
        public IRedisTrace Trace { get; private set; }

        #region 连接属性

        /// <summary>
        /// 客户端当前是否已连接
        /// </summary>
        public bool IsConnected => Db.IsConnected;

        #endregion

        #region Trace

        private T DoWithTrace<T>(System.Reflection.MethodBase method, string keyDisp, Func<T> func)
        {
            if (this.Trace != null && this.Trace.IsEnabled)
            {
                var sw = System.Diagnostics.Stopwatch.StartNew();
                var result = func.Invoke();
                this.Trace.Trace(method.Name, keyDisp, sw.Elapsed);
                return result;
            }
            return func.Invoke();
        }

        private T DoWithTrace<T>(System.Reflection.MethodBase method, string keyDisp, string hashKeyDisp, Func<T> func)
        {
            if (this.Trace != null && this.Trace.IsEnabled)
            {
                var sw = System.Diagnostics.Stopwatch.StartNew();
                var result = func.Invoke();
                this.Trace.Trace(method.Name, keyDisp, hashKeyDisp, sw.Elapsed);
                return result;
            }
            return func.Invoke();
        }

        private void DoWithTrace(System.Reflection.MethodBase method, string keyDisp, string hashKeyDisp, Action action)
        {
            if (this.Trace != null && this.Trace.IsEnabled)
            {
                var sw = System.Diagnostics.Stopwatch.StartNew();
                action.Invoke();
                this.Trace.Trace(method.Name, keyDisp, hashKeyDisp, sw.Elapsed);
            }
            else
                action.Invoke();
        }

        private string GetKeyDisp(string[] keys)
        {
            return string.Join(", ", keys);
        }

        private string GetKeyDisp(KValue[] kVals)
        {
            var keys = new System.Collections.Generic.List<string>();
            foreach (var kVal in kVals)
            {
                keys.Add(kVal.Key);
            }
            return string.Join(", ", keys.ToArray());
        }

        #endregion Trace

        #region 同步方法封装

        #region String

        /// <summary>
        /// 设置键为指定值
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <param name="expiry">设置过期时间。null 为永不过期</param>
        /// <param name="keepTTL">设置值时是否保持原先键的存活时间不变</param>
        /// <returns>返回设置是否成功</returns>
        public bool StringSet<T>(string key, T value, TimeSpan? expiry = default, bool keepTTL = false)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.StringSet<T>(key, value, expiry, keepTTL));
        }

        /// <summary>
        /// 设置键为指定值
        /// </summary>
        /// <param name="kVals">键值对数组</param>
        /// <returns>返回设置是否成功</returns>
        public bool StringSet(KValue[] kVals)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), GetKeyDisp(kVals), () => Db.StringSet(kVals));
        }

        /// <summary>
        /// 获取键
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <returns>若键不存在，返回该类型的默认值</returns>
        public T StringGet<T>(string key)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.StringGet<T>(key));
        }

        /// <summary>
        /// 获取多个键
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="keys">键数组</param>
        /// <returns>若键不存在，返回该类型的默认值</returns>
        public T[] StringGet<T>(string[] keys)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), GetKeyDisp(keys), () => Db.StringGet<T>(keys));
        }
        #endregion

        #region Key

        /// <summary>
        /// 返回匹配指定模式的键数组
        /// </summary>
        /// <param name="pattern">模式，支持 ? 、* 和 [...]</param>
        public string[] Keys(string pattern)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), pattern, () => Db.Keys(pattern));
        }

        /// <summary>
        /// 设置一个键在指定时间后过期
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="expiry">设置过期的时长。null 为永不过期</param>
        /// <returns>返回设置是否成功</returns>
        public bool KeyExpire(string key, TimeSpan? expiry)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.KeyExpire(key, expiry));
        }

        /// <summary>
        /// 设置一个键在指定时间后过期
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="expiry">设置过期的日期时间。null 为永不过期</param>
        /// <returns>返回设置是否成功</returns>
        public bool KeyExpire(string key, DateTime? expiry)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.KeyExpire(key, expiry));
        }

        /// <summary>
        /// 移除键
        /// </summary>
        /// <param name="key">键</param>
        /// <returns>键不存在返回 false，否则返回 true</returns>
        public bool KeyDelete(string key)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.KeyDelete(key));
        }

        /// <summary>
        /// 移除键
        /// </summary>
        /// <param name="keys">键数组</param>
        /// <returns>成功移除的键数</returns>
        public long KeyDelete(string[] keys)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), GetKeyDisp(keys), () => Db.KeyDelete(keys));
        }

        /// <summary>
        /// 判断键是否存在
        /// </summary>
        /// <param name="key">键</param>
        /// <returns> 存在返回 true，不存在返回 false。</returns>
        public bool KeyExists(string key)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.KeyExists(key));
        }

        /// <summary>
        /// 判断键集合中有多少存在的
        /// </summary>
        /// <param name="keys">键数组</param>
        /// <returns>返回键集中存在的数量。</returns>
        public long KeyExists(string[] keys)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), GetKeyDisp(keys), () => Db.KeyExists(keys));
        }

        #endregion

        #region Lock

        /// <summary>
        /// 锁定获取
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <param name="expiry">TTL时间</param>
        /// <returns></returns>
        public bool LockTake(string key, long value, TimeSpan expiry)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.LockTake(key, value, expiry));
        }

        /// <summary>
        /// 释放锁
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns></returns>
        public bool LockRelease(string key, long value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.LockRelease(key, value));
        }
        #endregion

        #region HashTable

        /// <summary>
        /// 获取 Hash 键中键值对的数量。
        /// </summary>
        /// <param name="key">Hash 键</param>
        public long HashLength(string key)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.HashLength(key));
        }

        /// <summary>
        /// 遍历 Hash 键中的字段
        /// </summary>
        /// <param name="key">Hash 键</param>
        public string[] HashKeys(string key)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.HashKeys(key));
        }

        /// <summary>
        /// 设置 Hash 键的单个字段为指定值
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        /// <param name="value">值</param>
        /// <returns>返回设置是否成功</returns>
        public bool HashSet<T>(string key, string hashField, T value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashSet<T>(key, hashField, value));
        }

        /// <summary>
        /// 设置 Hash 键多个字段为指定值
        /// </summary>
        /// <param name="key">Hash 键</param>
        /// <param name="kVals">经过序列化后的键值对</param>
        public void HashSet(string key, KValue[] kVals)
        {
            DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, GetKeyDisp(kVals), () => Db.HashSet(key, kVals));
        }

        /// <summary>
        /// 获取 Hash 表中指定字段的值
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        public T HashGet<T>(string key, string hashField)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashGet<T>(key, hashField));
        }

        /// <summary>
        /// 获取 Hash 键中多个指定字段的值
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="hashFields">字段数组</param>
        public T[] HashGet<T>(string key, string[] hashFields)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, GetKeyDisp(hashFields), () => Db.HashGet<T>(key, hashFields));
        }

        /// <summary>
        /// 获取 Hash 键中所有字段和值
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        public KValue[] HashGetAll<T>(string key)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.HashGetAll<T>(key));
        }

        /// <summary>
        /// 判断 Hash 键中给定的字段是否已存在
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        /// <returns>true存在，false不存在。</returns>
        public bool HashExists(string key, string hashField)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashExists(key, hashField));
        }

        /// <summary>
        /// 移除 Hash 键中指定字段
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        /// <returns> 指定字段不存在，返回 false。</returns>
        public bool HashDelete(string key, string hashField)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashDelete(key, hashField));
        }

        /// <summary>
        /// 移除 Hash 键中指定 字段数组
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="hashFields">字段数组</param>
        /// <returns>返回被成功移除的字段个数。</returns>
        public long HashDelete(string key, string[] hashFields)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, GetKeyDisp(hashFields), () => Db.HashDelete(key, hashFields));
        }

        /// <summary>
        /// 将 Hash 表中指定字段的值增加指定增量值。
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        /// <param name="value">增量值</param>
        public long HashIncrement(string key, string hashField, long value = 1)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashIncrement(key, hashField, value));
        }

        /// <summary>
        /// 将 Hash 键中指定字段的值减少指定减量值。
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        /// <param name="value">减量值</param>
        public long HashDecrement(string key, string hashField, long value = 1)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashDecrement(key, hashField, value));
        }

        /// <summary>
        /// 将 Hash 表中指定字段的值增加指定增量值。
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        /// <param name="value">增量值</param>
        public double HashIncrement(string key, string hashField, double value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashIncrement(key, hashField, value));
        }

        /// <summary>
        /// 将 Hash 键中指定字段的值减少指定减量值。
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        /// <param name="value">减量值</param>
        public double HashDecrement(string key, string hashField, double value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashDecrement(key, hashField, value));
        }

        #endregion

        #region Set

        /// <summary>
        /// 添加到集合键并返回是否已添加过
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns>已添加过返回 false，否则返回 true</returns>
        public bool SetAdd<T>(string key, T value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.SetAdd<T>(key, value));
        }

        /// <summary>
        /// 批量添加到集合键并返回数量
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="values">值列表</param>
        /// <returns>返回被添加到集合中的新元素的数量，不包括被忽略的元素</returns>
        public long SetAdd<T>(string key, T[] values)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.SetAdd<T>(key, values));
        }

        /// <summary>
        /// 批量移除集合键并返回剩余键数量
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns>已移除返回 true，否则返回 false。</returns>
        public bool SetRemove<T>(string key, T value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.SetRemove<T>(key, value));
        }

        /// <summary>
        /// 批量移除集合键并返回数量
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="values">值列表</param>
        /// <returns>返回从集合中删除的成员数</returns>
        public long SetRemove<T>(string key, T[] values)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.SetRemove<T>(key, values));
        }

        /// <summary>
        /// 判断值是否在集合中
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns>在集合中返回 true，否则返回 false。</returns>
        public bool SetContains<T>(string key, T value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.SetContains<T>(key, value));
        }

        /// <summary>
        /// 返回集合中的所有值
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        public T[] SetMembers<T>(string key)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.SetMembers<T>(key));
        }

        #endregion

        #region SortedSet

        /// <summary>
        /// 添加到集合键并返回是否已添加过
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="member">值</param>
        /// <param name="score">score</param>
        /// <returns>已添加过返回 false，否则返回 true</returns>
        public bool ZSetAdd<T>(string key, T member, double score)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ZSetAdd<T>(key, member, score));
        }


        /// <summary>
        /// 添加到集合键并返回是否已添加过
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="vScores">数组集合</param>
        /// <returns>已添加过返回 false，否则返回 true</returns>
        public long ZSetAdd(string key, VScore[] vScores)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ZSetAdd(key, vScores));
        }

        /// <summary>
        /// 移除指定成员
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="member">值</param>
        public bool ZSetRemove<T>(string key, T member)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ZSetRemove<T>(key, member));
        }

        /// <summary>
        /// 移除指定成员
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="members">值</param>
        public long ZSetRemove<T>(string key, T[] members)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ZSetRemove<T>(key, members));
        }

        /// <summary>
        /// 通过索引区间返回有序集合成指定区间内的成员
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="start">开始索引，从 0 开始</param>
        /// <param name="stop">结束索引（含），-1 代表最后一个元素</param>
        public T[] ZSetRangeByRank<T>(string key, long start = 0, long stop = -1)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ZSetRangeByRank<T>(key, start, stop));
        }


        /// <summary>
        /// 通过分数返回有序集合指定区间内的成员
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="start">开始分数</param>
        /// <param name="stop">结束分数（含）</param>
        public T[] ZSetRangeByScore<T>(string key, double start, double stop)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ZSetRangeByScore<T>(key, start, stop));
        }



        #endregion

        #region List
        /// <summary>
        /// 获取集合中的数量
        /// </summary>
        /// <param name="key">键</param>
        public long ListLength(string key)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ListLength(key));
        }

        /// <summary>
        /// 在列表中添加一个值并返回其长度。
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns>列表中的长度。</returns>
        public long ListRightPush<T>(string key, T value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ListRightPush<T>(key, value));
        }

        /// <summary>
        /// 在列表尾部添加数组值
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="values">集合值</param>
        /// <returns>列表中的长度</returns>
        public long ListRightPush<T>(string key, T[] values)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ListRightPush<T>(key, values));
        }

        /// <summary>
        /// 移除并返回列表中的头元素
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        public T ListLeftPop<T>(string key)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ListLeftPop<T>(key));
        }

        /// <summary>
        /// 返回列表中指定区间内的元素
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="start">开始位置，0 是开始位置</param>
        /// <param name="stop">结束位置，-1 返回所有</param>
        public T[] ListRange<T>(string key, long start = 0, long stop = -1)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ListRange<T>(key, start, stop));
        }

        /// <summary>
        /// 从列表中移除指定值
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <param name="count">要移除的个数</param>
        /// <returns>如果移除，则返回1；如果值不在列表中，则返回0。</returns>
        public long ListRemove<T>(string key, T value, long count = 0)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ListRemove<T>(key, value, count));
        }
        #endregion

        #endregion 同步方法封装

        #region 异步方法封装

        #region String

        /// <summary>
        /// 设置键为指定值
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <param name="expiry">设置过期时间。null 为永不过期</param>
        /// <returns>返回设置是否成功</returns>
        public System.Threading.Tasks.Task<bool> StringSetAsync<T>(string key, T value, TimeSpan? expiry = default)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.StringSetAsync<T>(key, value, expiry));
        }

        /// <summary>
        /// 设置键为指定值
        /// </summary>
        /// <param name="kVals">键值对数组</param>
        /// <returns>返回设置是否成功</returns>
        public System.Threading.Tasks.Task<bool> StringSetAsync(KValue[] kVals)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), GetKeyDisp(kVals), () => Db.StringSetAsync(kVals));
        }

        #endregion

        #region Key


        /// <summary>
        /// 设置一个键在指定时间后过期
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="expiry">设置过期的时长。null 为永不过期</param>
        /// <returns>返回设置是否成功</returns>
        public System.Threading.Tasks.Task<bool> KeyExpireAsync(string key, TimeSpan? expiry)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.KeyExpireAsync(key, expiry));
        }

        /// <summary>
        /// 设置一个键在指定时间后过期
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="expiry">设置过期的日期时间。null 为永不过期</param>
        /// <returns>返回设置是否成功</returns>
        public System.Threading.Tasks.Task<bool> KeyExpireAsync(string key, DateTime? expiry)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.KeyExpireAsync(key, expiry));
        }

        /// <summary>
        /// 移除键
        /// </summary>
        /// <param name="key">键</param>
        /// <returns>键不存在返回 false，否则返回 true</returns>
        public System.Threading.Tasks.Task<bool> KeyDeleteAsync(string key)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.KeyDeleteAsync(key));
        }

        /// <summary>
        /// 移除键
        /// </summary>
        /// <param name="keys">键数组</param>
        /// <returns>成功移除的键数</returns>
        public System.Threading.Tasks.Task<long> KeyDeleteAsync(string[] keys)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), GetKeyDisp(keys), () => Db.KeyDeleteAsync(keys));
        }

        #endregion

        #region HashTable

        /// <summary>
        /// 设置 Hash 键的单个字段为指定值
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        /// <param name="value">值</param>
        /// <returns>返回设置是否成功</returns>
        public System.Threading.Tasks.Task<bool> HashSetAsync<T>(string key, string hashField, T value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashSetAsync<T>(key, hashField, value));
        }

        /// <summary>
        /// 设置 Hash 键多个字段为指定值
        /// </summary>
        /// <param name="key">Hash 键</param>
        /// <param name="kVals">经过序列化后的键值对</param>
        public System.Threading.Tasks.Task HashSetAsync(string key, KValue[] kVals)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, GetKeyDisp(kVals), () => Db.HashSetAsync(key, kVals));
        }

        /// <summary>
        /// 移除 Hash 键中指定字段
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        /// <returns> 指定字段不存在，返回 false。</returns>
        public System.Threading.Tasks.Task<bool> HashDeleteAsync(string key, string hashField)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashDeleteAsync(key, hashField));
        }

        /// <summary>
        /// 移除 Hash 键中指定 字段数组
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="hashFields">字段数组</param>
        /// <returns>返回被成功移除的字段个数。</returns>
        public System.Threading.Tasks.Task<long> HashDeleteAsync(string key, string[] hashFields)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, GetKeyDisp(hashFields), () => Db.HashDeleteAsync(key, hashFields));
        }


        /// <summary>
        /// 将 Hash 表中指定字段的值增加指定增量值。
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        /// <param name="value">增量值</param>
        public System.Threading.Tasks.Task<long> HashIncrementAsync(string key, string hashField, long value = 1)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashIncrementAsync(key, hashField, value));
        }

        /// <summary>
        /// 将 Hash 键中指定字段的值减少指定减量值。
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        /// <param name="value">减量值</param>
        public System.Threading.Tasks.Task<long> HashDecrementAsync(string key, string hashField, long value = 1)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashDecrementAsync(key, hashField, value));
        }

        /// <summary>
        /// 将 Hash 表中指定字段的值增加指定增量值。
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        /// <param name="value">增量值</param>
        public System.Threading.Tasks.Task<double> HashIncrementAsync(string key, string hashField, double value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashIncrementAsync(key, hashField, value));
        }

        /// <summary>
        /// 将 Hash 键中指定字段的值减少指定减量值。
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="hashField">字段</param>
        /// <param name="value">减量值</param>
        public System.Threading.Tasks.Task<double> HashDecrementAsync(string key, string hashField, double value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, hashField, () => Db.HashDecrementAsync(key, hashField, value));
        }

        #endregion

        #region Set

        /// <summary>
        /// 添加到集合键并返回是否已添加过
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns>已添加过返回 false，否则返回 true</returns>
        public System.Threading.Tasks.Task<bool> SetAddAsync<T>(string key, T value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.SetAddAsync<T>(key, value));
        }

        /// <summary>
        /// 批量添加到集合键并返回数量
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="values">值列表</param>
        /// <returns>返回被添加到集合中的新元素的数量，不包括被忽略的元素</returns>
        public System.Threading.Tasks.Task<long> SetAddAsync<T>(string key, T[] values)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.SetAddAsync<T>(key, values));
        }

        /// <summary>
        /// 批量移除集合键并返回剩余键数量
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns>已移除返回 true，否则返回 false。</returns>
        public System.Threading.Tasks.Task<bool> SetRemoveAsync<T>(string key, T value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.SetRemoveAsync<T>(key, value));
        }

        /// <summary>
        /// 批量移除集合键并返回数量
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="values">值列表</param>
        /// <returns>返回从集合中删除的成员数</returns>
        public System.Threading.Tasks.Task<long> SetRemoveAsync<T>(string key, T[] values)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.SetRemoveAsync<T>(key, values));
        }

        #endregion

        #region SetSort
        /// <summary>
        /// 添加到集合键并返回是否已添加过
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="member">值</param>
        /// <param name="score">score</param>
        /// <returns>已添加过返回 false，否则返回 true</returns>
        public System.Threading.Tasks.Task<bool> ZSetAddAsync<T>(string key, T member, double score)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ZSetAddAsync<T>(key, member, score));
        }


        /// <summary>
        /// 添加到集合键并返回是否已添加过
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="vScores">数组集合</param>
        /// <returns>已添加过返回 false，否则返回 true</returns>
        public System.Threading.Tasks.Task<long> ZSetAddAsync(string key, VScore[] vScores)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ZSetAddAsync(key, vScores));
        }

        /// <summary>
        /// 移除指定成员
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="member">值</param>
        public System.Threading.Tasks.Task<bool> ZSetRemoveAsync<T>(string key, T member)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ZSetRemoveAsync<T>(key, member));
        }

        /// <summary>
        /// 移除指定成员
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="members">值</param>
        public System.Threading.Tasks.Task<long> ZSetRemoveAsync<T>(string key, T[] members)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ZSetRemoveAsync<T>(key, members));
        }
        #endregion

        #region List
        /// <summary>
        /// 在列表中添加一个值并返回其长度。
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns>列表中的长度。</returns>
        public System.Threading.Tasks.Task<long> ListRightPushAsync<T>(string key, T value)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ListRightPushAsync<T>(key, value));
        }

        /// <summary>
        /// 在列表尾部添加数组值
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="key">键</param>
        /// <param name="values">集合值</param>
        /// <returns>列表中的长度</returns>
        public System.Threading.Tasks.Task<long> ListRightPushAsync<T>(string key, T[] values)
        {
            return DoWithTrace(System.Reflection.MethodInfo.GetCurrentMethod(), key, () => Db.ListRightPushAsync<T>(key, values));
        }
        #endregion

        #endregion 异步方法封装
    }
}
