/*
 * Adapts a MySql.Data connection to the library's IDbConnection. It converts DbCommand objects
 * through MySqlHelper, runs them, optionally inside one transaction at a time, and copies output
 * parameter values back. Transaction, TransactionWatch and InTransaction are shared state: the
 * Begin methods set all three, Commit and Rollback clear InTransaction, and the Execute methods
 * read them to enlist each command and check the transaction's time budget. ExecuteBulkCopy writes
 * the rows to a temporary CSV file and loads it with MySqlBulkLoader, which needs local infile
 * loading allowed in the connection string.
 */
using Push.Data;
using Push.Data.Server;
using Push.Utils;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.IO;
using System.Text;
using Push.Core;

namespace Push.Export
{
    public class MySqlConnection : Push.Data.Server.IDbConnection, IDbConnectionExecuting
    {
        /// <summary>
        /// Creates the underlying connection but does not open it, so Open must be called before
        /// any command runs.
        /// </summary>
        public MySqlConnection(string connectionString)
        {
            ConnectionString = connectionString;
            Connection = new MySql.Data.MySqlClient.MySqlConnection(ConnectionString);
            InTransaction = false;
        }

        public DbProvider Provider
        {
            get { return DbProvider.MySql; }
        }

        public string ConnectionString { get; }

        /// <summary>
        /// Parses ConnectionString on every read; Database below does the same.
        /// </summary>
        public string DataServer
        {
            get
            {
                var sb = new MySqlConnectionStringBuilder(ConnectionString);
                return sb.Server;
            }
        }

        public string Database
        {
            get
            {
                var sb = new MySqlConnectionStringBuilder(ConnectionString);
                return sb.Database;
            }
        }

        public MySql.Data.MySqlClient.MySqlConnection Connection { get; }

        public void Open()
        {
            Connection.Open();
        }

        public void Close()
        {
            Connection.Close();
        }

        /// <summary>
        /// Disposes the transaction only while one is still active, then disposes the connection.
        /// </summary>
        public void Dispose()
        {
            if (InTransaction)
            {
                Transaction.Dispose();
            }
            Connection.Dispose();
        }

        public bool IsOpen => Connection.State == ConnectionState.Open;

        IDbTransaction Push.Data.Server.IDbConnection.Transaction => Transaction;

        public MySqlTransaction Transaction { get; private set; }

        public DbTransactionWatch TransactionWatch { get; private set; }

        public bool InTransaction { get; private set; }

        /// <summary>
        /// Reports Unspecified when no transaction is active.
        /// </summary>
        public IsolationLevel TransactionLevel => InTransaction ? Transaction.IsolationLevel : IsolationLevel.Unspecified;

        /// <summary>
        /// Uses ReadCommitted, while BeginQuery below uses ReadUncommitted. Either call replaces
        /// any earlier Transaction and watch.
        /// </summary>
        public void BeginTransaction(DbTransactionOptions options)
        {
            Transaction = Connection.BeginTransaction(IsolationLevel.ReadCommitted, "");
            TransactionWatch = DbTransactionWatch.StartNew(this, options);
            InTransaction = true;
        }

        public void BeginQuery(DbTransactionOptions options)
        {
            Transaction = Connection.BeginTransaction(IsolationLevel.ReadUncommitted, "");
            TransactionWatch = DbTransactionWatch.StartNew(this, options);
            InTransaction = true;
        }

        /// <summary>
        /// Commit and Rollback clear InTransaction but keep the Transaction reference. Calling
        /// either before any Begin method throws, because Transaction is still null.
        /// </summary>
        public void Rollback()
        {
            Transaction.Rollback();
            InTransaction = false;
        }

        public void Commit()
        {
            Transaction.Commit();
            InTransaction = false;
        }

        /// <summary>
        /// Inside a transaction, the command is enlisted, the watch's timeout check runs first, and
        /// the watch may reset the command's timeout. Output and return values are copied back
        /// after execution. ExecuteScalar and ExecuteDataTable follow the same steps.
        /// </summary>
        public int ExecuteNonQuery(DbCommand command)
        {
            var sqlCommand = MySqlHelper.ToCommand(command);
            sqlCommand.Connection = Connection;
            if (InTransaction)
            {
                sqlCommand.Transaction = Transaction;
                TransactionWatch.CheckTimeout();
                TransactionWatch.ResetCommandTimeOut(sqlCommand);
            }
            int result = sqlCommand.ExecuteNonQuery();
            CopyParamValues(command, sqlCommand);
            return result;
        }

        public object ExecuteScalar(DbCommand command)
        {
            var sqlCommand = MySqlHelper.ToCommand(command);
            sqlCommand.Connection = Connection;
            if (InTransaction)
            {
                sqlCommand.Transaction = Transaction;
                TransactionWatch.CheckTimeout();
                TransactionWatch.ResetCommandTimeOut(sqlCommand);
            }
            object value = sqlCommand.ExecuteScalar();
            CopyParamValues(command, sqlCommand);
            return value;
        }

