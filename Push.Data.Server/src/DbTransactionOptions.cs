/*
 * DbTransactionOptions carries an operation name and two timeouts in seconds, and Default supplies
 * -1 for both. DbTransactionWatch pairs those options with a connection and a Stopwatch that
 * starts when the watch is created. While the transaction runs, the watch can push the command
 * timeout onto a System.Data.Common.DbCommand and compare the total elapsed time against Timeout,
 * throwing WarnException once it is exceeded. A zero or negative value turns the matching check
 * off.
 */
using System;
using Push.Core;

namespace Push.Data.Server
{
    /// <summary>
    /// 事务参数
    /// </summary>
    public class DbTransactionOptions
    {
        /// <summary>
        /// 操作名称
        /// 对大该参数最好来自[调用者.方法名] 的格式
        /// 例如 GatherParameterGet.All
        /// </summary>
        public string Operation { get; set; }

        /// <summary>
        /// 超时 单位秒
        /// 指的是整个方法的执行总时间，因为一般一个内存级方法包含多次数据库操作，不应该单指单个数据库操作时长
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// 命令超时 单位秒
        /// </summary>
        public int CommandTimeout { get; set; }

        /// <summary>
        /// 默认
        /// </summary>
        public static DbTransactionOptions Default
        {
            get 
            {
                // A new instance is made on each read, so changes to the returned options never
                // reach other callers; Operation stays null.
                var result = new DbTransactionOptions();
                result.Timeout = -1;
                result.CommandTimeout = -1;
                return result;
            }
        }
    }

    /// <summary>
    /// 事务计时器
    /// </summary>
    public class DbTransactionWatch
    {
        /// <summary>
        /// The constructor is private, so a watch is only made through StartNew, and timing begins
        /// at creation.
        /// </summary>
        private DbTransactionWatch(IDbConnection connection, DbTransactionOptions transactionOptions)
        {
            Connection = connection;
            TransactionOptions = transactionOptions;
            Stopwatch = System.Diagnostics.Stopwatch.StartNew();
        }
        /// <summary>
        /// 创建一个新的计时器
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="transactionOptions"></param>
        /// <returns></returns>
        public static DbTransactionWatch StartNew(IDbConnection connection, DbTransactionOptions transactionOptions)
        {
            return new DbTransactionWatch(connection, transactionOptions);
        }

        /// <summary>
        /// 连接
        /// </summary>
        public IDbConnection Connection { get; }

        /// <summary>
        /// 事务的参数
        /// </summary>
        public DbTransactionOptions TransactionOptions { get; }

        /// <summary>
        /// 计时器
        /// </summary>
        public System.Diagnostics.Stopwatch Stopwatch { get; }

        /// <summary>
        /// 重置命令超时
        /// </summary>
        /// <param name="command"></param>
        public void ResetCommandTimeOut(System.Data.Common.DbCommand command)
        {
            int commandTimeOut = TransactionOptions.CommandTimeout;
            // Only a positive value overrides the command's own timeout; with the -1 from Default
            // the command is left unchanged.
            if (commandTimeOut > 0)
                command.CommandTimeout = commandTimeOut;
        }

        /// <summary>
        /// 检查超时 如果内部检查引发了超时会抛异常
        /// </summary>
        public void CheckTimeout()
        {
            int timeout = this.TransactionOptions.Timeout;
            // Convert.ToInt32 rounds the elapsed seconds to the nearest whole number, with halves
            // going to even. With Timeout 30, 30.4 s gives 30 and passes, 30.5 s also gives 30,
            // and 30.6 s gives 31 and throws.
            int elapsed = Convert.ToInt32(Stopwatch.Elapsed.TotalSeconds);
            //如果总超时时间大于0,并且当前所有经过的时间大于设置的总超时时间则直接抛异常
            if (timeout > 0 && elapsed > timeout)
            {
                // The operation name and the rounded elapsed seconds are placed into the exception
                // message.
                string operation = TransactionOptions.Operation;
                //抛异常
                throw new WarnException(1080016, string.Format(R.G(108017001), operation, elapsed));
            }
        }
    }
}
