/*
 * Creates an instance of a given type on first request and returns that same instance afterwards.
 * SyncRoot supplies a lock object that is itself created lazily, and GetSingleton locks on it for
 * double-checked creation through Activator.CreateInstance.
 */
namespace Push.Data
{
	using System;
	using System.Threading;
    using Push.Utils;

    /// <summary>
    /// 延迟创建
    /// </summary>
	public class DelayObject
	{
        /// <summary>
        /// 构建DelayObject
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="parameters">初始化参数</param>
        public DelayObject(Type type,params object[] parameters)
        {
            Type = type;
            Parameters = parameters;
        }

        #region Value members

        /// <summary>
        /// 类型
        /// </summary>
        public Type Type
        {
            get;
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public object[] Parameters
        {
            get;
        }

        /// <summary>
        /// 锁
        /// </summary>
        public object SyncRoot
        {
            get
            {
                if (syncRoot == null)
                {
                    // CompareExchange keeps whichever object was stored first, so racing threads
                    // all read the same lock object.
                    Interlocked.CompareExchange(ref syncRoot, new object(), null);
                }
                return syncRoot;
            }
        }
        private object syncRoot;

        #endregion

        /// <summary>
        /// 获取单个实例
        /// </summary>
        /// <returns>单个实例</returns>
        public object GetSingleton()
        {
            if (singleton == null)
            {
                lock (SyncRoot)
                {
                    // Checked again inside the lock so a thread that waited while another created
                    // the instance does not make a second one.
                    if (singleton == null)
                    {
                        // With no stored arguments the parameterless constructor is used; a
                        // constructor that throws leaves singleton null, so the next call tries
                        // again.
                        if (Parameters.IsNotEmpty())
                        {
                            singleton = Activator.CreateInstance(Type, Parameters);
                        }
                        else singleton = Activator.CreateInstance(Type);
                    }
                }
            }
            return singleton;
        }
        private object singleton;
    }
}
