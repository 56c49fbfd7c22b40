/*
 * Runs SQL text held in an SQLSettings object against a configured connection or a caller-supplied
 * one, and returns a scalar, a DataTable, a row count or an open reader. Each public entry point
 * first reads an optional "--Config:" first line, then branches on the syntax: MSSQL and MYSQL
 * text goes through a select parser into a SelectQuery, and ADO text is turned into a DbCommand by
 * substituting parameters directly. Row limits become TOP when Start is 0 and a provider paging
 * command otherwise; for ADO they are applied by copying rows from the full result. SQLMemory
 * caches DataTables keyed by a hash of the formatted SQL and its parameters, and drops an entry
 * once the version of its source tables changes.
 */
using Push.Core;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.Query;
using Push.Data.Server;
using Push.Data.SqlServer;
using Push.Utils;
using System;
using System.Data;
using System.Text.RegularExpressions;
using IDbConnection = Push.Data.Server.IDbConnection;

namespace Push.BRAVEREN.Common
{
    public static class SQLHelper
    {
        /// <summary>
        /// Shared zero-length array for callers that need to pass no conditions.
        /// </summary>
        public static ICriterion[] EmptyCriterias = new ICriterion[] { };

        /// <summary>
        /// 通过表及主键返回条件字段集 Criterias
        /// </summary>
        /// <param name="dbTable">表格</param>
        /// <param name="pKey">主键</param>
        /// <returns>条件字段集</returns>
        public static ICriterion[] GetKeyCriterias(DbTable dbTable, PrimaryKey pKey)
        {
            var criList = new System.Collections.Generic.List<ICriterion>();
            // Walks the table's key columns, not the entries of pKey, so extra values in pKey are
            // ignored and a table with no keys yields an empty array.
            foreach (var listCol in dbTable.DbKeys)
            {
                int index = pKey.IndexOf(listCol.Name);
                if (index == -1)
                {
                    // A key column with no matching value in pKey stops the whole build rather
                    // than producing a partial condition.
                    throw new WarnException(1150003,
                        string.Format(R.G(115003001, "主键参数无法找到{0}对应的值")
                        , listCol.Name));
                }
                // The overloaded == on the column builds an equality criterion and does not
                // compare references.
                criList.Add(listCol == pKey[index].Value);
            }
            return criList.ToArray();
        }

        /// <summary>
        /// 根据条件删除数据表
        /// </summary>
        /// <param name="dbTable">数据表</param>
        /// <param name="criterias">条件</param>
        /// <returns>影响行数</returns>
        public static int Delete(DbTable dbTable, params ICriterion[] criterias)
        {
            var sqlText = new DbDelete(dbTable).Where(criterias);
            return sqlText.ExecuteNonQuery();
        }

        /// <summary>
        /// 构筑整个系统常用的参数集合，如 日期、用户号、公司别..等
        /// </summary>
        /// <returns>参数集合</returns>
        public static QueryParameters GetSystemParameters()
        {
            // Parameters are added in a fixed order: precision settings, then system variables,
            // then the current user's variables.
            var qps = new QueryParameters();
            qps.AddRange(SysData.Precision.BuildParameters());
            qps.AddRange(SysData.Variables.BuildParameters());
            qps.AddRange(UserData.Variables.BuildParameters());
            return qps;
        }

