/*
 * Keeps the DbConnection objects registered under their Name in a NamedCollection and gives
 * index-based access to them. Callers turn a config key into an index with IndexOf, where -1 means
 * not registered, and then fetch the connection with Get. Register reports duplicate names, and
 * TryRemove quietly skips names that are not present.
 */
using Push.Core;
using Push.Utils;

namespace Push.Data.Server
{
    /// <summary>
    /// 数据库的连接池
    /// </summary>
    public class DbConnectionPooling
    {


        private readonly NamedCollection<DbConnection> collection;

        /// <summary>
        /// 构造
        /// </summary>
        public DbConnectionPooling()
        {
            collection = new NamedCollection<DbConnection>();
        }

        /// <summary>
        /// 配置唯一键对应连接的索引
        /// </summary>
        /// <param name="configKey"></param>
        /// <returns></returns>
        public int IndexOf(string configKey)
        {
            return collection.MappingIndex(configKey);
        }

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="connect"></param>
        public void Register(DbConnection connect)
        {
            // A name already in the collection is reported through Throw.Repeat before Add is
            // reached.
            int indexOf = collection.MappingIndex(connect.Name);
            if (indexOf != -1)
                Throw.Repeat(connect);
            collection.Add(connect);
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="indexOf"></param>
        /// <returns></returns>
        public DbConnection Get(int indexOf)
        {
            // Only -1 is rejected here; any other index goes straight to the collection indexer.
            if (indexOf == -1)
                Throw.OutOfRange();
            return collection[indexOf];
        }

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="connect"></param>
        public void TryRemove(DbConnection connect)
        {
            // Removal looks the connection up by name, and an unregistered connection is ignored.
            int indexOf = collection.MappingIndex(connect.Name);
            if (indexOf != -1)
                collection.RemoveAt(indexOf);
        }

        /// <summary>
        /// 数量
        /// </summary>
        public int Count
        {
            get { return collection.Count; }
        }

    }
}
