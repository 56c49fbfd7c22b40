/*
 * Translates SQL Server SELECT text into a SelectQuery object model. Inject must be called before
 * Resolve, since Resolve reads SqlString and Input and uses the MsSqlAnalyser created there.
 * Resolve removes "--" comments, applies each InsteadParameter's text replacement, splits the
 * statement with MsSqlParser.ReadSelect, and feeds each clause to Query, using Analy to turn
 * expression text into columns, criteria, orders and subqueries. Tables go through CreateTable,
 * which records them in Output; issues such as "*" columns or joins without conditions are added
 * to Output.Error, while an unresolvable table name throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Push.Core;
using Push.Data.Query;
using Push.Data.Mapping;

namespace Push.Data.SqlServer
{
    /// <summary>
    /// MsSql的Select解析器
    /// </summary>
    public class MsSqlSelectParser : ISqlSelectParser
    {
        /// <summary>
        /// 初始化解析器
        /// </summary>
        public MsSqlSelectParser()
        {
            Query = new SelectQuery();
            Output = new SqlParserOutput();
        }
        /// <summary>
        /// 初始化解析器
        /// </summary>
        /// <param name="parent"></param>
        public MsSqlSelectParser(SqlParserOutput parent)
        {
            // Builds Output from the given parent output instead of a fresh one.
            Query = new SelectQuery();
            Output = new SqlParserOutput(parent);
        }
        /// <summary>
        /// 注入条件
        /// </summary>
        /// <param name="sqlString"></param>
        /// <param name="input"></param>
        public void Inject(string sqlString, SqlParserInput input)
        {
            this.Input = input;
            SqlString = sqlString;
            // Analy receives the same Input and Output objects as this parser, so whatever it
            // records lands in the Output that Resolve and CreateTable use.
            Analy = new MsSqlAnalyser(this.Input, this.Output);
        }
        /// <summary>
        /// Sql文本
        /// </summary>
        public string SqlString { get; private set; }
        /// <summary>
        /// 参数给入
        /// </summary>
        public SqlParserInput Input { get; private set; }
        /// <summary>
        /// 分析器
        /// </summary>
        public MsSqlAnalyser Analy { get; private set; }
        /// <summary>
        /// 语句
        /// </summary>
        public SelectQuery Query { get; }
        /// <summary>
        /// 输出结果
        /// </summary>
        public SqlParserOutput Output { get; }
        /// <summary>
        /// 解析Sql语句
        /// </summary>
        public void Resolve()
        {
            // Comments are removed first, then replacements run in Input.Parameters order on the
            // raw text, so they change what ReadSelect sees.
            var sql = MsSqlParser.GetNoCommentSql(SqlString);
            foreach (var parameter in Input.Parameters)
            {
                if (parameter is InsteadParameter objParam)
                    sql = objParam.ReplaceIn(sql);
            }
            var objSelect = MsSqlParser.ReadSelect(sql);
            #region Top
            if (objSelect.Top != null)
            {
                // A numeric Top such as "10" is parsed as decimal; a parameter such as "@n" is
                // found or created in Output under "n" without the "@"; any other value leaves Top
                // unset.
                if (MsSqlRegex.IsNumber(objSelect.Top.Value))
                {
                    Query.Top(new Top(decimal.Parse(objSelect.Top.Value), objSelect.Top.Percent));
                }
                else if (MsSqlRegex.IsParameter(objSelect.Top.Value))
                {
                    var param = Output.FindOrCreate(Input, objSelect.Top.Value.Substring(1));
                    Query.Top(new Top(param, objSelect.Top.Percent));
                }
            }
            #endregion
            if (objSelect.Distinct)
            {
                Query.Distinct();
            }
            #region From/InnerJoin/LeftJoin/RightJoin/FullJoin
            // From and joins are handled before the select list, so when "t.*" columns are
            // resolved, CreateTable has already added those tables to Output for GetTable to find.
            if (objSelect.From.IsNotEmpty())
            {
                foreach (var sql2 in objSelect.From)
                {
                    Query.From(CreateTable(sql2));
                }
            }
            if (objSelect.Join.IsNotEmpty())
            {
                foreach (var sql2 in objSelect.Join)
                {
                    var table = CreateTable(sql2);
                    var criterias = Analy.ToTopCriterias(sql2.Conditions);
                    if (sql2.Join == SqlKeys.Join.Inner)
                    {
                        Query.InnerJoin(table, criterias);
                    }
                    else if (sql2.Join == SqlKeys.Join.Left)
                    {
                        Query.LeftJoin(table, criterias);
                    }
                    else if (sql2.Join == SqlKeys.Join.Right)
                    {
                        Query.RightJoin(table, criterias);
                    }
                    else if (sql2.Join == SqlKeys.Join.Full)
                    {
                        Query.FullJoin(table, criterias);
                    }
                    // A join without an On condition is still added to the query, but its original
                    // text is recorded as an ExistCrossJoin error.
                    if (sql2.Conditions.IsEmpty())
                    {
                        this.Output.Error.Add(SqlParserErrorCode.ExistCrossJoin, sql2.SqlString);
                    }
                }
            }
            #endregion
            #region Where
            if (!objSelect.Where.IsEmpty())
            {
                var criterias = Analy.ToTopCriterias(objSelect.Where);
                Query.Where(criterias);
            }
            #endregion
            #region Select
            if (objSelect.Select.IsNotEmpty())
            {
                foreach (var column in objSelect.Select)
                {
                    // A bare "*" is kept as ALLColumns and also reported as Select_Column in
                    // Output.Error, as is a resolved "t.*".
                    if (column.IsEqual("*"))
                    {
                        Query.Select(new ALLColumns());
                        Output.Error.Add(SqlParserErrorCode.Select_Column, column);
                    }
                    else if (MsSqlRegex.IsTableX(column))
                    {
                        // For "t.*" or "[t].*" the part before the first "." is taken and its
                        // brackets removed, so "[Orders].*" looks up "Orders"; an unknown name is
                        // reported and no column is added.
                        var tableName = column.SplitBy(new char[] { '.' })[0];
                        if (tableName.StartsWith("[") && tableName.EndsWith("]"))
                            tableName = tableName.Substring(1, tableName.Length - 2);
                        var table = Output.GetTable(tableName);
                        if (table != null)
                        {
                            Query.Select(new TableColumns(table));
                            Output.Error.Add(SqlParserErrorCode.Select_Column, column);
                        }
                        else
                        {
                            Output.Error.Add(SqlParserErrorCode.Select_Column_NotInTable, column);
                        }
                    }
                    else
                    {
                        Query.Select(Analy.ToColumn(column));
                    }
                }
            }
            #endregion
            #region GroupBy
            if (objSelect.GroupBy.IsNotEmpty())
            {
                foreach (var groupby in objSelect.GroupBy)
                {
                    Query.GroupBy(Analy.ToColumn(groupby));
                }
            }
            #endregion
            #region Having
            if (!objSelect.Having.IsEmpty())
            {
                var criterias = Analy.ToTopCriterias(objSelect.Having);
                Query.Having(criterias);
            }
            #endregion
            #region OrderBy
            if (objSelect.OrderBy.IsNotEmpty())
            {
                foreach (var groupby in objSelect.OrderBy)
                {
                    Query.OrderBy(Analy.ToOrder(groupby));
                }
            }
            #endregion
            #region Union
            if (objSelect.Union.IsNotEmpty())
            {
                foreach (var union in objSelect.Union)
                {
                    // Each union part is parsed by Analy as a full query; the union type selects
                    // whether Union or UnionAll receives it.
                    var query = Analy.ToQuery(union.Query);
                    if (union.Union == SqlKeys.Union.Union)
                    {
                        Query.Union(query);
                    }
                    else if (union.Union == SqlKeys.Union.UnionAll)
                    {
                        Query.UnionAll(query);
                    }
                }
            }
            #endregion
            #region Option
            if (objSelect.Option.IsNotEmpty())
            {
                Query.Option(objSelect.Option);
            }
            #endregion
        }
        /// <summary>
        /// 统一方法,把SqlTable转换为ITable
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        protected ITable CreateTable(MsSqlParser.SqlTable sql)
        {
            ITable table = null;
            // A name is tried as function call text first, then as a model table known to DbModel,
            // then as a VirtualTable when Input.UseVirtual is set, then as a "@name" parameter
            // registered in Output without the "@"; anything else throws WarnException. A subquery
            // in Query becomes a table through Analy.ToQuery.
            if (!sql.Table.IsEmpty())
            {
                if (MsSqlRegex.IsFunction(sql.Table))
                {
                    var objFunc = MsSqlParser.ReadFunction(sql.Table);
                    var list = new List<object>();
                    foreach (var param in objFunc.FuncParams)
                    {
                        list.Add(Analy.ToElement(param));
                    }
                    table = new FuncTable(objFunc.FuncName, list.ToArray());
                }
                else if (DbModel.HasTable(sql.Table))
                {
                    table = DbModel.GetTable(sql.Table);
                }
                else if (Input.UseVirtual)
                {
                    table = new VirtualTable(sql.Table);
                }
                else if (MsSqlRegex.IsParameter(sql.Table))
                {
                    Output.FindOrCreate(Input, sql.Table.Substring(1));
                    table = new VirtualTable(sql.Table);
                }
                else
                {
                    throw new WarnException(1060001, string.Format(R.G(106003001, ""), sql.Table));
                }
            }
            else if (!sql.Query.IsEmpty())
            {
                table = Analy.ToQuery(sql.Query).AsTable();
            }
            // Alias and hints are applied after the table is chosen; hints are upper-cased and
            // split on commas, so "nolock,readpast" passes ["NOLOCK", "READPAST"] to With.
            if (!sql.Alias.IsEmpty())
            {
                table = table.As(sql.Alias);
            }
            if (!sql.TableHints.IsEmpty())
            {
                var hintParams = sql.TableHints.ToUpper().Split(new char[] { ',' });
                table.With(hintParams);
            }
            // Every table created here, including join and subquery tables, is registered in
            // Output, which the "t.*" lookup in Resolve relies on.
            Output.AddTable(table);
            return table;
        }
    }
}
