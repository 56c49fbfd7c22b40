/*
 * Stores database configuration in the application-wide AppConfig registry. Initialize replaces
 * the registered DbConfigState and all connection configs with the ones supplied, and the static
 * accessors read them back. Connection configs are looked up by ConfigKey, and DefaultKey is the
 * key the Current accessors of DbAccess and DbBuffer pass to DbManager. DbConfigState holds
 * runtime switches with their starting values, and every setter goes through TryUpdate.
 */
namespace Push.Data.Server
{
    using Push.Core;

    /// <summary>
    /// 数据库连接的提供
    /// </summary>
    public class DbConfig
    {
        /// <summary>
        /// 默认Key
        /// </summary>
        public const string DefaultKey = "Default";
        /// <summary>
        /// 备用数据库Key
        /// </summary>
        public const string Backup = "Backup";
        /// <summary>
        /// 初始化。
        /// </summary>
        /// <param name="iLog">日志器</param>
        /// <param name="state">状态</param>
        /// <param name="listConnects">连接配置</param>
        public static void Initialize(IFlog iLog, DbConfigState state, DbConnectionConfig[] listConnects)
        {
            // The localized label is reused as the prefix of every log line written during
            // initialization.
            string dbInit = R.Envir(108010001, "Db配置");
            iLog.Info(dbInit);
            //清空
            AppConfig.UnRegisterAll<DbConfigState>();
            AppConfig.UnRegisterAll<DbConnectionConfig>();
            //系统控制项
            {
                iLog.Info(string.Format("{0} - {1}", dbInit, R.Envir(108010003, "系统控制项")));
                AppConfig.Register<DbConfigState>(state);
            }
            //所有连接数据
            listConnects.ForEach(conn =>
            {
                iLog.Info(string.Format("{0} - {1}: [{2}]{3}", dbInit, R.Envir(108010004, "数据连接"), conn.ConfigKey, conn.ConfigName));
                // Each connection is registered under its ConfigKey, which is the key GetConnect
                // and Exists look up.
                AppConfig.Register<DbConnectionConfig>(conn.ConfigKey, conn);
            });
        }
        /// <summary>
        /// 获取状态值
        /// </summary>
        public static DbConfigState State => AppConfig.Get<DbConfigState>();
        /// <summary>
        /// 获取默认的数据库配置
        /// </summary>
        public static DbConnectionConfig Default => AppConfig.Get<DbConnectionConfig>(DefaultKey);
        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <param name="configKey">配置编码</param>
        /// <returns>返回结果</returns>
        public static DbConnectionConfig GetConnect(string configKey)
        {
            // The result for an unregistered key depends on AppConfig.Get. Exists lets callers
            // check a key first.
            return AppConfig.Get<DbConnectionConfig>(configKey);
        }
        /// <summary>
        /// 是否存在连接
        /// </summary>
        /// <param name="configKey">配置编码</param>
        /// <returns>返回结果</returns>
        public static bool Exists(string configKey)
        {
            // Reports whether Initialize registered a connection under this key.
            return AppConfig.IsRegister<DbConnectionConfig>(configKey);
        }
    }
    /// <summary>
    /// 状态
    /// </summary>
    public class DbConfigState : BaseConfig
    {
        /// <summary>
        /// 构造
        /// </summary>
        public DbConfigState()
        {
            // Starting values: change retention, timestamps, timing and failure tracking are open;
            // SQL tracking and transactional FindForUpdate are closed. The fields are written
            // directly here, bypassing TryUpdate.
            _UpdateChanged = DbRunState.Open;
            _DateTimeStamp = DbRunState.Open;
            _SqlTracking = DbRunState.Closed;
            _TimeTracking = DbRunState.Open;
            _FailTracking = DbRunState.Open;
            _Transaction_Find_For_Update = DbRunState.Closed;
        }
        /// <summary>
        /// Backing fields, so the property setters can route changes through TryUpdate.
        /// </summary>
        private DbRunState _DateTimeStamp;
        private DbRunState _UpdateChanged;
        private DbRunState _SqlTracking;
        private DbRunState _TimeTracking;
        private DbRunState _FailTracking;
        private DbRunState _Transaction_Find_For_Update;
        /// <summary>
        /// 日期时间戳
        /// </summary>
        public DbRunState DateTimeStamp { get => _DateTimeStamp; set => TryUpdate(() => _DateTimeStamp = value); }
        /// <summary>
        /// 更新保留改变内容
        /// </summary>
        public DbRunState UpdateChanged { get => _UpdateChanged; set => TryUpdate(() => _UpdateChanged = value); }
        /// <summary>
        /// Sql跟踪
        /// </summary>
        public DbRunState SqlTracking { get => _SqlTracking; set => TryUpdate(() => _SqlTracking = value); }
        /// <summary>
        /// 时间跟踪
        /// </summary>
        public DbRunState TimeTracking { get => _TimeTracking; set => TryUpdate(() => _TimeTracking = value); }
        /// <summary>
        /// 失败跟踪
        /// </summary>
        public DbRunState FailTracking { get => _FailTracking; set => TryUpdate(() => _FailTracking = value); }
        /// <summary>
        /// 事务里 FindForUpdate 操作
        /// </summary>
        public DbRunState Transaction_Find_For_Update { get => _Transaction_Find_For_Update; set => TryUpdate(() => _Transaction_Find_For_Update = value); }
    }
}
