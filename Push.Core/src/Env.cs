/*
 * Represents one tenant, identified by company, account and corp ids, with its own configuration
 * registry and data store. IfNotInit performs one-time setup under a lock: it clears both
 * containers, runs every IEnvStartup service registered in AppRoot in ascending SortIndex order,
 * then calls TaskManager.Init. SaasEnv.ChangeTo uses its return value to decide whether to
 * auto-reload existing data instead.
 */
using System;
using System.Collections.Generic;

namespace Push.Core
{
	public class Env
	{
        readonly object lockInit = new object();

        public Env(string companyId, string accountId, string corpId, string appId)
		{
            CompanyID = companyId;
            AccountID = accountId;
            CorpID = corpId;
            AppID = appId;
            Config = new EnvConfig();
            Store = new EnvStore();
            IsInit = false;
		}

        /// <summary>
        /// 销售平台
        /// </summary>
        public string CompanyID
        {
            get;
            private set;
        }

        /// <summary>
        /// 商户
        /// </summary>
        public string AccountID
        {
            get;
            private set;
        }
        
		/// <summary>
        /// 所属机构
		/// </summary>
        public string CorpID
        {
            get;
            private set;
        }

        /// <summary>
        /// 应用唯一标识
        /// </summary>
        public string AppID
        {
            get;
            private set;
        }

        /// <summary>
        /// 用户数
        /// </summary>
        public string NumUsers
        {
            get;
            set;
        }

        /// <summary>
        /// 模块
        /// </summary>
        public string Modules
        {
            get;
            set;
        }

        /// <summary>
        /// 应用程序版本
        /// </summary>
        public string AppVersion
        {
            get;
            set;
        }

        /// <summary>
        /// 授权开始日期
        /// </summary>
        public DateTime ExpireSDate
        {
            get;
            set;
        }

        /// <summary>
        /// 授权截止日期
        /// </summary>
        public DateTime ExpireEDate
        {
            get;
            set;
        }

        /// <summary>
        /// 计算唯一ID
        /// </summary>
        public string CalcUniqueID()
        {
            // Example: ids c1, a1 and x1 give "C1:A1:X1"; a null id contributes an empty segment.
            return (CompanyID + ":" + AccountID + ":" + CorpID).ToUpper();
        }
            
        /// <summary>
        /// 数据库类型
        /// </summary>
        public string DbProvider
        {
            get;
            set;
        }

        /// <summary>
        /// 是否启动SqlServer数据库
        /// </summary>
        public bool UseMsSql
        {
            get
            {
                return string.Equals(DbProvider, "MsSql", StringComparison.CurrentCultureIgnoreCase);
            }
        }

		public EnvConfig Config
		{
			get;
			private set;
		}

        public EnvStore Store
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否已经初始化
        /// </summary>
        public bool IsInit
        {
            get;
            private set;
        }

        public bool IfNotInit()
        {
            // True only for the call that actually runs the setup. A call that finds the work
            // already done, or that waits on the lock while another thread finishes it, returns
            // false.
            var isInit = false;
            if (!this.IsInit)
            {
                lock (lockInit)
                {
                    // This second check inside the lock stops two threads that both saw IsInit
                    // false from initializing twice.
                    if (!this.IsInit)
                    {
                        var fxLog = AppRoot.FLog_FX;
                        fxLog.Info($"{R.G(109007002, "开始初始化企业")}: {this.CalcUniqueID()}");

                        try
                        {
                            // Clearing first means startup items always begin from empty
                            // containers, including after a failed earlier attempt.
                            Store.Clear();
                            Config.Clear();

                            var envStarupList = new List<IEnvStartup>();
                            envStarupList.AddRange(AppRoot.GetServices<IEnvStartup>());
                            // Sorted by ascending SortIndex; List.Sort is not stable, so items
                            // with equal SortIndex run in no fixed order.
                            envStarupList.Sort((x, y) => x.SortIndex.CompareTo(y.SortIndex));
                            foreach (var item in envStarupList)
                            {
                                item.Init(this, fxLog);
                            }

                            TaskManager.Init(this);
                        }
                        catch (Exception ex)
                        {
                            AppRoot.FLog_FX.Warn(string.Format(R.G(109007004, "企业初始化异常"), this.CalcUniqueID()), ex);
                            // Logged, then wrapped in ShellException; IsInit stays false, so the
                            // next call retries the whole setup.
                            throw new ShellException(ex);
                        }

                        fxLog.Info($"{R.G(109007003, "结束初始化企业")}: {this.CalcUniqueID()}");

                        isInit = true;
                    }
                    // Reached only when no exception was thrown, so a failed run never marks the
                    // tenant as initialized.
                    this.IsInit = true;
                }
            }

            return isInit;
        }
	}
}