        /// <summary>
        /// Unlike the other Execute methods, this one does not copy output parameter values back;
        /// the caller gets the open reader.
        /// </summary>
        public IDataReader ExecuteReader(DbCommand command)
        {
            var sqlCommand = MySqlHelper.ToCommand(command);
            sqlCommand.Connection = Connection;
            if (InTransaction)
            {
                sqlCommand.Transaction = Transaction;
                TransactionWatch.CheckTimeout();
                TransactionWatch.ResetCommandTimeOut(sqlCommand);
            }
            return sqlCommand.ExecuteReader();
        }

        public DataTable ExecuteDataTable(DbCommand command)
        {
            var sqlCommand = MySqlHelper.ToCommand(command);
            sqlCommand.Connection = Connection;
            if (InTransaction)
            {
                sqlCommand.Transaction = Transaction;
                TransactionWatch.CheckTimeout();
                TransactionWatch.ResetCommandTimeOut(sqlCommand);
            }
            var dataTable = new DataTable();
            var dataAdapter = new MySqlDataAdapter(sqlCommand);
            dataAdapter.Fill(dataTable);
            CopyParamValues(command, sqlCommand);
            return dataTable;
        }

        public DbCommand CallProcedure(string procedure, params DbParameter[] dbParameters)
        {
            int i = 0;
            var sql = new StringBuilder();
            var dbCommand = new DbCommand();
            sql.Append("call " + procedure);
            if (dbParameters.IsNotEmpty())
            {
                dbParameters.ForEach(p =>
                {
                    dbCommand.Parameters.Add(p);
                    if (p.IsInput || p.IsOutput)
                    {
                        sql.Append(i == 0 ? "(" : ",");
                        sql.Append(p.Name + (p.IsOutput ? " Output" : ""));
                        i++;
                    }
                });
                sql.Append(")");
            }
            else sql.Append("()");
            dbCommand.CommandText = sql.ToString();
            return dbCommand;
        }

        // 使用LOAD DATA INFILE批量插入数据
        public void ExecuteBulkCopy(DbBulkCopy bulkCopy)
        {
            // An empty DataTable skips all the work. Otherwise the rows go into a file named after
            // the table plus a new GUID in the temporary path, and the finally block deletes that
            // file whether or not the load succeeds.
            if (bulkCopy.DataTable.Rows.Count > 0)
            {
                // 首先将数据写入到csv文件中
                string exportTempPath = AppConfig.Environment.TemporaryPath;
                string fileName = $"{bulkCopy.TableName}-{Guid.NewGuid()}.csv";
                string fullName = Path.Combine(exportTempPath, fileName);
                string csvData = DataToCsv(bulkCopy.DataTable);
                try
                {
                File.WriteAllText(fullName, csvData);

                // 将csv文件数据导入到数据库表中
                var myBulk = new MySqlBulkLoader(Connection);
                myBulk.FileName = fullName;
                myBulk.TableName = bulkCopy.TableName;
                // These settings must match DataToCsv: comma separators, double quotes around
                // strings with inner quotes doubled (which is why EscapeCharacter is also a
                // quote), and Environment.NewLine, which AppendLine writes.
                myBulk.FieldTerminator = ",";
                myBulk.FieldQuotationCharacter = '"';
                myBulk.FieldQuotationOptional = true;
                myBulk.EscapeCharacter = '"';
                // Local loading reads the file from the client side, which is why the connection
                // builder sets AllowLoadLocalInfile.
                myBulk.Local = true;
                myBulk.LineTerminator = Environment.NewLine;
                myBulk.NumberOfLinesToSkip = 0;
                // Columns are listed by DataTable column name in DataTable order, so CSV fields
                // map to table columns by name rather than by the table's own column order.
                foreach (DataColumn col in bulkCopy.DataTable.Columns)
                {
                    myBulk.Columns.Add(col.ColumnName);
                }
                myBulk.Load();
                }
                finally
                {
                    File.Delete(fullName);
                }
            }
        }

        /// <summary>
        /// Writes one line per row, with no header line. Strings are quoted with inner quotes
        /// doubled, so a"b becomes "a""b". Other types use ToString unquoted, and DBNull becomes
        /// the unquoted word NULL.
        /// </summary>
        protected string DataToCsv(DataTable table)
        {
            var sb = new StringBuilder();
            foreach (DataRow row in table.Rows)
            {
                int idx = 0;
                foreach (DataColumn col in table.Columns)
                {
                    if (idx != 0) sb.Append(",");
                    if (row[col] != DBNull.Value)
                    { 
                        string value = row[col].ToString();
                        if (col.DataType == typeof(string))
                        {
                            sb.Append(string.Format("\"{0}\"", value.Replace("\"", "\"\"")));
                        }
                        else sb.Append(value);
                    }
                    else sb.Append("NULL");
                    idx++;
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes back only Output and Return parameters, matching each by name to the MySqlCommand
        /// parameter that ToCommand created.
        /// </summary>
        protected void CopyParamValues(DbCommand command, MySqlCommand sqlCommand)
        {
            foreach (var param in command.Parameters)
            {
                if (param.IsOutput || param.IsReturn)
                {
                    param.Value = sqlCommand.Parameters[param.Name].Value;
                }
            }
        }
    }
}
