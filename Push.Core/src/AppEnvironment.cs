/*
 * Holds the process's runtime environment description, including start time, paths, licence dates,
 * database provider, service mode, identity and service status. Every settable property writes
 * through TryUpdate from BaseConfig, so once the object has been locked through IConfig.Locked any
 * direct assignment throws a WarnException. SetExpireDate, SetDbProvider, Starting and Ready can
 * still change values after locking, because each one unlocks, assigns and relocks in a finally
 * block. AppConfig reads ServiceMode and DbProvider from this object, and SaasEnv.ChangeTo refuses
 * to switch tenants until Status is Ready.
 */
using System;
using System.Globalization;

namespace Push.Core
{
    /// <summary>
    /// 运行环境信息
    /// </summary>
    public class AppEnvironment : BaseConfig, IConfig
    {
        #region ----属性----
        /// <summary>
        /// Backing fields are plain; only the property setters enforce the lock.
        /// </summary>
        private CultureInfo _Culture;
        private DateTime _Startup;
        private string _StartupPath;
        private string _TemporaryPath;
        private bool _Development;
        private string _AppID;
        private string _AccountID;
        private string _Edition;
        /// <summary>
        /// The licence start and end dates can be changed together through SetExpireDate after
        /// locking.
        /// </summary>
        private DateTime _ExpireSDate;
        private DateTime _ExpireEDate;
        private int _ExpireUseDays;
        private string _DbProvider;
        private string _SubVersion;
        private ServiceMode _ServiceMode;
        private string _ServiceName;
        private string _ClusterName;
        private string _ServiceIp;
        private int _ServicePort;
        /// <summary>
        /// Starts as NotStarted; SaasEnv.ChangeTo rejects calls until Ready has moved it to Ready.
        /// </summary>
        private ServiceStatus _Staus = ServiceStatus.NotStarted;
        private string _PublishNo;
        private DateTime _PublishDate;

        /// <summary>
        /// 文化区域
        /// </summary>
        public CultureInfo Culture
        {
            get => _Culture;
            // Routed through TryUpdate, which throws when the object is locked; every setter below
            // follows the same rule.
            set => TryUpdate(() => _Culture = value);
        }

        /// <summary>
        /// 启动时间
        /// </summary>
        public DateTime Startup
        {
            get => _Startup;
            set => TryUpdate(() => _Startup = value);
        }
        
        /// <summary>
        /// 程序目录
        /// </summary>
        public string StartupPath
        {
            get => _StartupPath;
            set => TryUpdate(() => _StartupPath = value);
        }

        /// <summary>
        /// 文档目录
        /// </summary>
        public string TemporaryPath
        {
            get => _TemporaryPath;
            set => TryUpdate(() => _TemporaryPath = value);
        }

        /// <summary>
        /// 开发模式
        /// </summary>
        public bool Development
        {
            get => _Development;
            set => TryUpdate(() => _Development = value);
        }

        /// <summary>
        /// 商户
        /// </summary>
        public string AccountID
        {
            get => _AccountID;
            set => TryUpdate(() => _AccountID = value);
        }

        /// <summary>
        /// 应用标识
        /// </summary>
        public string AppID
        {
            get => _AppID;
            set => TryUpdate(() => _AppID = value);
        }

        /// <summary>
        /// 授权开始日期 yyyy-MM-dd
        /// [自动检查]
        /// </summary>
        public DateTime ExpireSDate
        {
            get => _ExpireSDate;
            set => TryUpdate(() => _ExpireSDate = value);
        }

        /// <summary>
        /// 授权截止日期 yyyy-MM-dd
        /// [自动检查]
        /// </summary>
        public DateTime ExpireEDate
        {
            get => _ExpireEDate;
            set => TryUpdate(() => _ExpireEDate = value);
        }

        /// <summary>
        /// 授权使用天数
        /// [自动检查]
        /// </summary>
        public int ExpireUseDays
        {
            get => _ExpireUseDays;
            set => TryUpdate(() => _ExpireUseDays = value);
        }

