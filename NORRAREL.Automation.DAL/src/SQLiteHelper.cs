/*
 * Owns the application's main SQLite database and a single static connection that every query
 * method here shares. The static constructor runs once before first use: InitDataBase resolves the
 * path, rotates an oversized file and opens the connection in WAL mode, the SQL analyzer is
 * started if configured, and InitTable creates or extends the tables. ExecuteNonQuery passes each
 * statement through LockCheck, which uses keys in insertCheck so that one insert, update or delete
 * runs at a time, and releases them in its finally block. Each query method wraps its command in
 * SQLiteConnectionWrapper so the timing is logged. All of them except QueryDataTable log
 * exceptions from their command and return 0 or a list instead of throwing.
 */
using common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading;
using NORRAREL.Automation.Model.DBModel;

namespace NORRAREL.Automation.DAL
{
    public class SQLiteHelper
    {
        #region 变量
        /// <summary>
        /// 数据库文件
        /// </summary>
        private static string dbDirectoryPath = "data";
        /// <summary>
        /// 数据库文件
        /// </summary>
        private static string dbFilePath = dbDirectoryPath + "\\codevision_newest.db";

        /// <summary>
        /// Set by InitDataBase, and left null if InitDataBase fails before building it.
        /// </summary>
        public static string DbConnectionStr { get; private set; }

        private static Action Inited;
        /// <summary>
        /// 事务锁变量
        /// </summary>
        private static ConcurrentDictionary<string, bool> insertCheck = new ConcurrentDictionary<string, bool> { };

        /// <summary>
        /// Calling any static member runs the static constructor first, so Init forces database
        /// setup at a chosen moment; the Inited callback is invoked only if it has been assigned.
        /// </summary>
        public static void Init()
        {
            Inited?.Invoke();
        }

        /// <summary>
        /// 数据库连接对象
        /// </summary>
        public static SQLiteConnection connection;

        #endregion

        #region 构造函数
        /// <summary>
        /// The order matters. InitTable runs statements through the connection that InitDataBase
        /// opens, and each statement's wrapper calls SQLAnalyzer, which records rows only after
        /// Initialize has opened its own connection. Each of the three steps catches and logs its
        /// own exceptions.
        /// </summary>
        static SQLiteHelper()
        {
            //初始化数据库文件;
            InitDataBase();
            //初始化Analyzer
            if (NorrarelCommonConfig.Default.EnableSQLAnalysis == "1") { SQLAnalyzer.Initialize(); }
            //初始化数据库表结构
            InitTable();
        }
        #endregion

