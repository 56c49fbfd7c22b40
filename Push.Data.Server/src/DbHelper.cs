using System.Data;
using Push.Core;
using Push.Data.Query;

namespace Push.Data.Server {
  /// <summary>
  /// 数据库助手
  /// </summary>
  public class DbHelper {
    #region 连接

    /// <summary>
    /// 创建连接器
    /// </summary>
    /// <param name="configKey"></param>
    /// <param name="intention"></param>
    /// <returns></returns>
    public static IDbConnection BuildConnection(string configKey, DbIntention intention) {
      DbConnectionConfig conn = DbConfig.GetConnect(configKey);
      string provider = conn.Provider.ToString();
      IDbConnectionBuilder builder = AppRoot.Get<IDbConnectionBuilder>(provider);
      return builder.Create(conn.GetConnectionString(intention));
    }

    /// <summary>
    /// 创建连接器生成器
    /// </summary>
    /// <param name="provider"></param>
    /// <returns></returns>
    public static IDbConnectionBuilder BuildConnectionBuilder(DbProvider provider) {
      string name = provider.ToString();
      return AppRoot.Get<IDbConnectionBuilder>(name);
    }

    /// <summary>
    /// 创建 Sql 格式化器
    /// </summary>
    /// <param name="provider"></param>
    /// <returns></returns>
    public static ISqlFormatter BuildFormatter(DbProvider provider) {
      ISqlFormatterBuilder builder = AppRoot.Get<ISqlFormatterBuilder>(provider.ToString());
      return builder.Create();
    }

    /// <summary>
    /// 创建 Sql 解析器(SELECT)
    /// </summary>
    /// <param name="provider"></param>
    /// <returns></returns>
    public static ISqlSelectParser BuildSelectParser(DbProvider provider) {
      ISqlParserBuilder builder = AppRoot.Get<ISqlParserBuilder>(provider.ToString());
      return builder.CreateSelect();
    }

    /// <summary>
    /// 获得 ISqlBuilder
    /// </summary>
    /// <param name="provider"></param>
    /// <returns></returns>
    public static ISqlBuilder GetSqlBuilder(DbProvider provider) {
      return AppRoot.Get<ISqlBuilder>(provider.ToString());
    }

    /// <summary>
    /// 获得 ISqlSchema
    /// </summary>
    /// <param name="provider"></param>
    /// <returns></returns>
    public static ISqlSchema GetSqlSchema(DbProvider provider) {
      return AppRoot.Get<ISqlSchema>(provider.ToString());
    }

    /// <summary>
    /// 获得列信息
    /// </summary>
    /// <param name="configKey"></param>
    /// <param name="tableId"></param>
    /// <returns></returns>
    public static SqlSchemaColumn[] GetColumns(string configKey, string tableId) {
      DbConnectionConfig conn = DbConfig.GetConnect(configKey);
      ISqlSchema mySchema = GetSqlSchema(conn.Provider);
      DbCommand command = mySchema.GetCommand(conn.Database, tableId);

      DataTable dt = DbManager.ExecuteDataTable(configKey, command, DbIntention.ReadWrite);

      return mySchema.ToColumns(dt);
    }

    /// <summary>
    /// 获得列信息
    /// </summary>
    /// <param name="dbConn"></param>
    /// <param name="tableId"></param>
    /// <returns></returns>
    public static SqlSchemaColumn[] GetColumns(IDbConnection dbConn, string tableId) {
      ISqlSchema mySchema = GetSqlSchema(dbConn.Provider);
      DbCommand command = mySchema.GetCommand(dbConn.Database, tableId);

      DataTable dt = dbConn.ExecuteDataTable(command);

      return mySchema.ToColumns(dt);
    }

    /// <summary>
    /// 获得索引信息
    /// </summary>
    /// <param name="dbConn"></param>
    /// <param name="tableId"></param>
    /// <returns></returns>
    public static SqlIndex[] GetIndexes(IDbConnection dbConn, string tableId) {
      ISqlSchema mySchema = GetSqlSchema(dbConn.Provider);
      DbCommand command = mySchema.GetIndexCommand(dbConn.Database, tableId);

      DataTable dt = dbConn.ExecuteDataTable(command);

      return mySchema.ToIndexes(dt);
    }

    #endregion
  }

}