        /// <summary>
        /// 密码授权截止日期
        /// </summary>
        /// <param name="expireSDate"></param>
        /// <param name="expireEDate"></param>
        public void SetExpireDate(DateTime expireSDate, DateTime expireEDate)
        {
            try
            {
                ((IConfig)this).UnLocked();
                this.ExpireSDate = expireSDate;
                this.ExpireEDate = expireEDate;
            }
            finally
            {
                ((IConfig)this).Locked();
            }
        }

        /// <summary>
        /// 版本号
        /// </summary>
        public string Edition
        {
            get => _Edition;
            set => TryUpdate(() => _Edition = value);
        }

        /// <summary>
        /// 单块版本模式
        /// </summary>
        public bool EditionIsSingle
        {
            get
            {
                // Exact case-insensitive match; a null or empty Edition is not Single.
                return string.Equals(Edition, "Single", StringComparison.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// 分块版本模式
        /// </summary>
        public bool EditionIsGroup
        {
            get
            {
                // Exact complement of EditionIsSingle, so any Edition other than Single, including
                // null, counts as group mode.
                return !string.Equals(Edition, "Single", StringComparison.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// 子版本号
        /// </summary>
        public string SubVersion
        {
            get => _SubVersion;
            set => TryUpdate(() => _SubVersion = value);
        }

        /// <summary>
        /// 发行号
        /// </summary>
        public string PublishNo
        {
            get => _PublishNo;
            set => TryUpdate(() => _PublishNo = value);
        }

        /// <summary>
        /// 发行日期 yyyy-mm-dd
        /// </summary>
        public DateTime PublishDate
        {
            get => _PublishDate;
            set => TryUpdate(() => _PublishDate = value);
        }

        /// <summary>
        /// 数据库类型
        /// </summary>
        public string DbProvider
        {
            get => _DbProvider;
            set => TryUpdate(() => _DbProvider = value);
        }

        public void SetDbProvider(string dbProvider)
        {
            try
            {
                ((IConfig)this).UnLocked();
                this.DbProvider = dbProvider;
            }
            finally
            {
                ((IConfig)this).Locked();
            }
        }

        /// <summary>
        /// 服务模式
        /// </summary>
        public ServiceMode ServiceMode
        {
            get => _ServiceMode;
            set => TryUpdate(() => _ServiceMode = value);
        }

        /// <summary>
        /// 服务名
        /// </summary>
        public string ServiceName
        {
            get => _ServiceName;
            set => TryUpdate(() => _ServiceName = value);
        }

        /// <summary>
        /// 集群名
        /// </summary>
        public string ClusterName {
            get => _ClusterName;
            set => TryUpdate(() => _ClusterName = value);
        }

        /// <summary>
        /// 服务IP
        /// </summary>
        public string ServiceIp
        {
            get => _ServiceIp;
            set => TryUpdate(() => _ServiceIp = value);
        }

        /// <summary>
        /// 服务端口
        /// </summary>
        public int ServicePort
        {
            get => _ServicePort;
            set => TryUpdate(() => _ServicePort = value);
        }
        
        /// <summary>
        /// 服务状态
        /// </summary>
        public ServiceStatus Status
        {
            get => _Staus;
            set => TryUpdate(() => _Staus = value);
        }

        public void Starting()
        {
            try
            {
                ((IConfig)this).UnLocked();
                Status = ServiceStatus.Starting;
            }
            finally
            {
                ((IConfig)this).Locked();
            }
        }

        public void Ready()
        {
            try
            {
                ((IConfig)this).UnLocked();
                // Ready is the state that SaasEnv.ChangeTo checks before it switches tenants.
                Status = ServiceStatus.Ready;
            }
            finally
            {
                ((IConfig)this).Locked();
            }
        }
        #endregion ----属性----
    }
}
