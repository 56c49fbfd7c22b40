/*
 * Extension methods that turn insert, update, delete and select query objects into
 * provider-specific SQL and run them through DbManager. Write queries go through ExecuteCUD, which
 * formats one or more statements into a single command and runs it in a transaction on the table's
 * configured connection. It adds the affected row count to that connection's Buffer, and the
 * public wrappers add it to DbCounter. Select queries are formatted with TableRenamed set and run
 * through DbManager.Execute, or, for ExecuteReader, directly on a connection the caller supplies.
 * Because DbManager reuses a connection already opened on the same thread/task, these calls run on
 * a connection an enclosing DbManager call has opened.
 */
using System.Data;
using Push.Data.Mapping;
using Push.Data.Query;

namespace Push.Data.Server {
  /// <summary>
  /// 查询语句的扩展
  /// </summary>
  public static class DbQueryExternsions {
    #region DbQuery

    /// <summary>
    /// 基于配置字符串执行非查询,返回受影响的行数
    /// </summary>
    /// <param name="dbInsert"></param>
    /// <returns></returns>
    public static int ExecuteNonQuery(this DbInsert dbInsert) {
      // The single query goes to the params overload of ExecuteCUD, and DbCounter's insert count
      // grows by the affected row count it returns.
      int executeRows = ExecuteCUD(dbInsert.Table, dbInsert);
      DbCounter.Inc_Insert(executeRows);
      return executeRows;
    }

    /// <summary>
    /// 基于配置字符串执行非查询,返回受影响的行数
    /// </summary>
    /// <param name="insertQuery"></param>
    /// <returns></returns>
    public static int ExecuteNonQuery(this InsertQuery insertQuery) {
      int executeRows = ExecuteCUD(insertQuery.Table, insertQuery);
      DbCounter.Inc_Insert(executeRows);
      return executeRows;
    }

    /// <summary>
    /// 基于配置字符串执行非查询,返回受影响的行数
    /// </summary>
    /// <param name="dbUpdate"></param>
    /// <returns></returns>
    public static int ExecuteNonQuery(this DbUpdate dbUpdate) {
      // Same path as inserts, but counted under DbCounter's update total.
      int effectRows = ExecuteCUD(dbUpdate.Table, dbUpdate);
      DbCounter.Inc_Update(effectRows);
      return effectRows;
    }

    /// <summary>
    /// 基于配置字符串执行非查询,返回受影响的行数
    /// </summary>
    /// <param name="updateQuery"></param>
    /// <returns></returns>
    public static int ExecuteNonQuery(this UpdateQuery updateQuery) {
      int executeRows = ExecuteCUD(updateQuery.Table, updateQuery);
      DbCounter.Inc_Update(executeRows);
      return executeRows;
    }

    /// <summary>
    /// 基于配置字符串执行非查询,返回受影响的行数
    /// </summary>
    /// <param name="dbDelete"></param>
    /// <returns></returns>
    public static int ExecuteNonQuery(this DbDelete dbDelete) {
      // Same path again, counted under DbCounter's delete total.
      int executeRows = ExecuteCUD(dbDelete.Table, dbDelete);
      DbCounter.Inc_Delete(executeRows);
      return executeRows;
    }

    /// <summary>
    /// 基于配置字符串执行非查询,返回受影响的行数
    /// </summary>
    /// <param name="deleteQuery"></param>
    /// <returns></returns>
    public static int ExecuteNonQuery(this DeleteQuery deleteQuery) {
      int executeRows = ExecuteCUD(deleteQuery.Table, deleteQuery);
      DbCounter.Inc_Delete(executeRows);
      return executeRows;
    }
    #endregion

    #region SELECT

    /// <summary>
    /// 基于配置字符串执行命令
    /// </summary>
    /// <param name="selectQuery"></param>
    /// <param name="configKey"></param>
    /// <param name="intention"></param>
    /// <returns></returns>
    public static object ExecuteScalar(this SelectQuery selectQuery, string configKey, DbIntention intention = DbIntention.ReadWrite) {
      return ExecuteQueryScalar(configKey, selectQuery, intention);
    }

