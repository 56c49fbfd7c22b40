/*
 * Turns one SELECT statement into a SelectQuery. Inject must run first: it stores the text and
 * input and creates a MySqlAnalyser that writes to the same Output. Resolve cuts the text into
 * clauses with MySqlParser.ReadSelect and feeds each clause to Query, recording problems in
 * Output.Error. From and Join run before the select list, so every table has gone through
 * Output.AddTable in CreateTable before a t.* column calls Output.GetTable.
 */
using System;
using System.Collections.Generic;
using Push.Core;
using Push.Data.Mapping;
using Push.Data.MySql;
using Push.Data.Query;
using Push.Utils;

namespace Push.Data.MySql
{
    public class MySqlSelectParser : ISqlSelectParser
    {
        public MySqlSelectParser() { Query = new SelectQuery(); Output = new SqlParserOutput(); }
        public MySqlSelectParser(SqlParserOutput parent) { Query = new SelectQuery(); Output = new SqlParserOutput(parent); }

        public string SqlString { get; private set; }
        public SqlParserInput Input { get; private set; }
        public MySqlAnalyser Analy { get; private set; }
        public SelectQuery Query { get; }
        public SqlParserOutput Output { get; }

        public void Inject(string sqlString, SqlParserInput input)
        {
            Input = input;
            SqlString = sqlString;
            Analy = new MySqlAnalyser(input, Output);
        }
        public void Resolve()
        {
            // Comments are removed first so keywords inside them cannot end a clause;
            // InsteadParameter replacements then rewrite the text before any splitting.
            string sql = MySqlParser.GetNoCommentSql(SqlString);

            foreach (IParameter par in Input.Parameters)
            {
                if(par is InsteadParameter instead)
                {
                    sql = instead.ReplaceIn(sql);
                }
            }

            MySqlParser.SqlSelect item = MySqlParser.ReadSelect(sql);

            // A value passing IsNumber becomes Top with its decimal value. One passing IsParameter
            // becomes Top on the parameter named without its '@', found or created in Output. Any
            // other value sets no Top.
            if (item.Limit != null)
            {
                if (MySqlRegex.IsNumber(item.Limit.Value))
                {
                    Query.Top(new Top(decimal.Parse(item.Limit.Value), false));
                }
                else if (MySqlRegex.IsParameter(item.Limit.Value))
                {
                    IParameter varPar = Output.FindOrCreate(Input, item.Limit.Value.Substring(1));
                    Query.Top(new Top(varPar, false));
                }
            }

            if (item.Distinct)
            {
                Query.Distinct();
            }

            if (item.From.IsNotEmpty())
            {
                foreach (MySqlParser.SqlTable table in item.From)
                {
                    Query.From(CreateTable(table));
                }
            }

            if (item.Join.IsNotEmpty())
            {
                foreach (MySqlParser.SqlJoin key in item.Join)
                {
                    ITable table = CreateTable(key);
                    ICriterion[] criterias = Analy.ToTopCriterias(key.Conditions);

                    if (key.Join == SqlKeys.Join.Inner) Query.InnerJoin(table, criterias);
                    else if (key.Join == SqlKeys.Join.Left) Query.LeftJoin(table, criterias);
                    else if (key.Join == SqlKeys.Join.Right) Query.RightJoin(table, criterias);
                    else if (key.Join == SqlKeys.Join.Full) Query.FullJoin(table, criterias);

                    // The join is still added; a missing ON is only recorded.
                    if (key.Conditions.IsEmpty()) Output.Error.Add(SqlParserErrorCode.JoinNoOn, key.SqlString);
                }
            }

            if (!item.Where.IsEmpty())
            {
                ICriterion[] criterias = Analy.ToTopCriterias(item.Where);
                Query.Where(criterias);
            }

            if (item.Select.IsNotEmpty())
            {
                foreach (string columnString in item.Select)
                {
                    // A bare * selects all columns and is also noted in Output.Error.
                    if (columnString.IsEqual("*"))
                    {
                        Query.Select(new ALLColumns());
                        Output.Error.Add(SqlParserErrorCode.ALLColumn, columnString);
                    }
                    else if (MySqlRegex.IsTableX(columnString))
                    {
                        // For "[t].*" the brackets are stripped before lookup; an unknown table
                        // records OtherError and adds no column.
                        string tableName = columnString.SplitBy('.')[0];
                        if (tableName.StartsWith("[") && tableName.EndsWith("]")) tableName = tableName.Substring(1, tableName.Length - 2);
                        ITable table = Output.GetTable(tableName);
                        if (table != null)
                        {
                            Query.Select(new TableColumns(table));
                            Output.Error.Add(SqlParserErrorCode.ALLColumn, columnString);
                        }
                        else
                        {
                            Output.Error.Add(SqlParserErrorCode.OtherError, columnString);
                        }
                    }
                    else Query.Select(Analy.ToColumn(columnString));
                }
            }

            if (item.GroupBy.IsNotEmpty())
            {
                foreach (string columnString in item.GroupBy)
                {
                    Query.GroupBy(Analy.ToColumn(columnString));
                }
            }

            if (!item.Having.IsEmpty())
            {
                ICriterion[] criterias = Analy.ToTopCriterias(item.Having);
                Query.Having(criterias);
            }

            if (item.OrderBy.IsNotEmpty())
            {
                foreach (string orderString in item.OrderBy)
                {
                    Query.OrderBy(Analy.ToOrder(orderString));
                }
            }

            if (item.Union.IsNotEmpty())
            {
                foreach (MySqlParser.SqlUnion union in item.Union)
                {
                    // Each union part is parsed as its own query through the analyser.
                    SelectQuery unionQuery = Analy.ToQuery(union.Query);
                    if (union.Union == SqlKeys.Union.Union) Query.Union(unionQuery);
                    else if (union.Union == SqlKeys.Union.All) Query.UnionAll(unionQuery);
                }
            }

            if (item.Option.IsNotEmpty())
            {
                Query.Option(item.Option);
            }
        }
        protected ITable CreateTable(MySqlParser.SqlTable sql)
        {
            ITable table = null;

            if (!sql.Table.IsEmpty())
            {
                if (MySqlRegex.IsFunction(sql.Table))
                {
                    MySqlParser.SqlFunction func = MySqlParser.ReadFunction(sql.Table);
                    List<object> elements = new List<object>();
                    foreach (string element in func.FuncParams)
                    {
                        elements.Add(Analy.ToElement(element));
                    }

                    table = new FuncTable(func.FuncName, elements.ToArray());
                }
                else
                {
                    if (DbModel.HasTable(sql.Table))
                    {
                        table = DbModel.GetTable(sql.Table);
                    }
                    else if (Input.UseVirtual)
                    {
                        table = new VirtualTable(sql.Table);
                    }
                    else if (MySqlRegex.IsParameter(sql.Table))
                    {
                        Output.FindOrCreate(Input, sql.Table.Substring(1));
                        table = new VirtualTable(sql.Table);
                    }
                    else throw new WarnException(1060001, string.Format(R.G(106003001, "Sql解释错误,不存在的表{0},可能是Model没有创建数据库，或直接在Sql中引用Table对象。"), sql.Table));
                }
            }
            else if(!sql.Query.IsEmpty())
            {
                SelectQuery query = Analy.ToQuery(sql.Query);
                table = query.AsTable();
            }

            if (!sql.Alias.IsEmpty())
            {
                table = table.As(sql.Alias);
            }

            Output.AddTable(table);

            return table;
        }
    }
}
