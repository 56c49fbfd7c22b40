/*
 * Keeps one connection pool per thread-and-task pair and runs delegates against pooled
 * connections. It opens, commits and closes a connection only in the outermost call that uses it.
 * GetPooling finds or creates the pool for the current thread/task key, and GetOrCreate finds or
 * registers a connection in that pool by the resolved config key. The Execute, TransactionQuery
 * and Transaction overloads then check IsOpen to decide whether they own the connection or are
 * nested inside a call that already opened it. The owning call closes the connection, removes it
 * from the pool and drops the pool once it is empty; the Execute* helpers at the end wrap single
 * commands in Execute.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Push.Core;
using Push.Utils;

namespace Push.Data.Server {
  /// <summary>
  /// 数据库连接管理器
  /// </summary>
  public static class DbManager {
    #region 连接管理

    /// <summary>
    /// 全局数据库连接
    /// </summary>
    private static Hashtable hashConnection;

    /// <summary>
    /// 锁
    /// </summary>
    private static object lockObj;

    /// <summary>
    /// 静态构造器
    /// </summary>
    static DbManager() {
      // One lock object guards the locked sections of GetPooling, ReleasePooling and GetOrCreate,
      // so pool creation, pool removal and connection registration never run at the same time.
      lockObj = new object();
      // The synchronized wrapper makes each single Hashtable call thread-safe, but ContainsKey
      // followed by Add is still two calls, which is why the pool methods re-check under lockObj.
      hashConnection = Hashtable.Synchronized(new Hashtable());
    }

    /// <summary>
    /// 获取连接池
    /// </summary>
    /// <returns></returns>
    private static DbConnectionPooling GetPooling() {
      // The key joins the managed thread id and the current task id, using 0 when no task is
      // running. For example, thread 12 outside any task gives "12|0" and a task with id 5 on that
      // thread gives "12|5", so the two get separate pools and separate connections.
      string key = string.Format("{0}|{1}", Thread.CurrentThread.ManagedThreadId, Task.CurrentId ?? 0); // 线程ID | 异步ID
      // Double-checked: the unlocked test skips the lock in the common case, and the test under
      // the lock stops two callers with the same key from both calling Add, which Hashtable
      // rejects with an exception for a duplicate key.
      if (!hashConnection.ContainsKey(key)) {
        lock (lockObj) {
          if (!hashConnection.ContainsKey(key)) {
            hashConnection.Add(key, new DbConnectionPooling());
          }
        }
      }
      return (DbConnectionPooling)hashConnection[key];
    }

    /// <summary>
    /// 释放连接池
    /// </summary>
    private static void ReleasePooling() {
      // Must build exactly the same key as GetPooling; it is called only after an owning call has
      // emptied its pool, so the next call on this thread/task starts with a fresh pool.
      string key = string.Format("{0}|{1}", Thread.CurrentThread.ManagedThreadId, Task.CurrentId ?? 0); // 线程ID | 异步ID
      if (hashConnection.ContainsKey(key)) {
        lock (lockObj) {
          if (hashConnection.ContainsKey(key)) {
            hashConnection.Remove(key);
          }
        }
      }
    }

    /// <summary>
    /// 获取连接
    /// </summary>
    /// <param name="pooling"></param>
    /// <param name="configKey"></param>
    /// <param name="intention"></param>
    /// <returns></returns>
    private static DbConnection GetOrCreate(DbConnectionPooling pooling, string configKey, DbIntention intention = DbIntention.ReadWrite) {
      // Pooled entries are matched on CalcConfigKey(intention), not on configKey itself, so the
      // intention takes part in which pooled connection is reused.
      DbConnectionConfig connectConfig = DbConfig.GetConnect(configKey);
      string realKey = connectConfig.CalcConfigKey(intention);

      int index = pooling.IndexOf(realKey);
      // Same double-check as GetPooling: the second IndexOf under the lock keeps two callers from
      // registering two connections for one key.
      if (index == -1) {
        lock (lockObj) {
          index = pooling.IndexOf(realKey);
          if (index == -1) {
            // 创建连接
            IDbConnection dbConn = DbHelper.BuildConnection(configKey, intention);
            pooling.Register(new DbConnection(realKey, dbConn, pooling));
            // The new entry's index is taken as the last position, so this relies on Register
            // appending.
            index = pooling.Count - 1;
          }
        }
      }
      return pooling.Get(index);
    }

    /// <summary>
    /// 获取实时的连接
    /// </summary>
    /// <param name="configKey"></param>
    /// <param name="intention"></param>
    /// <returns></returns>
    public static DbConnection GetOrCreateConnection(string configKey, DbIntention intention = DbIntention.ReadWrite) {
      // Only fetches or registers the pooled connection; unlike Execute it neither opens it nor
      // takes it back out of the pool.
      if (configKey.IsEmpty()) Throw.ArguNull("configKey");

      DbConnectionPooling pooling = GetPooling();
      return GetOrCreate(pooling, configKey, intention);
    }

    /// <summary>
    /// 查询
    /// </summary>
    /// <param name="dbConn"></param>
    /// <param name="action"></param>
    public static void Execute(IDbConnection dbConn, Action action) {
      if (dbConn == null) Throw.ArguNull("dbConn");
      if (action == null) Throw.ArguNull("action");

      // An already open connection belongs to the caller, and the action runs with no open, close
      // or exception wrapping. A closed connection is opened here, used, closed and disposed by
      // the using block, and any failure is rethrown as ShellException.
      if (!dbConn.IsOpen) {
        using (dbConn) {
          try {
            dbConn.Open();
            action();
          } catch (Exception e) {
            throw new ShellException(e);
          } finally {
            // Close is guarded because Open itself may be what failed.
            if (dbConn.IsOpen) dbConn.Close();
          }
        }
      } else {
        action();
      }
    }

    /// <summary>
    /// 查询
    /// </summary>
    /// <param name="configKey"></param>
    /// <param name="action"></param>
    /// <param name="intention"></param>
    public static void Execute(string configKey, Action<DbConnection> action, DbIntention intention = DbIntention.ReadWrite) {
      if (configKey.IsEmpty()) Throw.ArguNull("configKey");
      if (action == null) Throw.ArguNull("action");

      DbConnectionPooling pooling = GetPooling();
      IDbConnection conn = GetOrCreate(pooling, configKey, intention);

      // IsOpen separates an outermost call from a nested one. A closed connection is owned by this
      // call. An open one was opened by an enclosing Execute or Transaction on the same
      // thread/task and resolved key, so the action just runs on it and the enclosing call does
      // the cleanup.
      if (!conn.IsOpen) {
        using (conn) {
          try {
            conn.Open();
            action((DbConnection)conn);
          } catch (Exception e) {
            throw new ShellException(e);
          } finally {
            // Runs even when the action throws: close, remove this wrapper from the pool, and drop
            // the whole pool once it is empty, so the hashtable does not keep an entry per
            // finished thread/task pair.
            conn.Close();
            pooling.TryRemove((DbConnection)conn);
            if (pooling.Count == 0) ReleasePooling();
          }
        }
      } else {
        // Nested path: exceptions are not wrapped here and propagate into the enclosing call,
        // whose catch wraps them.
        action((DbConnection)conn);
      }
    }

    /// <summary>
    /// 查询
    /// </summary>
    /// <param name="action"></param>
    /// <param name="intention"></param>
    public static void Execute(Action<DbConnection> action, DbIntention intention = DbIntention.ReadWrite) {
      // Overloads without a configKey use the connection named "Default".
      Execute("Default", action, intention);
    }

    /// <summary>
    /// 查询的事务处理
    /// </summary>
    /// <param name="dbConn"></param>
    /// <param name="action"></param>
    public static void TransactionQuery(IDbConnection dbConn, Action action) {
      if (dbConn == null) Throw.ArguNull("dbConn");
      if (action == null) Throw.ArguNull("action");

      // Unlike Execute, this overload does not check IsOpen: it always opens, begins, commits and
      // closes the connection passed in.
      using (dbConn) {
        try {
          dbConn.Open();
          dbConn.BeginQuery(DbTransactionOptions.Default);

          action();

          dbConn.Commit();
        } catch (Exception e) {
          // Rollback goes through SafeRollBack so a failing rollback cannot replace the original
          // exception, which is the one wrapped and rethrown.
          SafeRollBack(dbConn);
          throw new ShellException(e);
        } finally {
          if (dbConn.IsOpen) dbConn.Close();
        }
      }
    }

    /// <summary>
    /// 查询的事务处理
    /// </summary>
    /// <param name="configKey"></param>
    /// <param name="action"></param>
    /// <param name="intention"></param>
    public static void TransactionQuery(string configKey, Action<DbConnection> action, DbIntention intention = DbIntention.ReadWrite) {
      if (configKey.IsEmpty()) Throw.ArguNull("configKey");
      if (action == null) Throw.ArguNull("action");

      DbConnectionPooling pooling = GetPooling();
      IDbConnection conn = GetOrCreate(pooling, configKey, intention);

      if (!conn.IsOpen) {
        using (conn) {
          try {
            conn.Open();
            conn.BeginQuery(DbTransactionOptions.Default);

            action((DbConnection)conn);

            conn.Commit();
          } catch (Exception e) {
            SafeRollBack(conn);
            throw new ShellException(e);
          } finally {
            conn.Close();
            pooling.TryRemove((DbConnection)conn);
            if (pooling.Count == 0) ReleasePooling();
          }
        }
      } else {
        // An already open pooled connection still gets its own BeginQuery and Commit around the
        // action, with rollback and wrapping on failure, but it is not closed or removed here.
        try {
          conn.BeginQuery(DbTransactionOptions.Default);

          action((DbConnection)conn);

          conn.Commit();
        } catch (Exception e) {
          SafeRollBack(conn);
          throw new ShellException(e);
        }
      }
    }

    /// <summary>
    /// 查询的事务处理
    /// </summary>
    /// <param name="action"></param>
    /// <param name="intention"></param>
    public static void TransactionQuery(Action<DbConnection> action, DbIntention intention = DbIntention.ReadWrite) {
      TransactionQuery("Default", action, intention);
    }

    /// <summary>
    /// 事务处理
    /// </summary>
    /// <param name="dbConn"></param>
    /// <param name="action"></param>
    public static void Transaction(IDbConnection dbConn, Action action) {
      Transaction(dbConn, DbTransactionOptions.Default, action);
    }

    /// <summary>
    /// 事务处理
    /// </summary>
    /// <param name="dbConn"></param>
    /// <param name="options"></param>
    /// <param name="action"></param>
    public static void Transaction(IDbConnection dbConn, DbTransactionOptions options, Action action) {
      if (dbConn == null) Throw.ArguNull("dbConn");
      if (action == null) Throw.ArguNull("action");

      // As with TransactionQuery, the given connection is opened and closed unconditionally, with
      // the caller's options passed to BeginTransaction.
      using (dbConn) {
        try {
          dbConn.Open();
          dbConn.BeginTransaction(options);

          action();

          dbConn.Commit();
        } catch (Exception e) {
          SafeRollBack(dbConn);
          throw new ShellException(e);
        } finally {
          if (dbConn.IsOpen) dbConn.Close();
        }
      }
    }

    /// <summary>
    /// 事务处理
    /// </summary>
    /// <param name="configKey"></param>
    /// <param name="action"></param>
    /// <param name="intention"></param>
    public static void Transaction(string configKey, Action<DbConnection> action, DbIntention intention = DbIntention.ReadWrite) {
      Transaction(configKey, DbTransactionOptions.Default, action, intention);
    }

    /// <summary>
    /// 事务处理
    /// </summary>
    /// <param name="configKey"></param>
    /// <param name="options"></param>
    /// <param name="action"></param>
    /// <param name="intention"></param>
    public static void Transaction(string configKey, DbTransactionOptions options, Action<DbConnection> action, DbIntention intention = DbIntention.ReadWrite) {
      if (configKey.IsEmpty()) Throw.ArguNull("configKey");
      if (action == null) Throw.ArguNull("action");

      DbConnectionPooling pooling = GetPooling();
      IDbConnection conn = GetOrCreate(pooling, configKey, intention);

      // Outermost call: this call owns the open, the transaction, the commit or rollback, and the
      // cleanup of the pool entry.
      if (!conn.IsOpen) {
        using (conn) {
          try {
            conn.Open();
            conn.BeginTransaction(options);

            action((DbConnection)conn);

            conn.Commit();
          } catch (Exception e) {
            SafeRollBack(conn);
            throw new ShellException(e);
          } finally {
            conn.Close();
            pooling.TryRemove((DbConnection)conn);
            if (pooling.Count == 0) ReleasePooling();
          }
        }
      } else {
        // Nested call on a connection opened by an enclosing call: begins and commits its own
        // transaction but leaves closing and pool removal to the enclosing call.
        try {
          conn.BeginTransaction(options);

          action((DbConnection)conn);

          conn.Commit();
        } catch (Exception e) {
          SafeRollBack(conn);
          throw new ShellException(e);
        }
      }
    }

    /// <summary>
    /// 事务处理失败后回滚
    /// </summary>
    /// <param name="connect"></param>
    private static void SafeRollBack(IDbConnection connect) {
      try {
        // A rollback error is only logged as a warning and swallowed, and the caller then throws
        // its own wrapped exception.
        connect.Rollback();
      } catch (Exception e) {
        AppRoot.FLog_FX.Warn(R.G(108006001, ""), e);
      }
    }

    /// <summary>
    /// 事务处理
    /// </summary>
    /// <param name="action"></param>
    /// <param name="intention"></param>
    public static void Transaction(Action<DbConnection> action, DbIntention intention = DbIntention.ReadWrite) {
      Transaction("Default", action, intention);
    }

    /// <summary>
    /// 事务处理
    /// </summary>
    /// <param name="options"></param>
    /// <param name="action"></param>
    /// <param name="intention"></param>
    public static void Transaction(DbTransactionOptions options, Action<DbConnection> action, DbIntention intention = DbIntention.ReadWrite) {
      Transaction("Default", options, action, intention);
    }

    #endregion

    #region 操作数据库

    /// <summary>
    /// 执行命令
    /// </summary>
    /// <param name="command"></param>
    /// <param name="intention"></param>
    /// <returns></returns>
    public static object ExecuteScalar(DbCommand command, DbIntention intention = DbIntention.ReadWrite) {
      object result = null;
      // The value comes out through a captured local because Execute takes an action and returns
      // nothing.
      Execute(dbConn => { result = dbConn.ExecuteScalar(command); }, intention);
      return result;
    }
    /// <summary>
    /// 执行命令
    /// </summary>
    /// <param name="configKey"></param>
    /// <param name="command"></param>
    /// <param name="intention"></param>
    /// <returns></returns>
    public static object ExecuteScalar(string configKey, DbCommand command, DbIntention intention = DbIntention.ReadWrite) {
      object result = null;
      Execute(configKey, dbConn => { result = dbConn.ExecuteScalar(command); }, intention);
      return result;
    }

    /// <summary>
    /// 执行命令
    /// </summary>
    /// <param name="command"></param>
    /// <returns></returns>
    public static DataTable ExecuteDataTable(DbCommand command, DbIntention intention = DbIntention.ReadWrite) {
      DataTable result = null;
      Execute(dbConn => { result = dbConn.ExecuteDataTable(command); }, intention);
      return result;
    }
    /// <summary>
    /// 执行命令
    /// </summary>
    /// <param name="configKey"></param>
    /// <param name="command"></param>
    /// <param name="intention"></param>
    /// <returns></returns>
    public static DataTable ExecuteDataTable(string configKey, DbCommand command, DbIntention intention = DbIntention.ReadWrite) {
      DataTable result = null;
      Execute(configKey, dbConn => { result = dbConn.ExecuteDataTable(command); }, intention);
      return result;
    }

    /// <summary>
    /// 执行命令
    /// </summary>
    /// <param name="command"></param>
    /// <returns></returns>
    public static object ExecuteNonQuery(DbCommand command) {
      object result = null;
      // Writes always use the ReadWrite intention.
      Execute(dbConn => { result = dbConn.ExecuteNonQuery(command); }, DbIntention.ReadWrite);
      return result;
    }
    /// <summary>
    /// 执行命令
    /// </summary>
    /// <param name="configKey"></param>
    /// <param name="command"></param>
    /// <returns></returns>
    public static object ExecuteNonQuery(string configKey, DbCommand command) {
      object result = null;
      Execute(configKey, dbConn => { result = dbConn.ExecuteNonQuery(command); }, DbIntention.ReadWrite);
      return result;
    }

    /// <summary>
    /// 批量插入
    /// </summary>
    /// <param name="bulkCopy"></param>
    public static void ExecuteBulkCopy(DbBulkCopy bulkCopy) {
      Execute(dbConn => {
        dbConn.ExecuteBulkCopy(bulkCopy);
        // After the copy, Buffer for the table grows by the row count of bulkCopy.DataTable.
        dbConn.Buffer.Increase(bulkCopy.TableName, bulkCopy.DataTable.Rows.Count);
      }, DbIntention.ReadWrite);
    }
    /// <summary>
    /// 批量插入
    /// </summary>
    /// <param name="configKey"></param>
    /// <param name="bulkCopy"></param>
    public static void ExecuteBulkCopy(string configKey, DbBulkCopy bulkCopy) {
      Execute(configKey, dbConn => {
        dbConn.ExecuteBulkCopy(bulkCopy);
        dbConn.Buffer.Increase(bulkCopy.TableName, bulkCopy.DataTable.Rows.Count);
      }, DbIntention.ReadWrite);
    }

    #endregion
  }

}