    /// <summary>
    /// 基于配置字符串执行命令
    /// </summary>
    /// <param name="selectQuery"></param>
    /// <param name="configKey"></param>
    /// <param name="intention"></param>
    /// <returns></returns>
    public static DataTable ExecuteDataTable(this SelectQuery selectQuery, string configKey, DbIntention intention = DbIntention.ReadWrite) {
      return ExecuteQuery(configKey, selectQuery, intention);
    }


    /// <summary>
    /// 基于连接器执行命令
    /// </summary>
    /// <param name="selectQuery"></param>
    /// <param name="dbConn"></param>
    /// <returns></returns>
    public static IDataReader ExecuteReader(this SelectQuery selectQuery, IDbConnection dbConn) {
      return ExecuteReader(dbConn, selectQuery);
    }

    /// <summary>
    /// 执行语句
    /// </summary>
    /// <param name="selectQuery"></param>
    /// <param name="intention"></param>
    /// <returns></returns>
    public static object ExecuteScalar(this SelectQuery selectQuery, DbIntention intention = DbIntention.ReadWrite) {
      string configKey = "Default";
      // The config key comes from the first table when it is a DbTable. With no tables, or a first
      // table of another kind, "Default" is used; only the first table is ever looked at.
      if (selectQuery.Tables.Length > 0 && selectQuery.Tables[0] is DbTable) {
        configKey = (selectQuery.Tables[0] as DbTable).ConfigKey;
      }
      return ExecuteQueryScalar(configKey, selectQuery, DbIntention.ReadWrite);
    }

    /// <summary>
    /// 执行语句
    /// </summary>
    /// <param name="selectQuery"></param>
    /// <param name="intention"></param>
    public static DataTable ExecuteDataTable(this SelectQuery selectQuery, DbIntention intention = DbIntention.ReadWrite) {
      string configKey = "Default";
      if (selectQuery.Tables.Length > 0 && selectQuery.Tables[0] is DbTable) {
        configKey = (selectQuery.Tables[0] as DbTable).ConfigKey;
      }
      return ExecuteQuery(configKey, selectQuery, DbIntention.ReadWrite);
    }

    #endregion

    #region 内部函数

    /// <summary>
    /// 执行增删改
    /// </summary>
    /// <param name="dbTable"></param>
    /// <param name="perNumber"></param>
    /// <param name="listQuery"></param>
    public static int ExecuteCUD(DbTable dbTable, int perNumber, params ISqlQuery[] listQuery) {
      // 分段执行
      if (perNumber > 0 && listQuery.Length > perNumber) {
        // Batching: with 25 queries and perNumber 10, the loop below starts at i = 0, 10 and 20
        // and builds batches of 10, 10 and 5, the bound i + o < Length cutting the last one short.
        // A perNumber of 0 or less, or a list no longer than perNumber, goes straight to one
        // combined command.
        int result = 0;
        var connectConfig = DbConfig.GetConnect(dbTable.ConfigKey);
        // All batches run inside one outer transaction on the same config key and intention, so
        // each inner ExecuteCUD finds the connection already open and takes DbManager's nested
        // path. A failure in any batch propagates to the outer call, which rolls back and
        // rethrows.
        DbManager.Transaction(connectConfig.ConfigKey, dbConn => {
          for (int i = 0; i < listQuery.Length; i = i + perNumber) {
            var tpl = new System.Collections.Generic.List<ISqlQuery>();
            for (int o = 0; o < perNumber && (i + o < listQuery.Length); o++) {
              tpl.Add(listQuery[i + o]);
            }
            result = result + ExecuteCUD(dbTable, tpl.ToArray());
          }
        });
        return result;
      }
      // 无需分段
      else {
        return ExecuteCUD(dbTable, listQuery);
      }
    }
    /// <summary>
    /// 执行增删改
    /// </summary>
    /// <param name="dbTable"></param>
    /// <param name="listQuery"></param>
    public static int ExecuteCUD(DbTable dbTable, params ISqlQuery[] listQuery) {
      // 获取配置信息
      var connConfig = DbConfig.GetConnect(dbTable.ConfigKey);
      // The formatter and SQL builder are chosen by the provider of the table's connection config.
      var mySqlFormatter = DbHelper.BuildFormatter(connConfig.Provider);
      var mySqlBuilder = DbHelper.GetSqlBuilder(connConfig.Provider);
      // 创建参数集合
      var executeNonQuerySqLs = new System.Collections.Generic.List<string>();
      // Each query appends its SQL text to the list and writes its parameters into this one shared
      // collection, which later becomes the parameter set of the combined command.
      var hasParamNames = new DbParameterCollection();
      foreach (var query in listQuery) {
        executeNonQuerySqLs.Add(query.ToSqlString(hasParamNames, mySqlFormatter));
      }
      // 构造命令
      var command = new DbCommand();
      // Combine joins the statements into one command text in the provider's own way, so all of
      // the queries are executed as a single command.
      command.CommandText = mySqlBuilder.Combine(executeNonQuerySqLs.ToArray());
      command.Parameters.AddRange(hasParamNames);

      int result = 0;
      // Runs in a transaction on the table's connection, reusing it if an enclosing call already
      // opened it; the affected count is also added to Buffer under the table's name.
      DbManager.Transaction(connConfig.ConfigKey, dbConn => {
        result = dbConn.ExecuteNonQuery(command);
        dbConn.Buffer.Increase(dbTable.Name, result);
      });
      return result;
    }

