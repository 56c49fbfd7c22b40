using Push.Data;
using Push.Data.Server;
using Push.Utils;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Push.Export
{
    /// <summary>
    /// SQL Server implementation of the application's connection interface, wrapping one SqlClient connection for its
    /// whole lifetime (the counterpart of MySqlConnection).
    /// </summary>
    public class MsSqlConnection : Push.Data.Server.IDbConnection, IDbConnectionExecuting
    {
        public MsSqlConnection(string connectionString)
        {
            ConnectionString = connectionString;
            // The connection starts closed; Open must be called before any Execute method.
            Connection = new SqlConnection(ConnectionString);
            InTransaction = false;
        }

        public DbProvider Provider => DbProvider.MsSql;

        public string ConnectionString { get; }

        public string DataServer => new SqlConnectionStringBuilder(ConnectionString).DataSource;

        public string Database => new SqlConnectionStringBuilder(ConnectionString).InitialCatalog;

        public SqlConnection Connection { get; }

        public void Open()
        {
            Connection.Open();
        }

        public void Close()
        {
            Connection.Close();
        }

        public void Dispose()
        {
            // Only a transaction still open is disposed here; one already ended by Commit or
            // Rollback has InTransaction false.
            if (InTransaction)
            {
                Transaction.Dispose();
            }
            Connection.Dispose();
        }

        public bool IsOpen => Connection.State == ConnectionState.Open;

        IDbTransaction Push.Data.Server.IDbConnection.Transaction => Transaction;

        public SqlTransaction Transaction { get; private set; }

        public DbTransactionWatch TransactionWatch { get; private set; }

        public bool InTransaction { get; private set; }

        /// <summary>
        /// Unspecified whenever no transaction is open.
        /// </summary>
        public IsolationLevel TransactionLevel => InTransaction ? Transaction.IsolationLevel : IsolationLevel.Unspecified;

        public void BeginTransaction(DbTransactionOptions options)
        {
            // Writes run at ReadCommitted, while BeginQuery uses ReadUncommitted.
            Transaction = Connection.BeginTransaction(IsolationLevel.ReadCommitted);
            TransactionWatch = DbTransactionWatch.StartNew(this, options);
            // Set last, so if BeginTransaction throws, InTransaction stays false.
            InTransaction = true;
        }

        public void BeginQuery(DbTransactionOptions options)
        {
            // ReadUncommitted lets queries read rows that other transactions have not yet
            // committed, without waiting on their locks.
            Transaction = Connection.BeginTransaction(IsolationLevel.ReadUncommitted);
            TransactionWatch = DbTransactionWatch.StartNew(this, options);
            InTransaction = true;
        }

        public void Rollback()
        {
            // If Rollback throws, InTransaction stays true and Dispose still disposes the
            // transaction.
            Transaction.Rollback();
            InTransaction = false;
        }

        public void Commit()
        {
            Transaction.Commit();
            InTransaction = false;
        }

        private SqlCommand Prepare(DbCommand command)
        {
            var sqlCommand = MsSqlHelper.ToCommand(command);
            sqlCommand.Connection = Connection;
            // Inside a transaction every command must carry it, or SqlClient refuses to run the
            // command. Each command also checks the transaction's time budget and gets its timeout
            // reset.
            if (InTransaction)
            {
                sqlCommand.Transaction = Transaction;
                TransactionWatch.CheckTimeout();
                TransactionWatch.ResetCommandTimeOut(sqlCommand);
            }
            return sqlCommand;
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            var sqlCommand = Prepare(command);
            int result = sqlCommand.ExecuteNonQuery();
            // Output and return values can only be read after execution, so they are copied back
            // to the caller's command here.
            CopyParamValues(command, sqlCommand);
            return result;
        }

        public object ExecuteScalar(DbCommand command)
        {
            var sqlCommand = Prepare(command);
            object value = sqlCommand.ExecuteScalar();
            CopyParamValues(command, sqlCommand);
            return value;
        }

        public IDataReader ExecuteReader(DbCommand command)
        {
            // No output values are copied for readers, because SqlClient fills them only after the
            // reader is closed.
            return Prepare(command).ExecuteReader();
        }

        public DataTable ExecuteDataTable(DbCommand command)
        {
            var sqlCommand = Prepare(command);
            var dataTable = new DataTable();
            new SqlDataAdapter(sqlCommand).Fill(dataTable);
            CopyParamValues(command, sqlCommand);
            return dataTable;
        }

        /// <summary>
        /// Builds "exec name @p1,@p2 Output" with every parameter added to the command.
        /// </summary>
        public DbCommand CallProcedure(string procedure, params DbParameter[] dbParameters)
        {
            int i = 0;
            var sql = new StringBuilder();
            var dbCommand = new DbCommand();
            sql.Append("exec " + procedure);
            if (dbParameters.IsNotEmpty())
            {
                dbParameters.ForEach(p =>
                {
                    dbCommand.Parameters.Add(p);
                    // Parameters that are neither input nor output go on the command but stay out
                    // of the argument list. For example, @a (input) and @b (output) give "exec
                    // proc @a,@b Output".
                    if (p.IsInput || p.IsOutput)
                    {
                        sql.Append(i == 0 ? " " : ",");
                        sql.Append(p.Name + (p.IsOutput ? " Output" : ""));
                        i++;
                    }
                });
            }
            dbCommand.CommandText = sql.ToString();
            return dbCommand;
        }

        /// <summary>
        /// Bulk-loads the rows with SqlBulkCopy, columns matched by name.
        /// </summary>
        public void ExecuteBulkCopy(DbBulkCopy bulkCopy)
        {
            // An empty table writes nothing and creates no SqlBulkCopy.
            if (bulkCopy.DataTable.Rows.Count > 0)
            {
                // The bulk copy joins the open transaction when there is one.
                using (var sqlBulk = new SqlBulkCopy(Connection, SqlBulkCopyOptions.Default, InTransaction ? Transaction : null))
                {
                    // The brackets let table names with spaces or reserved words through.
                    sqlBulk.DestinationTableName = "[" + bulkCopy.TableName + "]";
                    sqlBulk.BulkCopyTimeout = bulkCopy.TimeOut;
                    foreach (DataColumn col in bulkCopy.DataTable.Columns)
                    {
                        // Columns are mapped by name, so their order need not match the target
                        // table, but every column must exist there.
                        sqlBulk.ColumnMappings.Add(col.ColumnName, col.ColumnName);
                    }
                    sqlBulk.WriteToServer(bulkCopy.DataTable);
                }
            }
        }

        protected void CopyParamValues(DbCommand command, SqlCommand sqlCommand)
        {
            foreach (var param in command.Parameters)
            {
                if (param.IsOutput || param.IsReturn)
                {
                    // Looked up by name, so each output or return parameter must keep the same
                    // Name in the converted SqlCommand.
                    param.Value = sqlCommand.Parameters[param.Name].Value;
                }
            }
        }
    }
}