        #region 方法
        /// <summary>
        /// 初始化数据库
        /// </summary>
        private static void InitDataBase()
        {
            try
            {
                // 如果系统配置中设置了ConfigRelativePath，则sqlite数据库存储路径需要设置在子文件夹下，否则多个可执行文件会因为互相替换导致无法执行
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ConfigRelativePath"]))
                {
                    // ConfigRelativePath is concatenated without a separator, so a value such as
                    // app2\ yields app2\data\codevision_newest.db.
                    dbDirectoryPath = ConfigurationManager.AppSettings["ConfigRelativePath"].ToString() + dbDirectoryPath;
                    dbFilePath = ConfigurationManager.AppSettings["ConfigRelativePath"].ToString() + dbFilePath;
                }
                // The backslashes are converted only after the prefix is added, so a prefix
                // written with backslashes is converted too.
                dbDirectoryPath = dbDirectoryPath.Replace('\\', System.IO.Path.DirectorySeparatorChar);
                dbFilePath = dbFilePath.Replace('\\', System.IO.Path.DirectorySeparatorChar);
                //如果不存在数据库目录，则创建一个
                if (!System.IO.Directory.Exists(dbDirectoryPath))
                {
                    System.IO.Directory.CreateDirectory(dbDirectoryPath);
                    LogHelper.WriteLog("sqlite-创建db目录成功-" + dbDirectoryPath, "");
                }
                //如果不存在sqlite库文件,则创建一个
                if (!System.IO.File.Exists(dbFilePath))
                {
                    // Close releases the handle from File.Create at once so that the connection
                    // below can open the empty file; the tables are added later by InitTable.
                    System.IO.File.Create(dbFilePath).Close();

                    LogHelper.WriteLog("sqlite-创建sqlite库文件成功-" + dbFilePath, "");
                }
                else
                {
                    try
                    {
                        //为了避免数据库文件过大，拷贝一份数据文件
                        System.IO.FileInfo file = new System.IO.FileInfo(dbFilePath);
                        //如果数据库文件大于500M
                        const int MAX_DB_FILE_SIZE = 500 * 1024 * 1024;
                        // 500 * 1024 * 1024 is 524,288,000 bytes, which fits in an int. Above that
                        // size the current file is renamed to a timestamped backup and an empty
                        // file takes its place, so InitTable builds the schema on an empty
                        // database.
                        if (file.Length > MAX_DB_FILE_SIZE)
                        {
                            TryBackupDBFile(dbFilePath);
                            System.IO.File.Create(dbFilePath).Close();
                            LogHelper.WriteLog("sqlite-创建sqlite库文件成功-" + dbFilePath, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        // If rotation fails part way, the error is logged and startup continues;
                        // FailIfMissing=false in the connection string lets SQLite create the file
                        // if it is no longer there.
                        LogHelper.Error("Rename Database error", ex);
                    }
                }
                //拼接数据库路径
                DbConnectionStr = $"Data Source={dbFilePath};Pooling=true;FailIfMissing=false;Journal Mode=WAL";
                // This one connection is opened here and stays open for the life of the process
                // unless ClosedDb is called.
                connection = new SQLiteConnection(DbConnectionStr);
                //连接数据库(打开数据库连接)
                connection.Open();
                // Open throws on failure, and the outer catch logs that; this check only chooses
                // which message to write.
                if (connection.State == ConnectionState.Open)
                {
                    LogHelper.WriteLog("数据库连接成功", "");
                }
                else
                {
                    LogHelper.WriteLog("数据库连接失败", "");
                }
            }
            catch (Exception ex)
            {
                // After a failure here connection may be null or closed, and later calls fail
                // inside their own try blocks.
                LogHelper.Error("InitDataBase error", ex);
            }
        }

        /// <summary>
        /// 备份将满的的db文件, 只备份当天最新文件, 文件名保留, 同时过期备份两个之前的文件
        /// </summary>
        /// <param name="dbFilePath"></param>
        private static void TryBackupDBFile(string dbFilePath)
        {
            //获取原始文件名
            string dirPath = System.IO.Path.GetDirectoryName(dbFilePath);
            // Backups are found by the file name followed by an underscore, the same names that
            // the Move at the end writes. The yyMMddHHmmssfff suffix has a fixed width, so name
            // order follows time order, and deleting before the rename leaves at most three
            // backups.
            string fileName = System.IO.Path.GetFileName(dbFilePath);
            //检查旧数据库备份文件个数
            string[] oldDbFileArray = System.IO.Directory.GetFiles(dirPath, fileName + "_*").OrderBy(s => s).ToArray();
            // Backups are sorted by name in ascending order, oldest first. With 5 backups and keepCount 2,
            // removeCount is 3, and the first three names in that order are deleted.
            int keepCount = 2;
            int removeCount = oldDbFileArray.Length - keepCount;
            if (removeCount > 0)
            {
                //删除较早的备份数据库文件
                for (int i = 0; i < removeCount; i++)
                {
                    System.IO.File.Delete(oldDbFileArray[i]);
                }
            }
            //重命名数据库名
            System.IO.File.Move(dbFilePath, dbFilePath + "_" + DateTime.Now.ToString("yyMMddHHmmssfff"));
        }
        /// <summary>
        /// 初始化表结构
        /// </summary>
        private static void InitTable()
        {
            try
            {
                // Waybill check rows are split over ten tables with suffixes 0 to 9, and
                // QueryCompensate picks one by the last character of a waybill number.
                const string Exp_Table_Prefix = "t_exp_waybill_check_";
                //创建发件运单待比对表
                for (int i = 0; i < 10; i++)
                {
                    string sqlExists = string.Format(
                        "SELECT count(*) FROM sqlite_master WHERE type = \"table\" AND name = \"{0}{1}\"", Exp_Table_Prefix, i);
                    // The count from sqlite_master is 1 when the table exists, and then only
                    // missing columns are added. Any other value, including 0 from a failed query,
                    // takes the create branch, which uses if not exists.
                    if (SearchResult(sqlExists) == 1)
                    {
                        /*更新结构语句*/
                        string sqlExists1 = string.Format("SELECT count(*) FROM SQLITE_MASTER where name = '{0}{1}' and sql LIKE '%latticeOrgCode%'", Exp_Table_Prefix, i);
                        //查询字段个数
                        if (SearchResult(sqlExists1) == 0)
                        {
                            // The column check is a LIKE on the table's stored CREATE text, so it
                            // matches the name anywhere in that text. ALTER TABLE ADD updates the
                            // stored text, so a later start finds the column and skips the alter.
                            string alertSql = string.Format(@"ALTER TABLE {0}{1}  ADD  latticeOrgCode TEXT", Exp_Table_Prefix, i);
                            //更新表结构
                            ExecuteNonQuery(alertSql);
                        }
                        string sqlExists2 = string.Format("SELECT count(*) FROM SQLITE_MASTER where name = '{0}{1}' and sql LIKE '%latticeThreeCode%'", Exp_Table_Prefix, i);
                        //查询字段个数
                        if (SearchResult(sqlExists2) == 0)
                        {
                            string alertSql = string.Format(@"ALTER TABLE {0}{1}  ADD  latticeThreeCode TEXT", Exp_Table_Prefix, i);
                            //更新表结构
                            ExecuteNonQuery(alertSql);
                        }
                        /*更新结构语句*/
                        string sqlExists3 = string.Format("SELECT count(*) FROM SQLITE_MASTER where name = '{0}{1}' and sql LIKE '%protocolType%'", Exp_Table_Prefix, i);
                        //查询字段个数
                        if (SearchResult(sqlExists3) == 0)
                        {
                            string alertSql = string.Format(@"ALTER TABLE {0}{1}  ADD  protocolType INTEGER", Exp_Table_Prefix, i);
                            //更新表结构
                            ExecuteNonQuery(alertSql);
                        }
                        string sqlExists4 = string.Format("SELECT count(*) FROM SQLITE_MASTER where name = '{0}{1}' and sql LIKE '%retryCount%'", Exp_Table_Prefix, i);
                        //查询字段个数
                        if (SearchResult(sqlExists4) == 0)
                        {
                            string alertSql = string.Format(@"ALTER TABLE {0}{1}  ADD  retryCount INTEGER", Exp_Table_Prefix, i);
                            //更新表结构
                            ExecuteNonQuery(alertSql);
                        }
                    }
                    else
                    {
                        // New tables already contain the four columns that the alter branch adds
                        // to older ones, so both paths end with the same set of columns.
                        string sql = string.Format("create table if not exists {0}{1}(Id TEXT PRIMARY KEY NOT NULL,WaybillNo TEXT NOT NULL,OpCode INTEGER NOT NULL,Request TEXT NOT NULL,Status INTEGER NOT NULL,Response TEXT,ExecuteSubject INTEGER NOT NULL,ModifyTime TEXT NOT NULL,CreateTime TEXT NOT NULL, DeviceType TEXT NOT NULL, EXTEND1 TEXT, EXTEND2 TEXT, EXTEND3 TEXT, EXTEND4 TEXT, EXTEND5 TEXT, EXTEND6 TEXT,latticeOrgCode TEXT,latticeThreeCode TEXT,protocolType INTEGER,retryCount INTEGER);", Exp_Table_Prefix, i);
                        ExecuteNonQuery(sql);
                        // The indexes on WaybillNo and CreateTime serve the two QueryCompensate
                        // lookups. They are created only in this branch, so a table that already
                        // existed keeps whatever indexes it had.
                        string sql1 = string.Format("CREATE INDEX IF NOT EXISTS WAYBILL_NO_{0} ON {1}{2} (WaybillNo)", i, Exp_Table_Prefix, i);
                        ExecuteNonQuery(sql1);
                        string sql2 = string.Format("CREATE INDEX IF NOT EXISTS CreateTime_{0} ON {1}{2} (CreateTime)", i, Exp_Table_Prefix, i);
                        ExecuteNonQuery(sql2);
                    }
                }

                //创建面单数据上传表
                string sql3 = string.Format("create table if not exists t_exp_device_status(Id TEXT PRIMARY KEY NOT NULL,SaveTime TEXT NOT NULL, Status INTEGER NOT NULL, Request TEXT NOT NULL, Response TEXT,EXTEND1 TEXT,EXTEND2 TEXT, EXTEND3 TEXT);");
                ExecuteNonQuery(sql3);

                //创建系统开关机时间表
                string sql4 = string.Format("create table if not exists t_system_bootup_shutdowm_time(Id TEXT PRIMARY KEY NOT NULL,SystemBootUpTime TEXT NOT NULL, SystemShutDownTime TEXT NOT NULL,CreateTime TEXT NOT NULL, Status INTEGER NOT NULL, EXTEND1 TEXT, EXTEND2 TEXT, EXTEND3 TEXT);");
                ExecuteNonQuery(sql4);
                //创建验单软件登陆时间表
                string sql7 = string.Format("create table if not exists t_codevision_login_time(Id TEXT PRIMARY KEY NOT NULL, CodevisionLoginTime TEXT NOT NULL,CreateTime TEXT NOT NULL, Status INTEGER NOT NULL, EXTEND1 TEXT, EXTEND2 TEXT, EXTEND3 TEXT);");
                ExecuteNonQuery(sql7);
                string sql8 = string.Format("create table if not exists t_bag_print_detail(Id TEXT PRIMARY KEY NOT NULL, WaybillNo TEXT NOT NULL,CreateTime TEXT NOT NULL, InOutFlag INTEGER NOT NULL, Status INTEGER NOT NULL, PrintFailReason TEXT,EXTEND1 TEXT, EXTEND2 TEXT, EXTEND3 TEXT);");
                ExecuteNonQuery(sql8);
                // Unlike the other tables here, this one has no primary key column.
                string sql9 = @"create table if not exists t_bag_print_number_record ( UnbagOrgName TEXT NOT NULL, UnbagOrgCode TEXT NOT NULL, PackageName TEXT NOT NULL, PackageType TEXT NOT NULL, ProductType TEXT NOT NULL, KeyData TEXT NOT NULL, FirstCode TEXT, PrintNum INTEGER NOT NULL, EXTEND1 TEXT, EXTEND2 TEXT, EXTEND3 TEXT, EXTEND4 TEXT, EXTEND5 TEXT );";

                ExecuteNonQuery(sql9);
            }
            catch (Exception ex)
            {
                // One failing statement stops the rest of InitTable, and the tables after it are
                // not created until the next start.
                LogHelper.Error("InitTable error", ex);
            }
        }
        #endregion

        #region 公用方法

        /// <summary>
        /// Builds a flat, comma-separated trace of each parameter's name, DbType, TypeName and
        /// value for the log line written when LockCheck refuses a statement.
        /// </summary>
        private static string ParseSqlParams(SQLiteParameter[] sqlParams)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < sqlParams.Length; i++)
            {
                var item = sqlParams[i];
                sb.Append($"{item.ParameterName},{item.DbType},{item.TypeName},{item.Value},");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 统一执行增删改方法
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="sqlParams"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string sql, SQLiteParameter[] sqlParams = null, int? timeOut = null)
        {
            // entered records whether LockCheck let this call through, so the finally block
            // releases gate keys only for such a call.
            bool entered = false;
            try
            {
                // For text that counts as insert, update or delete, this can block for about 60
                // seconds while waiting for another writer.
                entered = LockCheck(sql);
                if (!entered)
                {
                    LogHelper.WriteLog($"无法执行sql语句：{sql},sql_params:{ParseSqlParams(sqlParams)}", "");
                    // The statement was not run, and the caller gets 0 here, the same value as for
                    // zero affected rows.
                    return 0;
                }

                //判断当前数据库是否处于连接状态
                if (connection.State == ConnectionState.Open)
                {

                    // The wrapper outlives the command, so the timed span covers creating, running
                    // and disposing it.
                    using (var wrapper = new SQLiteConnectionWrapper(sql))
                    {
                        using (SQLiteCommand command = new SQLiteCommand(connection))
                        {
                            command.CommandText = sql;
                            if (timeOut != null)
                            {
                                // CommandTimeout is in seconds; when timeOut is null the provider
                                // default applies.
                                command.CommandTimeout = (int)timeOut;
                            }
                            if (sqlParams != null)
                            {
                                command.Parameters.AddRange(sqlParams);
                            }
                            // Returns the affected-row count, and the finally block still releases
                            // the gate before the caller sees it.
                            return command.ExecuteNonQuery();
                        }
                    }
                }
                // Reached when the connection is not open, for example after ClosedDb; nothing is
                // run and 0 is returned.
                LogHelper.WriteLog($"数据库处于关闭状态,函数名【ExecuteNonQuery】！", "");
                return 0;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"sqlite-ExecuteNonQuery-sql:{sql}###parameters：{DataConvertHelper.SerializeObject(sqlParams)}###exception:{ex.ToString()}", "");
                return 0;
            }
            finally
            {
                // Only a call that passed LockCheck releases the keys it added, so a timeout or a
                // finished non-write leaves a running writer's gate in place.
                if (entered)
                {
                    bool removed;
                    if (IsWriteSql(sql))
                    {
                        insertCheck.TryRemove("insert", out removed);
                    }
                    insertCheck.TryRemove("112", out removed);
                }

            }
        }
        /// <summary>
        /// 统一执行返回结果方法
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="sqlParams"></param>
        /// <returns></returns>
        public static int ExecuteScalar(string sql, SQLiteParameter[] sqlParams = null, int? timeOut = null)
        {

            // Unlike ExecuteNonQuery, this neither passes through LockCheck nor checks the
            // connection state; a closed or null connection throws, and the catch below handles
            // it.
            try
            {
                using (var wrapper = new SQLiteConnectionWrapper(sql))
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        command.CommandText = sql;
                        if (timeOut != null)
                        {
                            command.CommandTimeout = (int)timeOut;
                        }
                        if (sqlParams != null)
                        {
                            command.Parameters.AddRange(sqlParams);
                        }
                        // Convert.ToInt32 turns a null result, as from a query with no rows, into
                        // 0. A DBNull value throws and also ends in the catch, which returns 0.
                        return Convert.ToInt32(command.ExecuteScalar());
                    }

                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"sqlite-ExecuteScalar-sql:{sql}###parameters：{DataConvertHelper.SerializeObject(sqlParams)}###exception:{ex.ToString()}", "");
                return 0;
            }
        }
        /// <summary>
        /// 查询符合条件的结果
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="timeOut">超时时间</param>
        /// <param name="bSearchRetryCount">true:只判断重试次数是否存在数据返回，false:判断其他字段是否有数据返回</param>
        /// <returns>返回查询结果：数据存在返回对应数量，不存在返回0</returns>
        public static int SearchResult(string sql, int? timeOut = null, bool bSearchRetryCount=false)
        {

            try
            {
                int result = 0;
                using (var wrapper = new SQLiteConnectionWrapper(sql))
                {
                    using (SQLiteCommand command = new SQLiteCommand(sql, connection))
                    {
                        // The default mode returns the first column of the first row as an int,
                        // with null or DBNull mapped to 0, as used by the count queries in
                        // InitTable.
                        if (!bSearchRetryCount)
                        {
                            var obj = command.ExecuteScalar();
                            if (obj != null && obj != DBNull.Value)
                            {
                                result = Convert.ToInt32(obj);
                            }
                            else
                            {
                                result = 0;
                            }
                        }
                        else
                        {
                            // Retry mode needs a statement that returns a retryCount column. Only
                            // the first row is read, and no row gives 0.
                            SQLiteDataReader reader = command.ExecuteReader();
                            if (!reader.Read())
                            {
                                result = 0;
                            }
                            else
                            {
                                result = reader["retryCount"].ToStringExtens().ToInt();
                            }
                            reader.Close();
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"sqlite-ExecuteScalar-sql:{sql}###parameters：{DataConvertHelper.SerializeObject(sql)}###exception:{ex.ToString()}", "");
                return 0;
            }
        }
        /// <summary>
        /// 查询需要补偿的快递单
        /// </summary>
        /// <returns></returns>
        public static List<ExpWayBillCheckModel> QueryCompensate(string strCode)
        {
            // The table is chosen by the last character of the waybill number, so a number ending
            // in 7 reads t_exp_waybill_check_7. This line runs before the try, so a null strCode
            // throws to the caller.
            int code = strCode.LastOrDefault().ToString().ToInt();
            // Only the table suffix is formatted into the text, and the waybill number itself is
            // bound as @WaybillNo.
            string strOrderBy = $"select * from t_exp_waybill_check_{code} where WaybillNo = @WaybillNo ";
            List<ExpWayBillCheckModel> list = new List<ExpWayBillCheckModel>();
            try
            {
                using (var wrapper = new SQLiteConnectionWrapper(strOrderBy))
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        command.CommandText = strOrderBy;
                        command.Parameters.Add(new SQLiteParameter("@WaybillNo", strCode));
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Only nine columns are mapped; the EXTEND columns and the four
                                // added columns are not read into any field here.
                                list.Add(new ExpWayBillCheckModel()
                                {
                                    CreateTime = reader["CreateTime"].ToStringExtens(),
                                    ExecuteSubject = reader["ExecuteSubject"].ToStringExtens().ToInt(),
                                    Id = reader["Id"].ToStringExtens(),
                                    ModifyTime = reader["ModifyTime"].ToStringExtens(),
                                    Request = reader["Request"].ToStringExtens(),
                                    WaybillNo = reader["WaybillNo"].ToStringExtens(),
                                    Response = reader["Response"].ToStringExtens(),
                                    Status = reader["Status"].ToStringExtens().ToInt(),
                                    OpCode = reader["OpCode"].ToStringExtens().ToInt()
                                });
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"sqlite-QueryDataUpload-sql:{strOrderBy}###exception:{ex.ToString()}", "");
            }
            // On a failure partway through, the rows read so far are returned, which may be none.
            return list;
        }
        /// <summary>
        /// 查询需要补偿的快递单
        /// </summary>
        /// <returns></returns>
        public static List<ExpWayBillCheckModel> QueryCompensate(string startTime, string endTime)
        {
            string strOrderBy = "";
            // Builds one statement of ten selects joined by UNION, from t_exp_waybill_check_0 to
            // t_exp_waybill_check_9, with the same two parameters in every branch. UNION drops
            // duplicate rows and needs every table to have the same number of columns.
            for (int i = 0; i < 10; i++)
            {
                if (i != 0)
                {
                    strOrderBy += "UNION ";
                }
                // CreateTime is TEXT, so between compares strings, and the bounds must use the
                // same format as the stored values for the range to match.
                strOrderBy += $"select * from t_exp_waybill_check_{i} where createtime between @startTime and @endTime";
            }
            List<ExpWayBillCheckModel> list = new List<ExpWayBillCheckModel>();
            try
            {
                using (var wrapper = new SQLiteConnectionWrapper(strOrderBy))
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        command.CommandText = strOrderBy;
                        command.Parameters.Add(new SQLiteParameter("@startTime", startTime));
                        command.Parameters.Add(new SQLiteParameter("@endTime", endTime));
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                list.Add(new ExpWayBillCheckModel()
                                {
                                    CreateTime = reader["CreateTime"].ToStringExtens(),
                                    ExecuteSubject = reader["ExecuteSubject"].ToStringExtens().ToInt(),
                                    Id = reader["Id"].ToStringExtens(),
                                    ModifyTime = reader["ModifyTime"].ToStringExtens(),
                                    Request = reader["Request"].ToStringExtens(),
                                    WaybillNo = reader["WaybillNo"].ToStringExtens(),
                                    Response = reader["Response"].ToStringExtens(),
                                    Status = reader["Status"].ToStringExtens().ToInt(),
                                    OpCode = reader["OpCode"].ToStringExtens().ToInt()
                                });
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"sqlite-QueryDataUpload-sql:{strOrderBy}###exception:{ex.ToString()}", "");
            }
            return list;
        }

        /// <summary>
        /// 自定义SQL查询方法
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="sqLiteParameters"></param>
        /// <returns></returns>
        public static DataTable QueryDataTable(string sql, params SQLiteParameter[] sqLiteParameters)
        {
            // There is no try block here. Failures reach the caller, and disposing the wrapper
            // still logs the timing.
            using (var wrapper = new SQLiteConnectionWrapper(sql))
            {
                using (SQLiteCommand command = new SQLiteCommand(sql, connection))
                {
                    var dt = new DataTable();
                    command.CommandText = sql;
                    foreach (var sqliteParam in sqLiteParameters)
                    {
                        command.Parameters.Add(sqliteParam);
                    }
                    // Fill loads every row into dt; the adapter opens and closes the connection
                    // only if it was closed, so the shared open connection is left as it was.
                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(command);
                    adapter.Fill(dt);
                    return dt;
                }
            }

        }
        /// <summary>
        /// 关闭数据库 
        /// </summary>
        public static void ClosedDb()
        {
            // Closes the shared connection. Until StartDb reopens it, ExecuteNonQuery returns 0
            // and the methods that run a command directly fail and return their defaults.
            if (connection?.State == ConnectionState.Open)
            {

                connection.Close();
                LogHelper.WriteLog("关闭数据库成功!", "");
            }
        }
        /// <summary>
        /// 开启数据库
        /// </summary>
        public static void StartDb()
        {
            // Reopens only from the Closed state, and a null connection or any other state is left
            // alone.
            if (connection?.State == ConnectionState.Closed)
            {
                connection.Open();
                LogHelper.WriteLog("打开数据库成功!", "");
            }
        }

        #endregion

        /// <summary>
        /// 事务锁
        /// </summary>
        /// <param name="sql">要执行的sql语句</param>
        private static bool LockCheck(string sql)
        {
            // Only statements that IsWriteSql classifies as writes wait here; everything else goes
            // straight to the 112 key.
            if (IsWriteSql(sql))
            {
                const int TOTAL_WAIT_TIME = 60000;// 最长等待时间
                const int KONG_SECONDS = 30;// "基本"空闲，如果这个可以执行，说明其他线程已经执行完数据库插入操作。
                int waitTime = 0;
                bool isTip = false;
                // Polls every 30 ms. waitTime first exceeds 60000 after the 2001st sleep, when it
                // reaches 60030, so a writer gives up after about a minute with no key added for
                // it.
                while (!TryEnterGate())
                {
                    Thread.Sleep(KONG_SECONDS);
                    waitTime += KONG_SECONDS;
                    if (waitTime > TOTAL_WAIT_TIME && !isTip)
                    {
                        LogHelper.WriteLog($"线程${Thread.CurrentThread.ManagedThreadId}正在等待{waitTime}毫秒", "");
                        isTip = true;
                        return false;
                    }
                }
                // TryEnterGate has marked the write in progress, so other writers spin above until
                // the finally block in ExecuteNonQuery removes it.
            }
            // Every call that gets here adds the 112 key; TryAdd leaves an existing key in place,
            // and the call still proceeds. While the key is present insertCheck is not empty, so
            // writers also wait for non-write statements run through ExecuteNonQuery.
            insertCheck.TryAdd("112", true);
            return true;
        }

        private static bool IsWriteSql(string sql)
        {
            // This is a case-insensitive substring test, so the words count anywhere in the text,
            // including inside identifiers or string literals; a select on a column named
            // updateTime is treated as a write.
            return sql.IndexOf("insert", StringComparison.OrdinalIgnoreCase) >= 0 || sql.IndexOf("delete", StringComparison.OrdinalIgnoreCase) >= 0 || sql.IndexOf("update", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static bool TryEnterGate()
        {
            // Returns true only when no key is present and this call added the insert key, with
            // the emptiness check and the add done under one lock on insertCheck.
            lock (insertCheck)
            {
                return insertCheck.Count == 0 && insertCheck.TryAdd("insert", true);
            }
        }
    }
}