    /// <summary>
    /// 特殊方式执行以查询语句,返回首行第一列
    /// </summary>
    private static object ExecuteQueryScalar(string configKey, SelectQuery selectQuery, DbIntention intention = DbIntention.ReadWrite) {
      // 创建格式化器
      var connectConfig = DbConfig.GetConnect(configKey);
      var formatter = DbHelper.BuildFormatter(connectConfig.Provider);
      // TableRenamed is switched on before ToSqlString so the SELECT text is generated with it.
      formatter.TableRenamed = true;

      var command = new DbCommand();
      // Parameters are written directly into the command's own collection while the text is
      // generated.
      command.CommandText = selectQuery.ToSqlString(command.Parameters, formatter);

      object result = null;
      // DbManager.Execute opens and closes the connection unless an enclosing call on this
      // thread/task already has it open.
      DbManager.Execute(connectConfig.ConfigKey, dbConn => { result = dbConn.ExecuteScalar(command); }, intention);
      return result;
    }

    /// <summary>
    /// 执行查询
    /// </summary>
    private static DataTable ExecuteQuery(string configKey, SelectQuery selectQuery, DbIntention intention = DbIntention.ReadWrite) {
      var connectConfig = DbConfig.GetConnect(configKey);
      var formatter = DbHelper.BuildFormatter(connectConfig.Provider);
      formatter.TableRenamed = true;

      var command = new DbCommand();
      command.CommandText = selectQuery.ToSqlString(command.Parameters, formatter);

      DataTable result = null;
      DbManager.Execute(connectConfig.ConfigKey, dbConn => { result = dbConn.ExecuteDataTable(command); }, intention);
      return result;
    }

    /// <summary>
    /// 执行查询
    /// </summary>
    private static IDataReader ExecuteReader(IDbConnection dbConn, SelectQuery selectQuery) {
      // 创建格式化器
      var formatter = DbHelper.BuildFormatter(dbConn.Provider);
      // Same formatting as the other SELECT paths, but with the provider taken from the caller's
      // connection instead of a config key.
      formatter.TableRenamed = true;

      var command = new DbCommand();
      command.CommandText = selectQuery.ToSqlString(command.Parameters, formatter);

      // No Execute wrapper here: nothing opens or closes the connection, so it must already be
      // usable, and the reader and connection remain the caller's to close.
      return dbConn.ExecuteReader(command);
    }

    #endregion
  }
}