        /// <summary>
        /// 重新将SQL参数进行加工
        /// </summary>
        public static SQLSettings Reconfigure(SQLSettings sql)
        {
            if (sql.SqlText.IsNotEmpty())
            {
                // Only the first line is inspected, so the config marker must be the very first
                // line of the SQL text.
                string[] lines = sql.SqlText.SplitBy("\n", "\r\n");
                if (lines.Length > 0)
                {
                    string ln1 = lines[0];
                    if (ln1.StartsWith("--Config:", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The text after the marker is split on '=', space and ',', so
                        // "--Config:DbConnect=Report" gives ["DbConnect", "Report"].
                        string[] cfg = ln1.Substring("--Config:".Length).SplitBy("=", " ", ",");
                        // Tokens are read as name/value pairs: names at even positions and values
                        // at odd ones; an unpaired last token is skipped by the Length - 1 bound.
                        for (int i = 0; i < cfg.Length - 1; i += 2)
                        {
                            if (cfg[i].IsEqual("DbConnect"))
                            {
                                sql.ConfigKey = cfg[i + 1];
                                // Any connection other than "Default" turns on UseVirtual; the
                                // example above sets ConfigKey to "Report" and UseVirtual to true.
                                if (sql.ConfigKey.IsNotEqual("Default"))
                                {
                                    sql.UseVirtual = true;
                                }
                            }
                        }
                    }
                }
            }
            // The same SQLSettings instance that was passed in is changed and returned, so the
            // caller's object carries the new ConfigKey and UseVirtual.
            return sql;
        }

        /// <summary>
        /// 执行语句,回首笔数据第一行第一列
        /// </summary>
        public static object ExecuteScalar(SQLSettings sql, DbIntention intention = DbIntention.ReadCommitted)
        {
            // Reconfigure must run first, because both the parser input (UseVirtual) and the
            // connection used to execute (ConfigKey) depend on the "--Config:" line.
            sql = Reconfigure(sql);
            if (sql.Syntax == SQLSyntax.MSSQL)
            {
                return ParseMSSql(sql).Query.ExecuteScalar(sql.ConfigKey, intention);
            }
            else if (sql.Syntax == SQLSyntax.MYSQL)
            {
                return ParseMySql(sql).Query.ExecuteScalar(sql.ConfigKey, intention);
            }
            else if (sql.Syntax == SQLSyntax.ADO)
            {
                // ADO text is not parsed into a query; parameters are substituted into the command
                // and it runs on the configured connection.
                DbCommand command = ParseADO(sql);
                return DbManager.ExecuteScalar(sql.ConfigKey, command, intention);
            }
            else
            {
                throw new WarnException(1150011, string.Format(R.G(115014001, "不明确的语法类型：{0}"), sql.Syntax));
            }
        }

        /// <summary>
        /// 执行语句,回首笔数据第一行第一列
        /// </summary>
        public static object ExecuteScalar(IDbConnection dbConn, SQLSettings sql, DbIntention intention = DbIntention.ReadCommitted)
        {
            // Runs on the caller's open connection, so sql.ConfigKey only affects the formatter
            // that ParseADO picks, not where the command executes.
            sql = Reconfigure(sql);
            if (sql.Syntax == SQLSyntax.MSSQL)
            {
                return ExecuteScalar(dbConn, ParseMSSql(sql).Query);
            }
            else if (sql.Syntax == SQLSyntax.MYSQL)
            {
                return ExecuteScalar(dbConn, ParseMySql(sql).Query);
            }
            else if (sql.Syntax == SQLSyntax.ADO)
            {
                return ExecuteScalar(dbConn, ParseADO(sql));
            }
            else
            {
                throw new WarnException(1150011, string.Format(R.G(115014001, "不明确的语法类型：{0}"), sql.Syntax));
            }
        }

        /// <summary>
        /// Formats the query for the connection's own provider, so the same SelectQuery gives
        /// provider-specific SQL text and parameter placeholders.
        /// </summary>
        private static object ExecuteScalar(IDbConnection dbConn, SelectQuery query)
        {
            var fmt = DbHelper.BuildFormatter(dbConn.Provider);
            var dbParams = new DbParameterCollection();
            var sqlText = query.ToSqlString(dbParams, fmt);
            return ExecuteScalar(dbConn, new DbCommand(sqlText, dbParams.ToArray()));
        }

        private static object ExecuteScalar(IDbConnection dbConn, DbCommand command)
        {
            // The result is captured in a local because DbManager.Execute takes an action with no
            // return value.
            object result = null;
            DbManager.Execute(dbConn, () =>
            {
                result = dbConn.ExecuteScalar(command);
            });
            return result;
        }

        /// <summary>
        /// 执行语句, 并由DataAdapter返回DataTable
        /// </summary>
        public static DataTable ExecuteDataTable(SQLSettings sql, DbIntention intention = DbIntention.ReadCommitted)
        {
            sql = Reconfigure(sql);
            DataTable dataTable = null;
            if (sql.Syntax == SQLSyntax.MSSQL)
            {
                var parse = ParseMSSql(sql);
                // UseLimit is set by SetLimit or SetTop on SQLSettings; when it is false, Start
                // and Limit are ignored.
                if (sql.UseLimit)
                {
                    // A non-zero Start needs a real paging command, which throws unless the query
                    // has at least one ORDER BY column; Start 0 only needs TOP.
                    if (sql.Start != 0)
                    {
                        // The provider comes from the connection configured under ConfigKey, so
                        // the paging syntax matches the target database.
                        var command = BuildPagingCommand(DbConfig.GetConnect(sql.ConfigKey).Provider, sql, parse.Query);
                        dataTable = DbManager.ExecuteDataTable(sql.ConfigKey, command, intention);
                    }
                    else
                    {
                        dataTable = parse.Query.Top(sql.Limit)
                            .ExecuteDataTable(sql.ConfigKey, intention);
                    }
                }
                else
                {
                    dataTable = parse.Query.ExecuteDataTable(sql.ConfigKey, intention);
                }
            }
            else if (sql.Syntax == SQLSyntax.MYSQL)
            {
                var parse = ParseMySql(sql);
                if (sql.UseLimit)
                {
                    if (sql.Start != 0)
                    {
                        var command = BuildPagingCommand(DbConfig.GetConnect(sql.ConfigKey).Provider, sql, parse.Query);
                        dataTable = DbManager.ExecuteDataTable(sql.ConfigKey, command, intention);
                    }
                    else
                    {
                        dataTable = parse.Query.Top(sql.Limit).ExecuteDataTable(sql.ConfigKey, intention);
                    }
                }
                else
                {
                    dataTable = parse.Query.ExecuteDataTable(sql.ConfigKey, intention);
                }
            }
            else if (sql.Syntax == SQLSyntax.ADO)
            {
                DbCommand command = ParseADO(sql);
                if (sql.UseLimit)
                {
                    // For ADO the full result is fetched and only then trimmed in memory, so a
                    // large table is read completely even when a small page is wanted.
                    var allData = DbManager.ExecuteDataTable(sql.ConfigKey, command, intention);
                    // Clone copies the columns only, giving an empty table with the same schema to
                    // receive the selected rows.
                    dataTable = allData.Clone();
                    // Copies rows Start to Start + Limit - 1 and stops early at the end of the
                    // data; with Start 10, Limit 5 and 12 rows, only rows 10 and 11 are copied.
                    for (int i = sql.Start; i < sql.Start + sql.Limit && i < allData.Rows.Count; i++)
                    {
                        dataTable.Rows.Add(allData.Rows[i].ItemArray);
                    }
                }
                else
                {
                    dataTable = DbManager.ExecuteDataTable(sql.ConfigKey, command, intention);
                }
            }
            else
            {
                throw new WarnException(1150011, string.Format(R.G(115014001, "不明确的语法类型：{0}"), sql.Syntax));
            }
            return dataTable;
        }

        /// <summary>
        /// 执行语句, 并由DataAdapter返回DataTable
        /// </summary>
        public static DataTable ExecuteDataTable(IDbConnection dbConn, SQLSettings sql)
        {
            // The SQLSettings is used as given here: no "--Config:" line is read, so ConfigKey and
            // UseVirtual keep the caller's values.
            DataTable result = null;
            if (sql.Syntax == SQLSyntax.MSSQL)
            {
                var parse = ParseMSSql(sql);
                if (sql.UseLimit)
                {
                    if (sql.Start != 0)
                    {
                        var dbCommand = BuildPagingCommand(dbConn.Provider, sql, parse.Query);
                        // Commands run inside DbManager.Execute against the caller's connection,
                        // and the table is passed out through the captured local.
                        DbManager.Execute(dbConn, () =>
                        {
                            result = dbConn.ExecuteDataTable(dbCommand);
                        });
                    }
                    else
                    {
                        var limit = parse.Query.Top(sql.Limit);
                        result = ExecuteDataTable(dbConn, limit);
                    }
                }
                else
                {
                    result = ExecuteDataTable(dbConn, parse.Query);
                }
            }
            else if (sql.Syntax == SQLSyntax.MYSQL)
            {
                var parse = ParseMySql(sql);
                if (sql.UseLimit)
                {
                    if (sql.Start != 0)
                    {
                        var dbCommand = BuildPagingCommand(dbConn.Provider, sql, parse.Query);
                        DbManager.Execute(dbConn, () =>
                        {
                            result = dbConn.ExecuteDataTable(dbCommand);
                        });
                    }
                    else
                    {
                        var limit = parse.Query.Top(sql.Limit);
                        result = ExecuteDataTable(dbConn, limit);
                    }
                }
                else
                {
                    result = ExecuteDataTable(dbConn, parse.Query);
                }
            }
            else if (sql.Syntax == SQLSyntax.ADO)
            {
                DbCommand command = ParseADO(sql);
                DataTable allData = null;
                // The whole ADO result is loaded before any row limit is applied, as in the keyed
                // overload.
                DbManager.Execute(dbConn, () =>
                {
                    allData = dbConn.ExecuteDataTable(command);
                }
                );
                if (sql.UseLimit)
                {
                    result = allData.Clone();
                    for (int i = sql.Start; i < sql.Start + sql.Limit && i < allData.Rows.Count; i++)
                    {
                        result.Rows.Add(allData.Rows[i].ItemArray);
                    }
                }
                else
                {
                    result = allData;
                }
            }
            else
            {
                throw new WarnException(1150011, string.Format(R.G(115014001, "不明确的语法类型：{0}"), sql.Syntax));
            }
            return result;
        }

        /// <summary>
        /// Turns a SelectQuery into SQL for the connection's provider and runs it inside
        /// DbManager.Execute.
        /// </summary>
        private static DataTable ExecuteDataTable(IDbConnection dbConn, SelectQuery query)
        {
            DataTable result = null;
            var fmt = DbHelper.BuildFormatter(dbConn.Provider);
            var dbParams = new DbParameterCollection();
            var sqlText = query.ToSqlString(dbParams, fmt);
            var dbCommand = new DbCommand(sqlText, dbParams.ToArray());
            DbManager.Execute(dbConn, () =>
            {
                result = dbConn.ExecuteDataTable(dbCommand);
            });
            return result;
        }

        /// <summary>
        /// 执行语句, 返回数据笔数
        /// </summary>
        public static int ExecuteDataRows(SQLSettings sql, DbIntention intention = DbIntention.ReadCommitted)
        {
            sql = Reconfigure(sql);
            if (sql.Syntax == SQLSyntax.MSSQL)
            {
                var parse = ParseMSSql(sql);
                // ORDER BY does not change a count, so it is removed before the query is wrapped
                // as a derived table under SELECT COUNT.
                parse.Query.ClearOrderBy();
                // Counts by selecting COUNT from the parsed query used as a subquery, so the
                // database returns one number and not the rows.
                return new SelectQuery().From(parse.Query.AsTable())
                     .Select(Functions.Count())
                     .ExecuteScalar(sql.ConfigKey, intention).ToInt();
            }
            else if (sql.Syntax == SQLSyntax.MYSQL)
            {
                var parse = ParseMySql(sql);
                parse.Query.ClearOrderBy();
                return new SelectQuery().From(parse.Query.AsTable())
                     .Select(Functions.Count())
                     .ExecuteScalar(sql.ConfigKey, intention).ToInt();
            }
            else if (sql.Syntax == SQLSyntax.ADO)
            {
                // ADO text cannot be wrapped, so the full result is loaded and its rows are
                // counted.
                var command = ParseADO(sql);
                var data = DbManager.ExecuteDataTable(sql.ConfigKey, command, intention);
                return data.Rows.Count;
            }
            else
            {
                throw new WarnException(1150011, string.Format(R.G(115014001, "不明确的语法类型：{0}"), sql.Syntax));
            }
        }

        /// <summary>
        /// Builds a provider-specific page query: the inner query is formatted without ORDER BY,
        /// and its ordering is expressed again on the output columns of a derived table aliased S0.
        /// </summary>
        private static DbCommand BuildPagingCommand(DbProvider dbProvider, SQLSettings sql, SelectQuery query)
        {
            if (query.Orders.IsEmpty())
            {
                throw new WarnException(1150012, R.G(115014002, "分页操作至少要存在一个排序字段"));
            }
            // Counter for names given to order expressions that are not plain columns: Unnamed1,
            // Unnamed2, and so on.
            var unnamed = 1;
            var listOrders = new System.Collections.Generic.List<string>();
            query.Orders.ForEach(order =>
            {
                // A column orders by its output name, so both table and view columns map to the
                // name that SqlUtils.CalcNewColName derives from alias and name.
                if (order.Value is DbColumn dbColumn)
                {
                    listOrders.Add(SqlUtils.CalcNewColName(dbColumn.Alias, dbColumn.Name));
                }
                else if (order.Value is ViewColumn viewColumn)
                {
                    listOrders.Add(SqlUtils.CalcNewColName(viewColumn.Alias, viewColumn.Name));
                }
                else
                {
                    string newname = string.Format("Unnamed{0}", unnamed++);
                    // Any other order expression is added to the select list under the new name so
                    // the outer query can sort on it; this changes the query that was passed in.
                    query.Select(ValueColumn.Parse(order.Value).As(newname));
                    listOrders.Add(newname);
                }
            });

            var fmt = DbHelper.BuildFormatter(dbProvider);
            var dbParams = new DbParameterCollection();
            // The inner SQL has no ORDER BY; parameters found while formatting collect in dbParams
            // and are shared with the order expressions below.
            var sqlText = query.ToNoOrderSql(dbParams, fmt);
            int index = 0;
            var sqlOrders = new System.Collections.Generic.List<string>();
            // Aliased view of the inner query, so the order columns can be referenced from outside
            // it.
            var vTable = query.AsTable().As("S0");
            listOrders.ForEach(col =>
            {
                // listOrders was filled in the same sequence as query.Orders, so index pairs each
                // output name with the direction of its original order.
                var order = new Order(vTable[col], query.Orders[index++].Direction);
                sqlOrders.Add(order.ToSqlString(dbParams, fmt));
            });
            // The provider's SQL builder wraps the inner SQL with the joined order list, Start and
            // Limit into its own paging form.
            var sqlPaging = DbHelper.GetSqlBuilder(dbProvider).Paging(sqlText, string.Join(",", sqlOrders), sql.Start, sql.Limit);
            return new DbCommand(sqlPaging, dbParams.ToArray());
        }

        /// <summary>
        /// 解析成解析器SelectParser
        /// </summary>
        public static ISqlSelectParser ParseMSSql(SQLSettings sql)
        {
            // Parser input carries the like mode, virtual-table flag and parameters from the
            // settings.
            var sqlParserInput = new SqlParserInput();
            sqlParserInput.LikeMode = sql.LikeMode;
            sqlParserInput.UseVirtual = sql.UseVirtual;
            foreach (var param in sql.Parameters)
            {
                sqlParserInput.Parameters.Add(param);
            }
            // Caller parameters are added before the system parameters from GetSystemParameters.
            if (sql.UseSysParams)
            {
                foreach (var param in GetSystemParameters())
                {
                    sqlParserInput.Parameters.Add(param);
                }
            }
            var parser = DbHelper.BuildSelectParser(DbProvider.MSSql);
            // Inject supplies the text and input, and Resolve must follow before Query is read
            // from the returned parser.
            parser.Inject(sql.SqlText, sqlParserInput);
            parser.Resolve();
            return parser;
        }

        /// <summary>
        /// 解析成解析器SelectParser
        /// </summary>
        public static ISqlSelectParser ParseMySql(SQLSettings sql)
        {
            // Same steps as ParseMSSql, with a parser built for the MySql provider.
            var sqlParserInput = new SqlParserInput();
            sqlParserInput.LikeMode = sql.LikeMode;
            sqlParserInput.UseVirtual = sql.UseVirtual;
            foreach (var param in sql.Parameters)
            {
                sqlParserInput.Parameters.Add(param);
            }
            if (sql.UseSysParams)
            {
                foreach (var param in GetSystemParameters())
                {
                    sqlParserInput.Parameters.Add(param);
                }
            }
            var parser = DbHelper.BuildSelectParser(DbProvider.MySql);
            parser.Inject(sql.SqlText, sqlParserInput);
            parser.Resolve();
            return parser;
        }

        /// <summary>
        /// 解析成命令DbCommand
        /// </summary>
        public static DbCommand ParseADO(SQLSettings sql)
        {
            // Works on a copy of the text; substitutions build a new string that becomes
            // CommandText at the end.
            string sqlText = sql.SqlText;
            var dbCommand = new DbCommand();
            // Only parameters named in the text are applied; names are matched in lower case.
            var detectParams = ReadParams(sql.SqlText);
            // The formatter follows the provider configured under sql.ConfigKey, so ConfigKey must
            // name a known connection even when the command later runs on another one.
            var fmt = DbHelper.BuildFormatter(Push.Data.Server.DbConfig.GetConnect(sql.ConfigKey).Provider);
            foreach (var param in sql.Parameters)
            {
                if (detectParams.ContainsKey(param.Name.ToLower()))
                {
                    // Each matched parameter is formatted against dbCommand.Parameters; for
                    // parameters that are neither InsteadParameter nor MultiParameter the SQL text
                    // is left as it is.
                    var sqlValue = param.ToSqlString(dbCommand.Parameters, fmt);
                    // The lookahead stops a name from matching the start of a longer one: @id
                    // matches in "@id)" but not in "@idx".
                    var namePattern = string.Format(@"@{0}(?!\w)", Regex.Escape(param.Name));
                    // An InsteadParameter rewrites the text itself rather than using a
                    // placeholder.
                    if (param is InsteadParameter insteadParameter)
                    {
                        sqlText = insteadParameter.ReplaceIn(sqlText);
                    }
                    else if (param is MultiParameter multiParameter)
                    {
                        if (multiParameter.MultiValues.IsNotEmpty())
                        {
                            // A list with values replaces each "@name" with its formatted value in
                            // parentheses, giving "IN (...)" forms.
                            sqlText = Regex.Replace(sqlText, namePattern, m => string.Format("({0})", sqlValue));
                        }
                        else
                        {
                            // With no values, a clause such as "a.Id in @ids" or "[Code] not in
                            // @ids" is replaced whole by "1 = 1", so the empty list does not
                            // filter.
                            sqlText = Regex.Replace(sqlText, @"(?:\[[^\]]*\]|`[^`]*`|[\w.])+\s+(?:not\s+)?in\s*" + namePattern, m => "1 = 1", RegexOptions.IgnoreCase);
                            // Any use of the name not caught by the clause pattern becomes "(NULL)
                            // OR 1 = 1".
                            sqlText = Regex.Replace(sqlText, namePattern, m => "(NULL) OR 1 = 1");
                        }
                    }
                }
            }

            // System parameters are only formatted into the command and applied as
            // InsteadParameter rewrites; no list handling is done for them.
            if (sql.UseSysParams)
            {
                foreach (var param in GetSystemParameters())
                {
                    if (detectParams.ContainsKey(param.Name.ToLower()))
                    {
                        param.ToSqlString(dbCommand.Parameters, fmt);
                        if (param is InsteadParameter insteadParameter)
                        {
                            sqlText = insteadParameter.ReplaceIn(sqlText);
                        }
                    }
                }
            }

            dbCommand.CommandText = sqlText;
            return dbCommand;
        }

        /// <summary>
        /// Returns each distinct "@" name in the text, keyed in lower case, with the spelling of
        /// its first occurrence as the value.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> ReadParams(string sql)
        {
            var detectParams = new System.Collections.Generic.Dictionary<string, string>();
            // "@" followed by zero or more word characters, so in "@@ROWCOUNT" the first match is
            // a bare "@" (empty key) and the second is "@ROWCOUNT".
            var regex = new Regex(@"@\w*");
            var match = regex.Match(sql);
            for (; match.Success; match = match.NextMatch())
            {
                var name = match.Value.Substring(1).ToLower();
                // Repeated names, whatever their case, keep only the first spelling.
                if (!detectParams.ContainsKey(name))
                    detectParams.Add(name, match.Value);
            }
            return detectParams;
        }

        /// <summary>
        /// Splits a script at a case-insensitive "Go" with whitespace on both sides; "select
        /// 1\nGO\nselect 2" gives two statements, and the whitespace around GO is dropped.
        /// </summary>
        public static string[] Split(string sqlText)
        {
            return Regex.Split(sqlText, "\\sGo\\s", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Returns an open reader on the caller's connection; the caller owns it and must dispose
        /// it before running anything else that needs the connection.
        /// </summary>
        public static IDataReader ExecuteDataReader(IDbConnection dbConn, SQLSettings sql)
        {
            sql = Reconfigure(sql);
            IDataReader dataReader = null;
            if (sql.Syntax == SQLSyntax.MSSQL)
            {
                var parse = ParseMSSql(sql);
                if (sql.UseLimit)
                {
                    if (sql.Start != 0)
                    {
                        var command = BuildPagingCommand(dbConn.Provider, sql, parse.Query);
                        // Unlike ExecuteDataTable, the reader is created directly on the
                        // connection and not inside DbManager.Execute.
                        dataReader = dbConn.ExecuteReader(command);
                    }
                    else
                    {
                        dataReader = parse.Query.Top(sql.Limit)
                            .ExecuteReader(dbConn);
                    }
                }
                else
                {
                    dataReader = parse.Query.ExecuteReader(dbConn);
                }
            }
            else if (sql.Syntax == SQLSyntax.MYSQL)
            {
                var parse = ParseMySql(sql);
                if (sql.UseLimit)
                {
                    if (sql.Start != 0)
                    {
                        var command = BuildPagingCommand(dbConn.Provider, sql, parse.Query);
                        dataReader = dbConn.ExecuteReader(command);
                    }
                    else
                    {
                        dataReader = parse.Query.Top(sql.Limit).ExecuteReader(dbConn);
                    }
                }
                else
                {
                    dataReader = parse.Query.ExecuteReader(dbConn);
                }
            }
            else if (sql.Syntax == SQLSyntax.ADO)
            {
                DbCommand command = ParseADO(sql);
                dataReader = dbConn.ExecuteReader(command);
            }
            else
            {
                throw new WarnException(1150011, string.Format(R.G(115014001, "不明确的语法类型：{0}"), sql.Syntax));
            }
            return dataReader;
        }

        /// <summary>
        /// 以髒读的形式执行某一段程序
        /// </summary>
        /// <param name="intention">执行的方式</param>
        public static T ReadUncommitted<T>(Func<IDbConnection, T> handler, DbIntention intention = DbIntention.ReadCommitted)
        {
            T result = default(T);
            // Runs the handler inside DbManager.TransactionQuery with the given intention and
            // returns what the handler returned.
            DbManager.TransactionQuery((dbConn) =>
            {
                result = handler(dbConn);
            }, intention);
            return result;
        }

        /// <summary>
        /// 以髒读的形式执行某一段程序
        /// </summary>
        /// <param name="intention">执行的方式</param>
        public static T ReadUncommitted<T>(string configKey, Func<IDbConnection, T> handler, DbIntention intention = DbIntention.ReadCommitted)
        {
            // Same as the overload above, but on the connection configured under configKey.
            T result = default(T);
            DbManager.TransactionQuery(configKey, (dbConn) =>
            {
                result = handler(dbConn);
            }, intention);
            return result;
        }

        public static DataTable CreateParamSchema(System.Collections.Generic.Dictionary<string, IParameter> parameters)
        {
            // Null or empty parameters produce no table at all rather than a table with no
            // columns.
            if (parameters == null || parameters.Count <= 0)
            {
                return null;
            }
            // One column per parameter name, typed from the parameter's value type.
            DataTable dataTable = new DataTable("TP");
            foreach (var key in parameters.Keys)
            {
                dataTable.Columns.Add(key, GetColumnType(parameters[key]));
            }
            return dataTable;
        }

        private static Type GetColumnType(IParameter param)
        {
            // Only ValueParameter carries a type; DateTime, Int and Money get matching CLR types,
            // and every other type or parameter kind becomes a string column.
            if (param != null && param is ValueParameter valueParam)
            {
                switch (valueParam.Type)
                {
                    case VType.DateTime:
                        return typeof(DateTime);
                    case VType.Int:
                        return typeof(int);
                    case VType.Money:
                        return typeof(decimal);
                    default:
                        return typeof(string);
                }
            }
            else
            {
                return typeof(string);
            }
        }

        public static DataTable CreateParamTable(System.Collections.Generic.Dictionary<string, IParameter> parameters)
        {
            // Builds the schema first, then fills exactly one row with the parameter values.
            DataTable dataTable = CreateParamSchema(parameters);
            if (dataTable != null)
            {
                DataRow row = dataTable.NewRow();
                foreach (var key in parameters.Keys)
                {
                    // Null values are stored as DBNull, because a DataRow column does not take a
                    // CLR null.
                    row[key] = parameters[key].Value == null ? DBNull.Value : parameters[key].Value;
                }
                dataTable.Rows.Add(row);
            }
            return dataTable;
        }

        public static SelectQuery UnionQuery(SelectQuery[] queryList)
        {
            // An empty array returns null, so callers must check before using the result.
            if (queryList.Length == 0)
            {
                return null;
            }
            var query = queryList[0];
            for (int i = 1; i < queryList.Length; i++)
            {
                // Every later query is appended with UnionAll onto the first one, which is changed
                // and returned; a single query comes back unchanged.
                query.UnionAll(queryList[i]);
            }
            return query;
        }
    }

    /// <summary>
    /// Cache of query results held in Memory, with a per-session entry also used in SaaS mode.
    /// </summary>
    public static class SQLMemory
    {
        /// <summary>
        /// One cached result with the data needed to check whether it can be reused.
        /// </summary>
        [Serializable]
        class SQLMemoryData
        {
            /// <summary>
            /// 记忆ID
            /// </summary>
            public string MemoryID { get; set; }

            public string SqlString { get; set; }

            public DbParameterCollection Parameters { get; set; }

            public string DependTables { get; set; }

            public string DependVersion { get; set; }

            public System.Data.DataTable DataTable { get; set; }

            /// <summary>
            /// Joins the SQL text and each parameter's SQL form with commas, so the same text with
            /// different parameter values gives a different feature.
            /// </summary>
            public string CalcFeature()
            {
                var sqlList = new System.Collections.Generic.List<string>();
                sqlList.Add(this.SqlString);
                this.Parameters.ForEach(pa =>
                {
                    sqlList.Add(pa.ToSqlString());
                });
                return string.Join(",", sqlList.ToArray());
            }

            /// <summary>
            /// The SHA1 hex of the feature string is the cache key.
            /// </summary>
            public string CalcMemoryID()
            {
                return HashHex.SHA1(this.CalcFeature());
            }
        }

        /// <summary>
        /// 执行查询, 并将结果返回一个DataTable. 返回的结果集将被记忆
        /// </summary>
        public static System.Data.DataTable ExecQuery(SelectQuery query)
        {
            // Formatting is always for MSSql with TableRenamed on; the renaming is what records
            // the tables that the query reads.
            var fmt = DbHelper.BuildFormatter(DbProvider.MSSql);
            fmt.TableRenamed = true;
            SQLMemoryData data = new SQLMemoryData();
            data.Parameters = new DbParameterCollection();
            data.SqlString = query.ToSqlString(data.Parameters, fmt);
            var memoryId = data.CalcMemoryID();

            var memory = GetMemory(memoryId);
            if (memory != null)
            {
                string version = DbModel.CalculateVersion(memory.DependTables);
                // A hit needs the stored feature to equal the new one, not just the same hash, and
                // the stored table version to equal the current one; otherwise the query runs
                // again.
                if (memory.CalcFeature() == data.CalcFeature()
                    && memory.DependVersion == version)
                {
                    return memory.DataTable;
                }
            }

            var dependTables = new System.Collections.Generic.List<string>();
            // Distinct names of the real tables seen while formatting become the dependency list
            // whose version is checked on later lookups.
            if (fmt.Naming is MsSqlRenaming renaming)
            {
                foreach (var tb in renaming.Tables)
                {
                    if (tb is DbTable dbTable && !dependTables.Contains(dbTable.Name))
                    {
                        dependTables.Add(dbTable.Name);
                    }
                }
            }
            data.MemoryID = memoryId;
            data.DependTables = string.Join(",", dependTables.ToArray());
            // The version is taken before the query runs, so it describes the tables as they were
            // when the data was read.
            data.DependVersion = DbModel.CalculateVersion(data.DependTables);
            // The query runs on the default connection of ExecuteDataTable, not on a connection
            // chosen by the caller.
            data.DataTable = query.ExecuteDataTable();
            // Every cache miss overwrites the entry under the same key.
            SetMemory(memoryId, data);
            return data.DataTable;
        }

        /// <summary>
        /// Builds a session bucket name from the last namespace segment and the type name, for
        /// example "Common.SQLMemory".
        /// </summary>
        private static string GetUniqueID()
        {
            var t = typeof(SQLMemory);
            int k = t.Namespace.LastIndexOf('.');
            string nsName = k < 0 ? t.Namespace : t.Namespace.Substring(k + 1);
            return string.Format("{0}.{1}", nsName, t.Name);
        }

        private static SQLMemoryData GetMemory(string memoryId)
        {
            Func<object> handler = () =>
            {
                if (Memory.Contains(memoryId))
                    return Memory.Get(memoryId) as SQLMemoryData;
                else
                    return null;
            };

            // In SaaS mode the lookup goes through the session store: GetOrAdd returns the
            // session's entry for this key or records what the handler reads from Memory.
            if (AppConfig.UseSaasMode)
            {
                var unique = GetUniqueID();
                return SaasEnv.Session.GetOrAdd(unique, memoryId, handler) as SQLMemoryData;
            }
            else
            {
                return handler() as SQLMemoryData;
            }
        }

        private static void SetMemory(string memoryId, SQLMemoryData data)
        {
            // Stores the entry in Memory with 120 as the expiry argument.
            Memory.Set(memoryId, data, 120);
            if (AppConfig.UseSaasMode)
            {
                var unique = GetUniqueID();
                // Removes the session's entry for this key, so the next GetMemory reads the new
                // entry from Memory again.
                SaasEnv.Session.TryRemove(unique, memoryId);
            }
        }
    }
}
