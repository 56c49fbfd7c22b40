/*
 * Wraps an inner IDbConnection for one named connection and adds bookkeeping around it: each open,
 * each outermost transaction start, each executed command and each bulk copy is counted through
 * DbCounter. Commands are timed with a Stopwatch and logged through the IDbLogger taken from
 * AppRoot, and failures are logged, then rethrown wrapped in ShellException. Transaction calls
 * nest through a private depth counter, so only the outermost BeginQuery or BeginTransaction
 * starts the inner transaction. Only the matching outermost Commit flushes the DbBuffer, commits
 * the inner connection and clears the DbAccess. A Rollback at any depth marks the whole nesting,
 * so a later Commit throws instead of committing.
 */
using Push.Core;
using Push.Data.Query;
using Push.Utils;
using System;
using System.Data;
using System.Diagnostics;

namespace Push.Data.Server
{
    /// <summary>
    /// 数据库连接
    /// </summary>
    public class DbConnection : IDbConnection, IDbConnectionExecuting, IDisposable, INamedItem
    {
        #region 构建 创建/移除 使用

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">连接名</param>
        /// <param name="connection">连接</param>
        /// <param name="pooling">池化</param>
        internal DbConnection(string name, IDbConnection connection, DbConnectionPooling pooling)
        {
            // Name, Connection and Pooling are set before Buffer and Access are built, so those
            // constructors already see them when they receive this.
            Name = name;
            Connection = connection;
            Pooling = pooling;

            Buffer = new DbBuffer(this);
            Access = new DbAccess(this);

            // The connection starts outside any nesting, with depth zero and no rollback mark.
            tranTimes = 0;
            tranRollback = false;
        }

        /// <summary>
        /// 提供者
        /// </summary>
        public DbProvider Provider
        {
            // Provider, DataServer and Database are read from the inner connection on each access
            // and are not stored here.
            get { return Connection.Provider; }
        }

        /// <summary>
        /// 数据服务器
        /// </summary>
        public string DataServer 
        {
            get { return Connection.DataServer; }
        }

        /// <summary>
        /// 数据库名称
        /// </summary>
        public string Database 
        {
            get { return Connection.Database; }
        }

        /// <summary>
        /// 度据库连接
        /// </summary>
        public IDbConnection Connection { get; }

        /// <summary>
        /// 连接池化
        /// </summary>
        public DbConnectionPooling Pooling { get; }

        /// <summary>
        /// 缓冲
        /// </summary>
        public DbBuffer Buffer { get; }

        /// <summary>
        /// 使用中
        /// </summary>
        public DbAccess Access { get; }
        #endregion

        #region 连接打开关闭

        /// <summary>
        /// The open is counted before the inner Open runs, so a failed open is still counted.
        /// </summary>
        void IDbConnection.Open()
        {
            //计数
            DbCounter.Inc_Connection();
            //打开
            Connection.Open();
        }
        void IDbConnection.Close()
        {
            // Close is forwarded only while the inner connection reports that it is open, so
            // calling Close on a closed connection does nothing here.
            bool open = Connection.IsOpen;
            if (open)
            {
                //关闭
                Connection.Close();
            }
        }

        /// <summary>
        /// 数据库是否已经打开了连接
        /// </summary>
        bool IDbConnection.IsOpen
        {
            get { return Connection.IsOpen; }
        }
        #endregion

        #region 事物

        /// <summary>
        /// 开始查询
        ///  （不加锁的更新和添加都是不允许的）
        /// </summary>
        /// <param name="options"></param>
        void IDbConnection.BeginQuery(DbTransactionOptions options)
        {
            // Only the outermost call, at depth zero, clears the rollback mark, counts the start
            // and begins the inner query; nested calls only raise the depth. BeginQuery and
            // BeginTransaction share this depth, so whichever comes first decides what the inner
            // connection starts, and the options of later nested calls are not used.
            if (tranTimes == 0)
            {
                tranRollback = false;
                DbCounter.Inc_TransQuery();
                Connection.BeginQuery(options);
            }
            tranTimes++;
        }
        /// <summary>
        /// Number of Begin calls not yet matched by a Commit or Rollback; the inner transaction is
        /// started when this goes from 0 to 1 and finished when it returns to 0.
        /// </summary>
        private int tranTimes;
        /// <summary>
        /// Set by any Rollback and cleared only by the next outermost Begin, so one nested rollback
        /// makes every remaining Commit of that nesting throw.
        /// </summary>
        private bool tranRollback;
        /// <summary>
        /// 开始事务
        /// </summary>
        /// <param name="options"></param>
        void IDbConnection.BeginTransaction(DbTransactionOptions options)
        {
            // Follows the same depth rule as BeginQuery; for example, two Begin calls give depth 2
            // with a single inner transaction.
            if (tranTimes == 0)
            {
                tranRollback = false;
                DbCounter.Inc_Transaction();
                Connection.BeginTransaction(options);
            }
            tranTimes++;
        }

