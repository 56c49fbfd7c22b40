/*
 * Holds the settings for one database connection, keyed by ConfigKey: a primary server and
 * connection string, an optional read-only pair, a view connection string and a provider that
 * defaults to SqlServer. Every setter passes its assignment to TryUpdate from BaseConfig instead
 * of writing the field directly. CalcConfigKey and GetConnectionString choose the read-only
 * variant by the same test, so a key ending in ".RO" is always paired with RO_ConnectionString.
 */
using Push.Core;
using System;
using Push.Utils;


namespace Push.Data.Server
{
    /// <summary>
    /// 数据服务器连接字符串
    /// </summary>
    [Serializable]
    public class DbConnectionConfig : BaseConfig, INamedItem
    {
        /// <summary>
        /// 构造
        /// </summary>
        public DbConnectionConfig()
        {
            // A new config uses SqlServer until Provider is set.
            _Provider = DbProvider.SqlServer;
        }

        private string _ConfigKey;
        /// <summary>
        /// 配置索引
        /// </summary>
        [Name("索引")]
        [Desc("数据库唯一配置的索引,配置的ConfigKey可以实现默认跟踪和使用")]
        public string ConfigKey
        {
            get { return _ConfigKey; }
            // The assignment runs inside the lambda handed to TryUpdate, so whether and when the
            // field changes is decided there; every setter in this class follows the same pattern.
            set { TryUpdate(() => _ConfigKey = value); }
        }

        private string _ConfigName;
        /// <summary>
        /// 中文描述
        /// </summary>
        [Name("中文描述")]
        public string ConfigName
        {
            get { return _ConfigName; }
            set { TryUpdate(() => _ConfigName = value); }
        }

        private string _DataServer;
        /// <summary>
        /// 数据服务器
        /// </summary>
        [Name("数据服务器")]
        public string DataServer
        {
            get { return _DataServer; }
            set { TryUpdate(() => _DataServer = value); }
        }

        private string _RO_DataServer;
        /// <summary>
        /// 只读数据服务器
        /// </summary>
        [Name("RO数据服务器")]
        public string RO_DataServer
        {
            get { return _RO_DataServer; }
            set { TryUpdate(() => _RO_DataServer = value); }
        }

        private string _Database;
        /// <summary>
        /// 数据库
        /// </summary>
        [Name("数据库")]
        public string Database
        {
            get { return _Database; }
            set { TryUpdate(() => _Database = value); }
        }

        private string _ConnectionString;
        /// <summary>
        /// 连接字符串
        /// </summary>
        [Name("连接字符串")]
        [Editor(DialogEditor.Name)]
        public string ConnectionString
        {
            get { return _ConnectionString; }
            set { TryUpdate(() => _ConnectionString = value); }
        }

        private string _ViewConnectionString;
        /// <summary>
        /// 视图的连接字符串
        /// </summary>
        [Name("视图连接")]
        [Editor(DialogEditor.Name)]
        public string ViewConnectionString
        {
            get { return _ViewConnectionString; }
            set { TryUpdate(() => _ViewConnectionString = value); }
        }

        private string _RO_ConnectionString;
        /// <summary>
        /// 只读的连接字符串
        /// </summary>
        [Name("RO连接字符串")]
        [Editor(DialogEditor.Name)]
        public string RO_ConnectionString
        {
            get { return _RO_ConnectionString; }
            set { TryUpdate(() => _RO_ConnectionString = value); }
        }

        private DbProvider _Provider;
        /// <summary>
        /// 提供者类型
        /// </summary>
        [Name("提供者")]
        public DbProvider Provider
        {
            get { return _Provider; }
            set { TryUpdate(() => _Provider = value); }
        }

        /// <summary>
        /// 数据库连接的唯一键
        /// </summary>
        string INamedItem.Name
        {
            // ConfigKey also serves as the item name, so lookups of configs by name go by
            // ConfigKey.
            get { return ConfigKey; }
        }

        /// <summary>
        /// 输出配置的字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            INamedItem self = this;
            // The formatted text takes the item name, which is ConfigKey, as its argument.
            return Fmt.Format(R.Envir(108010004, "数据连接"), self.Name);
        }

        /// <summary>
        /// 计算意图的获取配置唯一键
        /// </summary>
        /// <param name="intention"></param>
        /// <returns></returns>
        public string CalcConfigKey(DbIntention intention)
        {
            // The read-only key is used only for the ReadOnly intention with a non-empty
            // RO_DataServer. For example, ConfigKey "Main" gives "Main.RO" in that case, and
            // "Main" for any other intention or when RO_DataServer is empty.
            if (intention == DbIntention.ReadOnly && RO_DataServer.IsNotEmpty())
                return ConfigKey + ".RO";
            return ConfigKey;
        }

        /// <summary>
        /// 根据意图返回连接字符串
        /// </summary>
        /// <param name="intention"></param>
        /// <returns></returns>
        public string GetConnectionString(DbIntention intention)
        {
            // The test is on RO_DataServer, not on RO_ConnectionString, which keeps it in step
            // with CalcConfigKey; if only RO_DataServer is filled in, the read-only string
            // returned may be empty.
            if (intention == DbIntention.ReadOnly && RO_DataServer.IsNotEmpty())
                return RO_ConnectionString;
            return ConnectionString;
        }
    }

}
