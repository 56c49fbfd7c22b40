using System;

namespace Push.Data.Server
{
    /// <summary>
    /// 数据库日志
    /// </summary>
    public interface IDbLogger
    {
        /// <summary>
        /// 写入数据库执行日志
        /// </summary>
        /// <param name="command">数据库命令</param>
        /// <param name="elapsed">执行消耗的时间</param>
        void Write(DbConnection conn, DbCommand command, TimeSpan elapsed);

        /// <summary>
        /// 写入数据库执行日志
        /// </summary>
        /// <param name="bulkCopy">数据库批量复制</param>
        /// <param name="elapsed">执行消耗的时间</param>
        void Write(DbConnection conn, DbBulkCopy bulkCopy, TimeSpan elapsed);

        /// <summary>
        /// 写入数据库执行错误日志
        /// </summary>
        /// <param name="command">数据库命令</param>
        /// <param name="elapsed">执行消耗的时间</param>
        /// <param name="except">执行中发生的异常</param>
        void WriteError(DbConnection conn, DbCommand command, TimeSpan elapsed, Exception except);

        /// <summary>
        /// 写入数据库执行错误日志
        /// </summary>
        /// <param name="bulkCopy">数据库批量复制组件</param>
        /// <param name="elapsed">执行消耗的时间</param>
        /// <param name="except">执行中发生的异常</param>
        void WriteError(DbConnection conn, DbBulkCopy bulkCopy, TimeSpan elapsed, Exception except);
    }
}
