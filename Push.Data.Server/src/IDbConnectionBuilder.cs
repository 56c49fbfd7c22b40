using System.Data;


namespace Push.Data.Server
{
    /// <summary>
    /// 数据库连接创建器
    /// </summary>
    public interface IDbConnectionBuilder
    {
        /// <summary>
        /// 返回该生成器所提供的数据库管理程序
        /// </summary>
        DbProvider Provider { get; }

        /// <summary>
        /// 用连接字符串创建一个数据库连接管理器
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <returns>数据库连接管理器</returns>
        IDbConnection Create(string connectionString);

        /// <summary>
        /// 用参数生成一个连接字符串
        /// </summary>
        /// <param name="dbServer"></param>
        /// <param name="dbName"></param>
        /// <param name="dbUser"></param>
        /// <param name="dbPassword"></param>
        /// <returns></returns>
        string BuildConnectionString(string dbServer, string dbName, string dbUser, string dbPassword);

        /// <summary>
        /// 规范化连接字符串
        /// </summary>
        /// <param name="connStr"></param>
        /// <returns></returns>
        string NormalizeConnectionString(string connStr);
    }
}