        /// <summary>
        /// 回滚事务
        /// </summary>
        void IDbConnection.Rollback()
        {
            // The mark is set first, so even a nested rollback blocks the outer commit. Example:
            // Begin, Begin, Rollback leaves depth 1 with the inner transaction still open; an
            // outer Commit then throws, while an outer Rollback brings the depth to 0 and rolls
            // back for real.
            tranRollback = true;
            // The depth is not lowered below zero here, so an extra Rollback leaves it at zero.
            if (tranTimes > 0) tranTimes--;
            // The inner rollback and the clearing of Access happen only at depth zero and only
            // while the inner connection reports an open transaction.
            if (tranTimes == 0 && Connection.InTransaction)
            {
                Connection.Rollback();
                Access.Clear();
            }
        }

        /// <summary>
        /// 提交事务
        /// </summary>
        void IDbConnection.Commit()
        {
            // Once a rollback has been recorded in this nesting, Commit at any level throws, and
            // the depth is left unchanged.
            if (tranRollback)
            {
                throw new WarnException(1020002, R.G(102008002));
            }
            // A nested Commit only lowers the depth; for example, from depth 2 this leaves 1 and
            // returns without committing.
            tranTimes--;
            if (tranTimes == 0)
            {
                try
                {
                    // The depth is raised back to 1 while the buffer is flushed, so any
                    // Begin/Commit pair made through this connection during Buffer.Commit nests
                    // instead of starting or committing the inner transaction. The finally block
                    // restores 0 even if the flush throws, and in that case the inner Commit below
                    // is not reached.
                    tranTimes++;
                    //提交缓存
                    Buffer.Commit();
                }
                finally
                {
                    tranTimes--;
                }
                //提交连接
                Connection.Commit();

                // Access is cleared and CommitFinish is called only after the inner commit has
                // returned.
                Access.Clear();
                Buffer.CommitFinish();
            }
        }
        /// <summary>
        /// 事务执行中
        /// </summary>
        public bool InTransaction
        {
            // Reports the inner connection's own state, not the nesting depth kept here.
            get { return Connection.InTransaction; }
        }
        /// <summary>
        /// 当前事务 如果没有为null
        /// </summary>
        public IDbTransaction Transaction
        {
            get { return Connection.Transaction; }
        }
        /// <summary>
        /// 事务等级
        /// </summary>
        public IsolationLevel TransactionLevel
        {
            get { return Connection.TransactionLevel; }
        }
        #endregion

        #region 直接执行命令

        /// <summary>
        /// 执行非查询命令
        /// </summary>
        /// <param name="command"></param>
        public int ExecuteNonQuery(DbCommand command)
        {
            // The execute methods share one pattern. Timing starts before counting, and the logger
            // is resolved outside the try, so a failure to resolve it is not logged. A success
            // logs the elapsed time; any exception from the inner call or the logger is logged
            // with the elapsed time and rethrown wrapped in ShellException.
            Stopwatch watch = Stopwatch.StartNew();
            IDbLogger logger = AppRoot.Get<IDbLogger>();
            try
            {
                // Each call counts one command. A non-query run while the inner connection is not
                // in a transaction is also counted as unsafe.
                DbCounter.Inc_Command();
                //这个在范变更时才需要
                if (!Connection.InTransaction)
                    DbCounter.Inc_UnsafeNonQuery();
                int result = Connection.ExecuteNonQuery(command);
                logger.Write(this, command, watch.Elapsed);
                return result;
            }
            catch (Exception ex)
            {
                logger.WriteError(this, command, watch.Elapsed, ex);
                throw new ShellException(ex);
            }
        }

