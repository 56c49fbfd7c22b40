/*
 * Records how long SQL statements take, in a separate SQLite file, data\analyzer.db, with one row
 * per statement in a log table. Initialize must run first: it resolves the path, creates the
 * directory, file and table, and opens the single shared connection. Start inserts a row with the
 * thread id, statement text and start time and returns the new row id. End later fills in the end
 * time and elapsed milliseconds for that id. Both go through the private helpers, which lock
 * around the shared connection, and both log their errors instead of throwing, so a logging
 * failure never reaches the caller's own query.
 */
using System;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Data.SQLite;
using common;

namespace NORRAREL.Automation.DAL
{
    /// <summary>
    /// SQLite数据库分析工具
    /// dll依赖：NORRAREL.Automation.DAL、System.Data.SQLite
    /// 注意：需要启动多线程时，系统配置（app.config、web.config）中需要配置多线程支持
    /// </summary>
    public class SQLAnalyzer
    {
        /// <summary>
        /// 数据库目录
        /// </summary>
        private static string dbDirectory = "data";
        /// <summary>
        /// 数据库路径
        /// </summary>
        private static string dbPath = dbDirectory + "\\analyzer.db";
        /// <summary>
        /// 数据库连接
        /// </summary>
        private static SQLiteConnection connection = null;
        /// <summary>
        /// 连接访问锁
        /// </summary>
        private static readonly object connectionLock = new object();

        /// <summary>
        /// 初始化数据库
        /// </summary>
        public static void Initialize()
        {
            try
            {
                // 如果系统配置中设置了ConfigRelativePath，则sqlite数据库存储路径需要设置在子文件夹下，否则多个可执行文件会因为互相替换导致无法执行
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ConfigRelativePath"]))
                {
                    // The setting is prefixed by plain concatenation with no separator added, so
                    // it must end in one; for example a value of app1\ turns data into app1\data
                    // and the file into app1\data\analyzer.db.
                    dbDirectory = ConfigurationManager.AppSettings["ConfigRelativePath"].ToString() + dbDirectory;
                    dbPath = ConfigurationManager.AppSettings["ConfigRelativePath"].ToString() + dbPath;
                }
                // The paths are written with backslashes and are converted to the platform
                // separator only after the prefix is added, so the prefix may use backslashes too.
                dbDirectory = dbDirectory.Replace('\\', Path.DirectorySeparatorChar);
                dbPath = dbPath.Replace('\\', Path.DirectorySeparatorChar);

                //创建目录
                if (!Directory.Exists(dbDirectory))
                {
                    Directory.CreateDirectory(dbDirectory);
                }
                //创建文件
                if (!File.Exists(dbPath))
                {
                    // File.Create returns an open stream, and disposing it at once releases the
                    // handle so that the SQLite connection below can open the empty file.
                    using (File.Create(dbPath))
                    {
                    }
                }
                //组合连接字符串
                connection = new SQLiteConnection("Data Source=" + dbPath);
                //打开连接
                connection.Open();
                //检查创建数据表
                ExecuteNoQuery(@"CREATE TABLE if not exists log (
    id          INTEGER  PRIMARY KEY AUTOINCREMENT
                         NOT NULL,
    threadId    INTEGER,
    sql         TEXT,
    startTime   DATETIME,
    endTime     DATETIME,
    consumeTime INTEGER,
 errorMessage TEXT
);
");
            }
            catch (Exception ex)
            {
                // The failure is only logged. connection stays null if it was never assigned,
                // which makes Start and End return early. If it was assigned but not opened, their
                // queries throw and are caught.
                LogHelper.Error("SQLAnalyzer初始化失败", ex);
            }
        }
        /// <summary>
        /// 开始解析Sql
        /// </summary>
        /// <param name="sql">要解析的Sql</param>
        /// <returns>Sql分析ID</returns>
        public static int Start(string sql)
        {
            try
            {
                // Without a connection from Initialize this returns -1, the same value that End
                // treats as having no row to update.
                if (connection == null)
                {
                    return -1;
                }
                //当前线程ID
                int threadId = Thread.CurrentThread.ManagedThreadId;
                //开始时间
                DateTime startTime = DateTime.Now;
                //SQL参数
                string sqlParams = "insert into log(threadId, sql, startTime) values(@threadId, @sql, @startTime);select last_insert_rowid()";
                //参数值
                SQLiteParameter[] parameters = new SQLiteParameter[] {
                    new SQLiteParameter("@threadId", threadId),
                    new SQLiteParameter("@sql", sql),
                    new SQLiteParameter("@startTime", startTime),
                };
                //执行SQL
                return Convert.ToInt32(ExecuteScalar(sqlParams, parameters));
            }
            catch (Exception ex)
            {
                LogHelper.Error("SQLAnalyzerStart失败", ex);
                // Returns -1 on any failure, and End ignores negative ids.
                return -1;
            }
        }
        /// <summary>
        /// 结束Sql分析
        /// </summary>
        /// <param name="id">Sql分析ID</param>
        /// <param name="consumeTime">消耗时间(ms)</param>
        public static void End(int id, int consumeTime)
        {
            try
            {
                if (connection == null)
                {
                    return;
                }
                // Ids from a failed or skipped Start are negative, so no update is attempted for
                // them.
                if (id < 0)
                {
                    return;
                }
                //结束时间
                DateTime endTime = DateTime.Now;
                //SQL参数
                string sqlParams = "update log set endTime = @endTime, consumeTime = @consumeTime where id = @id";
                //参数值
                SQLiteParameter[] parameters = new SQLiteParameter[] {
                    new SQLiteParameter("@id", id),
                    new SQLiteParameter("@consumeTime", consumeTime),
                    new SQLiteParameter("@endTime", endTime)
                };
                //执行SQL
                ExecuteScalar(sqlParams, parameters);
            }
            catch (Exception ex)
            {
                LogHelper.Error(string.Format("{0}End失败{1}","SQLAnalyzer",id), ex);
            }

        }
        /// <summary>
        /// 执行无返回值Sql
        /// </summary>
        /// <param name="sql">指定的Sql</param>
        /// <param name="parameters">参数可不填</param>
        private static void ExecuteNoQuery(string sql, SQLiteParameter[] parameters = null)
        {
            // Both helpers use the one static connection for every thread, and access to it is
            // serialised by connectionLock.
            lock (connectionLock)
            using (SQLiteCommand command = new SQLiteCommand(sql, connection))
            {
                if (parameters != null && parameters.Length > 0)
                {
                    command.Parameters.AddRange(parameters);
                }
                command.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// 执行返回值Sql
        /// </summary>
        /// <param name="sql">指定的Sql"</param>
        /// <param name="parameters">参数可不填</param>
        /// <returns>返回指定objcect</returns>
        private static object ExecuteScalar(string sql, SQLiteParameter[] parameters = null)
        {
            // Locking and parameter handling match ExecuteNoQuery, but this returns the first
            // column of the first row, which Start converts to the row id.
            lock (connectionLock)
            using (SQLiteCommand command = new SQLiteCommand(sql, connection))
            {
                if (parameters != null && parameters.Length > 0)
                {
                    command.Parameters.AddRange(parameters);
                }
                return command.ExecuteScalar();
            }
        }
    }
}
