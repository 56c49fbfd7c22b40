/*
 * Caches records read by primary key while the connection is in a transaction, so repeated reads
 * of the same key return the cached object instead of querying again. FindByKey and FindForUpdate
 * turn the caller's key into a PrimaryKey with BuildPrimaryKey and build a string cache key from
 * the record type and that key. They use the synchronized hashtable only when
 * Connection.InTransaction is true; otherwise they go straight to DbFactory. The Update overloads
 * write through DbFactory, and when rows change, AcceptInfo swaps in the new object and evicts
 * entries of other record types for the same row. Clear empties the cache.
 */
namespace Push.Data.Server
{
    using Push.Core;
    using Push.Data.Mapping;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// 数据访问存取控制
    /// </summary>
    public class DbAccess
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="connection">连接</param>
        public DbAccess(IDbConnection connection)
        {
            this.Connection = connection;
            // The Synchronized wrapper serializes each single call on the table. Values are
            // DbAccessData entries, keyed by the string from CalcHashKey.
            this.hashTable = Hashtable.Synchronized(new Hashtable());
        }
        /// <summary>
        /// 数据连接
        /// </summary>
        public IDbConnection Connection { get; }
        /// <summary>
        /// 当前的数据库访问存取器
        /// </summary>
        public static DbAccess Current => DbManager.GetOrCreateConnection(DbConfig.DefaultKey, DbIntention.ReadWrite).Access;
        /// <summary>
        /// 建立主键
        /// </summary>
        /// <param name="tableId">表编号</param>
        /// <param name="key">属性</param>
        /// <returns>结果</returns>
        protected PrimaryKey BuildPrimaryKey(string tableId, object key)
        {
            // The as-cast yields null for any key that is not a PrimaryKey, such as a plain
            // scalar, and that selects the single-value branch.
            PrimaryKey pKey = key as PrimaryKey;
            DbTable table = DbModel.GetTable(tableId);
            if (pKey is null)
            {
                // A scalar can fill only one column, so a table with two or more key columns
                // rejects it. With one key column "Id", key 42 becomes a PrimaryKey with Id set to
                // 42.
                if (table.DbKeys.Count > 1)
                {
                    throw new WarnException(1080007, R.G(108008001, "复合主键不能使用动态多值查询。"));
                }
                pKey = new PrimaryKey();
                foreach (DbKeyColumn pColumn in table.DbKeys)
                {
                    pKey[pColumn.Name] = key;
                }
            }
            else
            {
                // A supplied PrimaryKey is rebuilt from the table's key columns only, reading each
                // value by column name, so extra entries are dropped and KeyString reflects just
                // the table's key.
                PrimaryKey pBack = new PrimaryKey();
                foreach (DbKeyColumn pColumn in table.DbKeys)
                {
                    pBack[pColumn.Name] = pKey[pColumn.Name];
                }
                pKey = pBack;
            }
            return pKey;
        }
        private Hashtable hashTable;
        /// <summary>
        /// 生成Hash键
        /// </summary>
        /// <typeparam name="TInfo">记录类型</typeparam>
        /// <param name="pKey">主键</param>
        /// <returns>结果</returns>
        protected string CalcHashKey<TInfo>(PrimaryKey pKey) where TInfo : RecordInfo
        {
            // Uses the type's simple Name, not FullName. If KeyString is K, a record type named
            // OrderInfo gives "OrderInfo:K".
            return string.Format("{0}:{1}", typeof(TInfo).Name, pKey.KeyString);
        }
        /// <summary>
        /// 查找记录，如果是事务的执行会，使用HashTable缓存。
        /// </summary>
        /// <typeparam name="TInfo">记录类型</typeparam>
        /// <param name="options">查询条件</param>
        /// <param name="key">主键值，支持存储数据主键</param>
        /// <returns>结果</returns>
        public TInfo FindByKey<TInfo>(FindOptions options, object key) where TInfo : RecordInfo
        {
            var infoType = typeof(TInfo);
            string tableId = InfoHelper.CalcTableID(infoType);
            PrimaryKey pKey = this.BuildPrimaryKey(tableId, key);
            // Outside a transaction there is no caching, and every call queries the database.
            if (this.Connection.InTransaction)
            {
                var hashKey = this.CalcHashKey<TInfo>(pKey);
                // The first read of this key in the transaction queries the database; later reads
                // come from the table.
                if (!this.hashTable.Contains(hashKey))
                {
                    TInfo info = DbFactory.FindByPrimaryKey<TInfo>(options, pKey);
                    // Null results are not cached, so a missing row is queried again on every call
                    // in the transaction.
                    if (!(info is null))
                    {
                        DbAccessData data = new DbAccessData(infoType);
                        data.Info = info;
                        data.TableID = tableId;
                        data.HashKey = hashKey;
                        // The key string comes from the loaded record's own PrimaryKey. AcceptInfo
                        // matches on it together with TableID, not on HashKey.
                        data.KeyString = info.PrimaryKey.KeyString;
                        this.hashTable.Add(hashKey, data);
                    }
                    return info;
                }
                else
                {
                    // A hit returns the stored object and ignores options, so options passed on
                    // later calls have no effect. Updates accepted by AcceptInfo are already
                    // reflected in the object.
                    var data = this.hashTable[hashKey] as DbAccessData;
                    return data.Info as TInfo;
                }
            }
            else
            {
                return DbFactory.FindByPrimaryKey<TInfo>(options, pKey);
            }
        }
        /// <summary>
        /// 查找记录，如果是事务的执行会，使用HashTable缓存。且行锁定
        /// </summary>
        /// <typeparam name="TInfo">记录类型</typeparam>
        /// <param name="key">主键值</param>
        /// <returns>结果</returns>
        public TInfo FindForUpdate<TInfo>(object key) where TInfo : RecordInfo
        {
            var infoType = typeof(TInfo);
            string tableId = InfoHelper.CalcTableID(infoType);
            PrimaryKey pKey = this.BuildPrimaryKey(tableId, key);
            // Same caching as FindByKey, but reads go through DbFactory.FindForUpdate, and Locked
            // records that the row was read that way.
            if (this.Connection.InTransaction)
            {
                var hashKey = this.CalcHashKey<TInfo>(pKey);
                if (!this.hashTable.Contains(hashKey))
                {
                    TInfo info = DbFactory.FindForUpdate<TInfo>(pKey);
                    if (!(info is null))
                    {
                        DbAccessData data = new DbAccessData(infoType);
                        data.Info = info;
                        data.TableID = tableId;
                        data.HashKey = hashKey;
                        data.KeyString = info.PrimaryKey.KeyString;
                        data.Locked = true;
                        this.hashTable.Add(hashKey, data);
                    }
                    return info;
                }
                else
                {
                    var data = this.hashTable[hashKey] as DbAccessData;
                    // An entry cached by FindByKey was read without the lock. It is re-read
                    // through FindForUpdate and replaces the cached object. If that re-read
                    // returns null, the entry holds null with Locked true, and later calls return
                    // null.
                    if (!data.Locked)
                    {
                        data.Info = DbFactory.FindForUpdate<TInfo>(pKey);
                        data.Locked = true;
                    }
                    return data.Info as TInfo;
                }
            }
            else
            {
                // Outside a transaction, each call issues its own locking read.
                return DbFactory.FindForUpdate<TInfo>(pKey);
            }
        }
        /// <summary>
        /// 更新 全部列
        /// </summary>
        /// <typeparam name="TInfo">记录类型</typeparam>
        /// <param name="info">记录实体</param>
        /// <returns>结果</returns>
        public int Update<TInfo>(TInfo info) where TInfo : RecordInfo
        {
            int value = DbFactory.Update(info);
            // The value is the affected row count. The cache is touched only when at least one row
            // changed, so a zero-row update leaves the cached object as it was.
            if (value > 0)
            {
                this.AcceptInfo(info);
            }
            return value;
        }
        /// <summary>
        /// 更新 指定列
        /// </summary>
        /// <typeparam name="TInfo">记录类型</typeparam>
        /// <param name="info">记录实体</param>
        /// <param name="columns">列的名称数组</param>
        /// <returns>结果</returns>
        public int Update<TInfo>(TInfo info, params string[] columns) where TInfo : RecordInfo
        {
            // Same write-through as the full-column update, limited to the named columns.
            int value = DbFactory.Update(info, columns);
            if (value > 0)
            {
                this.AcceptInfo(info);
            }
            return value;
        }
        /// <summary>
        /// 更新 指定列
        /// </summary>
        /// <typeparam name="TInfo">记录类型</typeparam>
        /// <param name="info">记录实体</param>
        /// <param name="columns">列数组</param>
        /// <returns>结果</returns>
        public int Update<TInfo>(TInfo info, params DbColumn[] columns) where TInfo : RecordInfo
        {
            // Same write-through as the full-column update, limited to the given DbColumn objects.
            int value = DbFactory.Update(info, columns);
            if (value > 0)
            {
                this.AcceptInfo(info);
            }
            return value;
        }
        /// <summary>
        /// 清空该事务执行的缓存数据
        /// </summary>
        public void Clear()
        {
            // The only bulk eviction. Entries otherwise stay until AcceptInfo removes them for
            // another record type.
            this.hashTable.Clear();
        }
        /// <summary>
        /// 接受记录实体的修改
        /// </summary>
        /// <typeparam name="TInfo">记录类型</typeparam>
        /// <param name="info">记录实体</param>
        protected void AcceptInfo<TInfo>(TInfo info) where TInfo : RecordInfo
        {
            var infoType = typeof(TInfo);
            string tableId = InfoHelper.CalcTableID(infoType);
            // Rebuilds the record's key from the table's key columns, so its KeyString is formed
            // the same way as those stored by the find methods.
            PrimaryKey pKey = this.BuildPrimaryKey(tableId, info.PrimaryKey);
            var listKeys = new List<string>();
            var listEnumerator = this.hashTable.GetEnumerator();
            while (listEnumerator.MoveNext())
            {
                DbAccessData data = listEnumerator.Entry.Value as DbAccessData;
                // Matches on table and key rather than HashKey, because different record types can
                // map to the same table row.
                if (data.TableID == tableId && data.KeyString == pKey.KeyString)
                {
                    // An entry of the same type gets the updated instance. An entry of a different
                    // type over the same row now holds stale data and is evicted, so the next find
                    // reloads it.
                    if (data.InfoType == typeof(TInfo))
                    {
                        data.Info = info;
                    }
                    else
                    {
                        // Keys are collected and removed after the loop, because changing a
                        // Hashtable while enumerating it makes MoveNext throw
                        // InvalidOperationException.
                        listKeys.Add(data.HashKey);
                    }
                }
            }
            //移除
            foreach (var key in listKeys)
            {
                this.hashTable.Remove(key);
            }
        }
    }
    /// <summary>
    /// 记录Hash已经查询的数据状态
    /// </summary>
    public class DbAccessData
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="infoType">记录类型</param>
        public DbAccessData(Type infoType)
        {
            // InfoType is fixed at construction. AcceptInfo compares it with the updated type to
            // choose between replacing and evicting.
            this.InfoType = infoType;
        }
        /// <summary>
        /// 记录类型
        /// </summary>
        public Type InfoType { get; }
        /// <summary>
        /// 记录实体
        /// </summary>
        public object Info { get; set; }
        /// <summary>
        /// 表编号
        /// </summary>
        public string TableID { get; set; }
        /// <summary>
        /// 主键字符串参照
        /// </summary>
        public string KeyString { get; set; }
        /// <summary>
        /// Hash键
        /// </summary>
        public string HashKey { get; set; }
        /// <summary>
        /// 已行锁定
        /// </summary>
        public bool Locked { get; set; }
    }
}
