/*
 * Runs MySQL queries and statements for one connection string. Most methods open a fresh
 * MySqlConnection for each call, run text SQL or a stored procedure, and return a DataSet,
 * DataTable, scalar, row count or reader. ExecuteSqlTran2 is different: it runs on one shared
 * connection that Start opens and Close releases, so Start has to come first. ConnStr must be set
 * before any method runs. Only ExecuteNonqueryTrans and ExcuteCommandByTran wrap their statements
 * in a transaction. Most errors reach the caller, but ExecuteSqlTran2 and ExecuteReader log them
 * and carry on.
 */
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;

namespace FENBEVIA.Protocol
{
 
    /// <summary>
    /// 数据库操作辅助类，方法未加事务限制
    /// </summary>
    public class DBHelper
    {
        /// <summary>
        /// Connection string used for every per-call connection and for the shared one that Start
        /// opens.
        /// </summary>
        private String connStr;
        public String ConnStr
        {
            get
            {
                return connStr;
            }
            set
            {
                connStr = value;
            }
        }

        /// <summary>
        /// Fills a DataSet with one table for each result set. The adapter's Fill opens the closed
        /// connection and closes it again afterwards, which is why there is no explicit Open here.
        /// </summary>
        public DataSet ExecuteDataSet(String sql, params MySqlParameter[] paras)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnStr))
            {
                try
                {
                    MySqlDataAdapter da = new MySqlDataAdapter(sql, conn);
                    da.SelectCommand.Parameters.AddRange(paras);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    da.Dispose();
                    return ds;
                }
                catch (MySqlException ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Works like ExecuteDataSet but fills a single DataTable. A null paras array is skipped,
        /// so callers may pass null to run SQL without parameters. DbBasic reads its rows through
        /// this method.
        /// </summary>
        public DataTable ExcuteDataTable(String sql, params MySqlParameter[] paras)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnStr))
            {
                try
                {
                    MySqlDataAdapter da = new MySqlDataAdapter(sql, conn);
                    if (paras != null)
                    {
                        da.SelectCommand.Parameters.AddRange(paras);
                    }
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    da.Dispose();
                    return dt;
                }
                catch (MySqlException ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Runs SQL without parameters and returns the first column of the first row. No row (null)
        /// and a database NULL (DBNull) both come back as null, so callers cannot tell them apart.
        /// </summary>
        public object GetSingle(String SQLString)
        {
            using (MySqlConnection connection = new MySqlConnection(ConnStr))
            {
                using (MySqlCommand cmd = new MySqlCommand(SQLString, connection))
                {
                    try
                    {
                        connection.Open();
                        object obj = cmd.ExecuteScalar();
                        if (Object.Equals(obj, null) || Object.Equals(obj, DBNull.Value))
                        {
                            return null;
                        }
                        else
                        {
                            return obj;
                        }
                    }
                    catch (MySqlException e)
                    {
                        connection.Close();
                        connection.Dispose();
                        cmd.Dispose();
                        throw e;
                    }
                }
            }
        }

        /// <summary>
        /// 执行SQL脚本
        /// </summary>
        /// <param name="SQLString"></param>
        /// <returns></returns>
        public object ExecuteScalar(String SQLString, params MySqlParameter[] paras)
        {
            // This is the parameterized form of GetSingle. Parameters are added after Open, which
            // works because nothing runs until ExecuteScalar. Any exception, not only a
            // MySqlException, is rethrown after cleanup. DbBasic.GetId and GetMaxCount rely on
            // null meaning no value.
            using (MySqlConnection connection = new MySqlConnection(ConnStr))
            {
                using (MySqlCommand cmd = new MySqlCommand(SQLString, connection))
                {
                    try
                    {
                        connection.Open();
                        cmd.Parameters.AddRange(paras);
                        object obj = cmd.ExecuteScalar();
                        if (Object.Equals(obj, null) || Object.Equals(obj, DBNull.Value))
                        {
                            return null;
                        }
                        else
                        {
                            return obj;
                        }
                    }
                    catch (Exception ex)
                    {
                        connection.Close();
                        connection.Dispose();
                        cmd.Dispose();
                        throw ex;
                    }
                }
            }
        }
        /// <summary>
        /// NLog logger used by Start and ExecuteSqlTran. ExecuteSqlTran2 and ExecuteReader log
        /// through other helpers instead.
        /// </summary>
        private readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// Long-lived connection shared by Start, Close and ExecuteSqlTran2. Unlike the per-call
        /// connections, it lasts beyond a single method call.
        /// </summary>
        MySqlConnection _connection;
        /// <summary>
        /// Opens the shared connection for ExecuteSqlTran2. A failure is only logged, not thrown,
        /// so the field may be left with an unopened connection, and each later ExecuteSqlTran2
        /// statement then fails and is logged.
        /// </summary>
        public void Start()
        {
            try
            {
                _connection = new MySqlConnection(ConnStr);
                _connection.Open();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "dbhelper open db error");
            }
        }
        /// <summary>
        /// Releases the shared connection and sets the field to null, so Start must run again
        /// before ExecuteSqlTran2. Because of the null-conditional calls, a second Close, or a
        /// Close without Start, does nothing.
        /// </summary>
        public void Close()
        {
            _connection?.Clone();
            _connection?.Dispose();
            _connection = null;
        }
        /// <summary>
        /// 执行多条SQL语句。
        /// </summary>
        /// <param name="SQLStringList">多条SQL语句</param>		
        public int ExecuteSqlTran(List<String> SQLStringList)
        {
            // Stays 0 unless every statement runs. It is then set to the list's Count, so null or
            // empty entries that were skipped are counted too: ["A", "", "B"] returns 3.
            int result = 0;
            using (MySqlConnection conn = new MySqlConnection(ConnStr))
            {
                conn.Open();
                // One command object is reused, and only its CommandText changes for each
                // statement.
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                try
                {
                    // Statements run one at a time with no transaction, so those that ran before a
                    // failing one stay applied.
                    foreach (String strsql in SQLStringList)
                    {
                        if (!String.IsNullOrEmpty(strsql))
                        {
                            cmd.CommandText = strsql;
                            int i = cmd.ExecuteNonQuery();
                            _logger.Debug(string.Format("exec({0} = {1})", strsql, i));
                        }
                    }
                    result = SQLStringList.Count;
                }
                catch (MySqlException E)
                {
                    _logger.Debug(E, "ExecuteSqlTran error");
                    // The MySqlException is logged at Debug level and replaced by a plain
                    // Exception that carries only its message, so callers that catch
                    // MySqlException will not see it.
                    throw new Exception(E.Message);
                }
                finally
                {
                     // Closes the connection whether the statements succeeded or failed; the using
                     // block then disposes it.
                     if (conn.State != ConnectionState.Closed)
                        conn.Close();
                }
                return result;
            }
        }
        /// <summary>
        /// 在已打开的连接上执行多条SQL语句。
        /// </summary>
        /// <param name="SQLStringList">多条SQL语句</param>		
        public int ExecuteSqlTran2(List<string> SQLStringList)
        {
            
            // Runs each non-empty statement on the connection from Start, which must have opened
            // successfully. A failing statement is logged with its text, and the loop moves on to
            // the next one. For example, three statements where the second fails give 2.
            MySqlCommand cmd = new MySqlCommand();
            cmd.Connection = _connection;
            int executed = 0;

            foreach (String strsql in SQLStringList)
            {
                if (!String.IsNullOrEmpty(strsql))
                {
                    try
                    {
                        cmd.CommandText = strsql;
                        // Each statement runs to completion before the next, so the catch sees
                        // its errors.
                        cmd.ExecuteNonQuery();
                        executed++;
                    }
                    catch (Exception ex)
                    {
                        DalreNo.LogHelper.Error($"ExecuteSqlTran2({strsql})", ex);
                    }
                }
            }

            // Returns the count of statements that succeeded.
            return executed;
        }
        /// <summary>
        /// 事务执行增删改操作
        /// </summary>
        /// <param name="sqls"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public int ExecuteNonqueryTrans(List<String> sqls, params MySqlParameter[] paras)
        {
            // Runs every statement in one transaction on a fresh connection and returns the total
            // of the affected-row counts. An UPDATE that touches 3 rows and a DELETE that removes
            // 2 give 5. An empty list commits nothing and returns 0.
            try
            {
                int count = 0;
                using (MySqlConnection conn = new MySqlConnection(ConnStr))
                {
                    conn.Open();
                    // All statements commit together or roll back together; the paras argument is
                    // attached to the command.
                    MySqlTransaction trans = conn.BeginTransaction();
                    MySqlCommand cmd = conn.CreateCommand();
                    cmd.Transaction = trans;
                    if (paras != null)
                    {
                        cmd.Parameters.AddRange(paras);
                    }
                    try
                    {

                        // CommandText is replaced for each statement while the parameters stay, so
                        // every statement is written against the same parameter names.
                        foreach (String sql in sqls)
                        {
                            cmd.CommandText = sql;
                            count = count + cmd.ExecuteNonQuery();
                        }

                        trans.Commit();
                        return count;
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            // After a successful rollback the original error is rethrown.
                            trans.Rollback();
                        }
                        catch (Exception)
                        {
                            // When the rollback itself fails the original error is rethrown.
                            throw ex;
                        }
                        throw;
                    }
                    finally
                    {
                        // Disposes the transaction on both the commit path and the failure path,
                        // before the using block disposes the connection.
                        trans.Dispose();
                    }
                    conn.Close();
                    conn.Dispose();
                    cmd.Dispose();
                    return count;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a failure to open the connection, reaches the caller
                // through this outer rethrow.
                throw ex;
            }
        }
        /// <summary>
        /// 执行增删改操作
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public int ExecuteNonquery(String sql, params MySqlParameter[] paras)
        {
            // Runs one statement and returns its affected-row count; a null paras array is
            // skipped. DbBasic's save methods call this twice for each save: once to delete and
            // once to insert.
            using (MySqlConnection conn = new MySqlConnection(ConnStr))
            {
                try
                {
                    MySqlCommand cmd = new MySqlCommand(sql, conn);
                    if (paras != null)
                    {
                        cmd.Parameters.AddRange(paras);
                    }
                    conn.Open();
                    var result = cmd.ExecuteNonQuery();
                    conn.Close(); conn.Dispose();
                    cmd.Dispose();
                    return result;
                }
                catch (MySqlException ex)
                {
                    // Writes only the SQL text, not its parameter values, to the console before
                    // rethrowing. DbBasic.SaveHeap relies on this rethrow to read the error
                    // number.
                    Console.WriteLine("-------------sql:  " + sql);
                    throw ex;
                }
            }
        }


        /// <summary>
        /// 存储过程
        /// </summary>
        /// <param name="procname"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public int ExecuteProcNonQuery(String procname, params MySqlParameter[] paras)
        {
            // The StoredProcedure command type makes procname the name of a procedure, not SQL
            // text. The result is the affected-row count the driver reports for the call.
            using (MySqlConnection conn = new MySqlConnection(ConnStr))
            {
                try
                {
                    MySqlCommand cmd = new MySqlCommand(procname, conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddRange(paras);
                    conn.Open();
                    return cmd.ExecuteNonQuery();
                }
                catch (MySqlException ex)
                {
                    throw ex;
                }
            }
        }


        public DataTable ExecuteProcQuery(String procname, params MySqlParameter[] paras)
        {
            // Calls a stored procedure and returns its rows as a DataTable. As in the other query
            // methods, Fill opens and closes the connection.
            using (MySqlConnection conn = new MySqlConnection(ConnStr))
            {
                try
                {
                    MySqlCommand cmd = new MySqlCommand(procname, conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    // The adapter uses the configured stored-procedure cmd for the fill.
                    MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                    da.SelectCommand.Parameters.AddRange(paras);
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    return dt;
                }
                catch (MySqlException ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 执行事务
        /// </summary>
        /// <param name="cmds"></param>
        /// <returns></returns>
        public bool ExcuteCommandByTran(params MySqlCommand[] cmds)
        {
            // Binds each command the caller built to one new connection and one transaction, then
            // runs them in order. Commit happens only after all of them succeed; if one throws,
            // the exception propagates before Commit runs. Every path that returns gives true.
            // Afterwards the caller's commands still point at this connection, which the using
            // block has disposed.
            using (MySqlConnection conn = new MySqlConnection(ConnStr))
            {
                conn.Open();
                MySqlTransaction trans = conn.BeginTransaction();
                foreach (MySqlCommand cmd in cmds)
                {
                    cmd.Connection = conn;
                    cmd.Transaction = trans;
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
                return true;
            }
        }

        /// <summary>
        /// 带分页数据查询
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="totalCount"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public DataTable ExcuteDataWithPage(String sql, ref int totalCount, params SqlParameter[] paras)
        {
            // Accepts SqlParameter objects but runs on MySQL: each one is copied by name, value
            // and direction into a new MySqlParameter. After Fill, if a parameter named
            // "@totalCount" is present, its value is converted into totalCount, so 42 sets it to
            // 42. If no such parameter is present, the caller's value stays as it was.
            using (MySqlConnection conn = new MySqlConnection(ConnStr))
            {
                MySqlDataAdapter da = new MySqlDataAdapter(sql, conn);
                DataTable dt = new DataTable();
                foreach (SqlParameter p in paras)
                {
                    da.SelectCommand.Parameters.Add(new MySqlParameter(p.ParameterName, p.Value) { Direction = p.Direction });
                }
                da.Fill(dt);
                var param = da.SelectCommand.Parameters.Contains("@totalCount") ? da.SelectCommand.Parameters["@totalCount"] : null;
                if (param!=null)
                {
                    totalCount = Convert.ToInt32(param.Value);
                }
                return dt;
            }
        }

        /// <summary>
        /// 执行查询读取器
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public  MySqlDataReader ExecuteReader(String strSQL)
        {
            // This connection is not disposed here. CommandBehavior.CloseConnection ties it to the
            // reader, so closing the returned reader closes the connection, and the caller owns
            // both. On a MySqlException the error and the SQL are logged and null is returned, so
            // callers must check for null.
            MySqlConnection Conn = new MySqlConnection(ConnStr);
            MySqlCommand cmd = new MySqlCommand(strSQL, Conn);
            try
            {
                Conn.Open();
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (MySqlException ex)
            {
                Conn.Close();
                cmd.Dispose();
                Log.Error("ExecuteReader(string strSQL)", "Except:" + ex.Message + " | " + strSQL);
                return null;

            }
        }
    }
}
