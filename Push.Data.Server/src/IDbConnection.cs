using System;
using System.Data;


namespace Push.Data.Server
{
    /// <summary>
    /// 数据库连接对象
    /// </summary>
    public interface IDbConnection : IDbConnectionExecuting, IDisposable
    {
        /// <summary>
        /// 数据库提供程序
        /// </summary>
        DbProvider Provider { get; }

        /// <summary>
        /// 数据库服务器名称、IP、以及端口等信息
        /// </summary>
        string DataServer { get; }

        /// <summary>
        /// 数据库名称
        /// </summary>
        string Database { get; }

        /// <summary>
        /// 打开数据库
        /// </summary>
        void Open();

        /// <summary>
        /// 关闭数据库
        /// </summary>
        void Close();

        /// <summary>
        /// 获取一个值指示数据库连接是否已打开
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// 开始一个事物
        /// </summary>
        void BeginTransaction(DbTransactionOptions options);

        /// <summary>
        /// 开始一个查询事物
        /// </summary>
        void BeginQuery(DbTransactionOptions options);

        /// <summary>
        /// 回滚事物
        /// </summary>
        void Rollback();

        /// <summary>
        /// 提交事物
        /// </summary>
        void Commit();

        /// <summary>
        /// 当前数据库连接实例是否在事物中
        /// </summary>
        bool InTransaction { get; }

        /// <summary>
        /// 返回当前事物对象
        /// </summary>
        IDbTransaction Transaction { get; }

        /// <summary>
        /// 当前执行连接的事物级别
        /// </summary>
        IsolationLevel TransactionLevel { get; }

    }
}