        /// <summary>
        /// 直接执行命令返回结果
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public object ExecuteScalar(DbCommand command)
        {
            Stopwatch watch = Stopwatch.StartNew();
            IDbLogger logger = AppRoot.Get<IDbLogger>();
            try
            {
                DbCounter.Inc_Command();
                object result = Connection.ExecuteScalar(command);
                logger.Write(this, command, watch.Elapsed);
                return result;
            }
            catch (Exception ex)
            {
                logger.WriteError(this, command, watch.Elapsed, ex);
                throw new ShellException(ex);
            }
        }


        /// <summary>
        /// 直接执行读取
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public IDataReader ExecuteReader(DbCommand command)
        {
            Stopwatch watch = Stopwatch.StartNew();
            IDbLogger logger = AppRoot.Get<IDbLogger>();
            try
            {
                DbCounter.Inc_Command();
                // The logged time covers only getting the reader back; the rows are read by the
                // caller after this returns.
                IDataReader result = Connection.ExecuteReader(command);
                logger.Write(this, command, watch.Elapsed);
                return result;
            }
            catch (Exception ex)
            {
                logger.WriteError(this, command, watch.Elapsed, ex);
                throw new ShellException(ex);
            }
        }

        /// <summary>
        /// 直接执行命令返回表
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public DataTable ExecuteDataTable(DbCommand command)
        {
            Stopwatch watch = Stopwatch.StartNew();
            IDbLogger logger = AppRoot.Get<IDbLogger>();
            try
            {
                DbCounter.Inc_Command();
                DataTable result = Connection.ExecuteDataTable(command);
                logger.Write(this, command, watch.Elapsed);
                return result;
            }
            catch (Exception ex)
            {
                logger.WriteError(this, command, watch.Elapsed, ex);
                throw new ShellException(ex);
            }
        }

        /// <summary>
        /// 调用过程
        /// 需要 设置CommandText ， 循环设置 Parameters 之后调用 ExecuteNonQuery() 执行
        /// </summary>
        /// <param name="procedure"></param>
        /// <param name="dbParameters"></param>
        /// <returns></returns>
        public DbCommand CallProcedure(string procedure, params DbParameter[] dbParameters)
        {
            // The direct cast throws InvalidCastException if the inner connection does not
            // implement IDbConnectionExecuting. Nothing is counted or logged here, and the
            // returned command still has to be executed.
            IDbConnectionExecuting exec = (IDbConnectionExecuting)Connection;
            return exec.CallProcedure(procedure, dbParameters);
        }

        /// <summary>
        /// 批量添加数据
        /// </summary>
        /// <param name="bulkCopy"></param>
        public void ExecuteBulkCopy(DbBulkCopy bulkCopy)
        {
            Stopwatch watch = Stopwatch.StartNew();
            IDbLogger logger = AppRoot.Get<IDbLogger>();
            try
            {
                //统计
                DbCounter.Inc_BulkCopy();
                // Inserted rows are counted from the DataTable before the copy runs, so a failed
                // copy is still counted; like a non-query, a copy outside a transaction is also
                // counted as unsafe.
                DbCounter.Inc_Insert(bulkCopy.DataTable.Rows.Count);
                //这个需要
                if (!Connection.InTransaction)
                    DbCounter.Inc_UnsafeNonQuery();
                //执行
                Connection.ExecuteBulkCopy(bulkCopy);

                logger.Write(this, bulkCopy, watch.Elapsed);
            }
            catch (Exception ex)
            {
                logger.WriteError(this, bulkCopy, watch.Elapsed, ex);
                throw new ShellException(ex);
            }
        }
        #endregion

        #region 基础接口

        /// <summary>
        /// 连接名
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 输出配置的字符串
        /// </summary>
        public string Desc
        {
            get { return R.G(102008001); }
        }

        /// <summary>
        /// 输出
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The text from Desc is used as the format string and Name as its argument.
            return Fmt.Format(Desc, Name);
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Only the inner connection is disposed; this connection's entry in Pooling is left as
            // it is.
            Connection.Dispose();
        }
        #endregion
    }
}
