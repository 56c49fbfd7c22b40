/*
 * Implements IDbLogger with four empty methods, so every command or bulk-copy write, its elapsed
 * time and any exception passed in are discarded; it can be set as DbSettings.Logger when no
 * database log is wanted.
 */
using System;
using Push.Data;

namespace Push.Data.Server
{
    /// <summary>
    /// Db不记录日志
    /// </summary>
    public class DbNoneLogger : IDbLogger
    {
        #region IDbLogger 成员

        public void Write(DbConnection conn, DbCommand command, TimeSpan elapsed)
        {
        }

        public void Write(DbConnection conn, DbBulkCopy bulkCopy, TimeSpan elapsed)
        {
        }

        public void WriteError(DbConnection conn, DbCommand command, TimeSpan elapsed, Exception except)
        {
        }

        public void WriteError(DbConnection conn, DbBulkCopy bulkCopy, TimeSpan elapsed, Exception except)
        {
        }

        #endregion
    }
}
