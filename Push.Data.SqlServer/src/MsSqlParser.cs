/*
 * Parses SQL Server SELECT text into plain string-based structures by walking it with an
 * MsSqlReader cursor. ReadSelect is the entry point: it splits a statement into clauses in a fixed
 * order and passes clause text to ReadElements, ReadTable and ReadJoin, while ReadCondtion,
 * ReadCase and ReadFunction break smaller fragments apart. Most clauses are captured the same way:
 * SavePoint marks the start, a loop reads word by word until a stop keyword or until ReadWord
 * returns empty, and GetPointSql returns the text in between. Each public method creates its own
 * reader, so the calls share no state; the nested Sql* classes only hold results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Push.Data.Query;

namespace Push.Data.SqlServer
{
    /// <summary>
    /// MsSqlServer的文本解析器
    /// </summary>
    public static class MsSqlParser
    {
        /// <summary>
        /// 读取表的信息
        /// </summary>
        /// <param name="sqlString"></param>
        /// <returns></returns>
        public static SqlTable ReadTable(string sqlString)
        {
            // The public entry wraps the string in a new reader and delegates to the private
            // overload, which ReadJoin also uses on its own reader after it has consumed the join
            // keywords.
            var objTable = new SqlTable();
            var sqlReader = new MsSqlReader(sqlString);
            ReadTable(objTable, sqlReader);
            return objTable;
        }
        private static void ReadTable(SqlTable sql, MsSqlReader reader)
        {
            // A bracketed name is tried first, then a parenthesized subquery; a plain word is read
            // only when both came back empty, so "[Orders]" and "Orders" fill Table while "(select
            // ...)" fills Query.
            sql.Table = reader.ReadWord('[', ']');
            sql.Query = reader.ReadWord('(', ')');
            if (sql.Table.IsEmpty() && sql.Query.IsEmpty())
            {
                sql.Table = reader.ReadWord();
            }
            if (!sql.Table.IsEmpty())
            {
                // A table name followed by "(" is a call such as "fn(1, 2)": the argument text is
                // read and the parentheses are put back, so Table becomes "fn(...)", which
                // CreateTable in MsSqlSelectParser later recognizes with MsSqlRegex.IsFunction.
                reader.WipeBlank();
                if (!reader.IsEnd && reader.Ch == '(')
                {
                    sql.Table = $"{sql.Table}({reader.ReadWord('(', ')')})";
                }
            }
            // Hints are tried before the alias and, if not found there, again after it, so both "t
            // with(nolock) a" and "t a with(nolock)" fill TableHints and Alias.
            var readHints = ReadTableHints(sql, reader);
            sql.Alias = reader.ReadWord('[', ']');
            // No alias is read when the next word is "on", which keeps "on" for ReadJoin in a join
            // such as "Left Join t on ..."; an optional "as" is skipped, then a bracketed alias is
            // preferred over a plain word.
            if (sql.Alias.IsEmpty() && !reader.KeyEquals("on"))
            {
                if (reader.KeyEquals("as"))
                {
                    reader.WipeWords(1);
                }
                sql.Alias = reader.ReadWord('[', ']');
                if (sql.Alias.IsEmpty())
                {
                    sql.Alias = reader.ReadWord();
                }
            }
            if (!readHints)
            {
                ReadTableHints(sql, reader);
            }
        }
        private static bool ReadTableHints(SqlTable sql, MsSqlReader reader)
        {
            // Returns true only when a "with" keyword was found and its parenthesized contents
            // stored in TableHints; the caller uses the result to avoid a second attempt after the
            // alias.
            reader.WipeBlank();
            if (!reader.IsEnd && reader.KeyEquals("with"))
            {
                reader.WipeWords(1);
                sql.TableHints = reader.ReadWord('(', ')');
                return true;
            }
            return false;
        }
        /// <summary>
        /// 读取列的元素
        /// </summary>
        /// <param name="sqlString"></param>
        /// <returns></returns>
        public static string[] ReadElements(string sqlString)
        {
            // Splits text on commas, reading one piece at a time until the reader ends; empty
            // pieces are dropped, so an empty string yields an empty array. Select columns, from
            // tables, group by, order by and function parameters all go through here.
            var lstResult = new List<string>();
            var sqlReader = new MsSqlReader(sqlString);
            while (!sqlReader.IsEnd)
            {
                var columnString = sqlReader.ReadWord(',');
                if (!columnString.IsEmpty())
                    lstResult.Add(columnString);
            }
            return lstResult.ToArray();
        }
        /// <summary>
        /// 读取连接
        /// </summary>
        /// <param name="sqlString"></param>
        /// <returns></returns>
        public static SqlJoin ReadJoin(string sqlString)
        {
            // The full input is kept as SqlString, which MsSqlSelectParser reports as the error
            // text when the join has no condition.
            var sql = new SqlJoin(sqlString);
            var reader = new MsSqlReader(sqlString);
            // The join type defaults to Inner and is overwritten by whichever leading keyword
            // matches; the first word is then always skipped, followed by an optional "Outer" and
            // "Join", so "Left Outer Join t a on a.id = b.id" gives Left, table t and alias a.
            sql.Join = SqlKeys.Join.Inner;
            if (reader.KeyEquals("Left")) sql.Join = SqlKeys.Join.Left;
            if (reader.KeyEquals("Right")) sql.Join = SqlKeys.Join.Right;
            if (reader.KeyEquals("Inner")) sql.Join = SqlKeys.Join.Inner;
            if (reader.KeyEquals("Full")) sql.Join = SqlKeys.Join.Full;
            reader.WipeWords(1);
            if (reader.KeyEquals("Outer")) reader.WipeWords(1);
            if (reader.KeyEquals("Join")) reader.WipeWords(1);
            ReadTable(sql, reader);
            if (reader.KeyEquals("On"))
            {
                reader.WipeWords(1);
                // Everything after "On" up to the end becomes Conditions, kept as text for later
                // analysis.
                sql.Conditions = reader.ReadToEnd();
            }
            return sql;
        }
        /// <summary>
        /// 读取条件
        /// </summary>
        /// <param name="sqlString"></param>
        /// <returns></returns>
        public static SqlCondition ReadCondtion(string sqlString)
        {
            // isBetween marks that a "between" was seen, so the next "and" stays inside the
            // current criterion instead of splitting it; that "and" clears the flag. For "a = 1
            // and b between 1 and 5 or c = 2" the criteria are "a = 1", "b between 1 and 5" and "c
            // = 2".
            var isBetween = false;
            var lstEls = new List<string>();
            var condition = new SqlCondition();
            var reader = new MsSqlReader(sqlString);
            // Junction starts as Or and is replaced by each junction word read, so it ends up
            // holding the last "and" or "or" in the text; mixed junctions are not kept apart.
            condition.Junction = SqlKeys.Junction.Or;
            condition.Criterias = new List<string>();
            while (!reader.IsEnd)
            {
                if (reader.KeyEquals("between")) isBetween = true;
                if (reader.KeyEquals("or") || (!isBetween && reader.KeyEquals("and")))
                {
                    // The junction word itself is consumed here, and the words gathered so far are
                    // joined with single spaces into one criterion.
                    condition.Junction = reader.ReadWord().ToEnum<SqlKeys.Junction>();
                    condition.Criterias.Add(string.Join(" ", lstEls.ToArray()));
                    lstEls.Clear();
                }
                else
                {
                    if (reader.KeyEquals("and")) isBetween = false;
                    var word = reader.ReadWord();
                    // An empty word ends the loop even if IsEnd is still false, which stops the
                    // loop once ReadWord yields nothing more.
                    if (word.IsEmpty()) break;
                    lstEls.Add(word);
                }
            }
            // Words after the last junction, or all words when there is none, form the final
            // criterion; an empty input leaves Criterias empty.
            if (lstEls.Count > 0)
            {
                condition.Criterias.Add(string.Join(" ", lstEls.ToArray()));
                lstEls.Clear();
            }
            return condition;
        }
        /// <summary>
        /// 读取Case
        /// </summary>
        /// <param name="sqlString"></param>
        public static SqlCase ReadCase(string sqlString)
        {
            var caseSql = new SqlCase();
            var reader = new MsSqlReader(sqlString);
            caseSql.When = new List<string>();
            caseSql.Then = new List<string>();
            // Dispatches on the keyword at the cursor until "End"; unrecognized words are skipped
            // one at a time. For "Case x When 1 Then 'a' Else 'b' End" the result is Case "x",
            // When ["1"], Then ["'a'"] and Else "'b'", each as the span GetPointSql returns.
            while (!reader.IsEnd && !reader.KeyEquals("End"))
            {
                if (reader.KeyEquals("Case"))
                {
                    reader.WipeWords(1);
                    // The span starts after "Case" and runs to the first "When", so in the
                    // searched form "Case When ..." it is empty.
                    reader.SavePoint();
                    while (!reader.KeyEquals("When") && !reader.ReadWord().IsEmpty()) ;
                    caseSql.Case = reader.GetPointSql();
                }
                else if (reader.KeyEquals("When"))
                {
                    reader.WipeWords(1);
                    reader.SavePoint();
                    while (!reader.KeyEquals("Then") && !reader.ReadWord().IsEmpty()) ;
                    // After the condition span the "Then" keyword is skipped, and the result span
                    // runs to the next When, Else or End, so When and Then stay paired by index.
                    caseSql.When.Add(reader.GetPointSql());
                    reader.WipeWords(1);
                    reader.SavePoint();
                    while (!reader.KeyEquals("When") && !reader.KeyEquals("Else") && !reader.KeyEquals("End") && !reader.ReadWord().IsEmpty()) ;
                    caseSql.Then.Add(reader.GetPointSql());
                }
                else if (reader.KeyEquals("Else"))
                {
                    reader.WipeWords(1);
                    reader.SavePoint();
                    while (!reader.KeyEquals("End") && !reader.ReadWord().IsEmpty()) ;
                    caseSql.Else = reader.GetPointSql();
                }
                else reader.WipeWords(1);
            }
            return caseSql;
        }
        /// <summary>
        /// 读取方法
        /// </summary>
        /// <param name="sqlString"></param>
        public static SqlFunction ReadFunction(string sqlString)
        {
            var funcSql = new SqlFunction();
            var reader = new MsSqlReader(sqlString);
            // The name is the first word read; ReadToEnd takes the remaining text, which
            // ReadElements splits on commas into FuncParams.
            funcSql.FuncName = reader.ReadWord();
            funcSql.FuncParams = ReadElements(reader.ReadToEnd());
            return funcSql;
        }
        /// <summary>
        /// 读取查询
        /// </summary>
        /// <param name="sqlString"></param>
        public static SqlSelect ReadSelect(string sqlString)
        {
            var selectSql = new SqlSelect();
            selectSql.Select = new List<string>();
            selectSql.From = new List<SqlTable>();
            selectSql.Join = new List<SqlJoin>();
            selectSql.GroupBy = new List<string>();
            selectSql.Union = new List<SqlUnion>();
            selectSql.OrderBy = new List<string>();
            var reader = new MsSqlReader(sqlString);
            // Clauses are recognized only in this order: Select, From, joins, Where, Group By,
            // Having, Union, Order By, Option; each is read only if the reader is at its keyword,
            // so a clause out of this order is not picked up by the checks after it.
            if (reader.KeyEquals("Select"))
            {
                reader.WipeWords(1);
                // Distinct is checked before Top, matching "SELECT DISTINCT TOP n"; the Top value
                // is a single word such as "10" or "@n", optionally followed by Percent.
                if (reader.KeyEquals("Distinct"))
                {
                    reader.WipeWords(1);
                    selectSql.Distinct = true;
                }
                if (reader.KeyEquals("Top"))
                {
                    reader.WipeWords(1);
                    SqlTop topSql = new SqlTop();
                    topSql.Value = reader.ReadWord();
                    if (reader.KeyEquals("Percent"))
                    {
                        reader.WipeWords(1);
                        topSql.Percent = true;
                    }
                    selectSql.Top = topSql;
                }
                reader.WipeBlank();
                // The column list runs up to From, Union or Where, so a select without From still
                // stops at a later Where or Union.
                reader.SavePoint();
                while (!reader.KeyEquals("From") && !reader.KeyEquals("Union") && !reader.KeyEquals("Where") && !reader.ReadWord().IsEmpty()) ;
                var selectPhrase = reader.GetPointSql();
                selectSql.Select.AddRange(ReadElements(selectPhrase));
            }
            if (reader.KeyEquals("From"))
            {
                reader.WipeWords(1);
                reader.SavePoint();
                // The from list ends at any join type keyword or at a later clause keyword; each
                // comma-separated piece is then parsed on its own by ReadTable.
                while (!reader.KeyEquals("Left") && !reader.KeyEquals("Right") && !reader.KeyEquals("Inner") && !reader.KeyEquals("Full")
                  && !reader.KeyEquals("Where") && !reader.KeyEquals("Group", "By") && !reader.KeyEquals("Order", "By") && !reader.KeyEquals("Option") && !reader.KeyEquals("Union")
                  && !reader.ReadWord().IsEmpty()) ;
                var fromPhrase = reader.GetPointSql();
                foreach (var tableSql in ReadElements(fromPhrase))
                {
                    selectSql.From.Add(ReadTable(tableSql));
                }
            }
            while (reader.KeyEquals("Left", "Join") || reader.KeyEquals("Right", "Join") || reader.KeyEquals("Inner", "Join") || reader.KeyEquals("Full", "Join")
              || reader.KeyEquals("Left", "Outer", "Join") || reader.KeyEquals("Right", "Outer", "Join") || reader.KeyEquals("Full", "Outer", "Join"))
            {
                reader.WipeBlank();
                // SavePoint is set before the join type word is skipped, so the captured phrase
                // still starts with Left, Right, Inner or Full, which ReadJoin needs to set the
                // type; skipping that word also keeps the inner loop from stopping at once on the
                // join it is reading.
                reader.SavePoint();
                reader.WipeWords(1);
                while (!reader.KeyEquals("Left", "Join") && !reader.KeyEquals("Right", "Join") && !reader.KeyEquals("Inner", "Join") && !reader.KeyEquals("Full", "Join")
                  && !reader.KeyEquals("Left", "Outer", "Join") && !reader.KeyEquals("Right", "Outer", "Join") && !reader.KeyEquals("Full", "Outer", "Join")
                  && !reader.KeyEquals("Where") && !reader.KeyEquals("Group", "By") && !reader.KeyEquals("Order", "By") && !reader.KeyEquals("Option") && !reader.KeyEquals("Union")
                  && !reader.ReadWord().IsEmpty()) ;
                var joinPhrase = reader.GetPointSql();
                selectSql.Join.Add(ReadJoin(joinPhrase));
            }
            if (reader.KeyEquals("Where"))
            {
                reader.WipeWords(1);
                reader.SavePoint();
                while (!reader.KeyEquals("Group", "By") && !reader.KeyEquals("Order", "By") && !reader.KeyEquals("Option") && !reader.KeyEquals("Union") && !reader.ReadWord().IsEmpty()) ;
                selectSql.Where = reader.GetPointSql();
            }
            if (reader.KeyEquals("Group", "By"))
            {
                // Two words are skipped because the keyword is "Group By"; the list is then split
                // on commas.
                reader.WipeWords(2);
                reader.SavePoint();
                while (!reader.KeyEquals("Having") && !reader.KeyEquals("Order", "By") && !reader.KeyEquals("Option") && !reader.KeyEquals("Union") && !reader.ReadWord().IsEmpty()) ;
                var groupPhrase = reader.GetPointSql();
                selectSql.GroupBy.AddRange(ReadElements(groupPhrase));
            }
            if (reader.KeyEquals("Having"))
            {
                reader.WipeWords(1);
                reader.SavePoint();
                while (!reader.KeyEquals("Order", "By") && !reader.KeyEquals("Option") && !reader.KeyEquals("Union") && !reader.ReadWord().IsEmpty()) ;
                selectSql.Having = reader.GetPointSql();
            }
            // Each union part runs until Order By, Option or the next Union, so an Order By after
            // the unions is stored on the outer select, not inside the last union query; the type
            // is Union unless "All" follows.
            while (reader.KeyEquals("Union"))
            {
                reader.WipeWords(1);
                var unionSql = new SqlUnion();
                unionSql.Union = SqlKeys.Union.Union;
                if (reader.KeyEquals("All"))
                {
                    reader.WipeWords(1);
                    unionSql.Union = SqlKeys.Union.UnionAll;
                }
                reader.SavePoint();
                while (!reader.KeyEquals("Order", "By") && !reader.KeyEquals("Option") && !reader.KeyEquals("Union") && !reader.ReadWord().IsEmpty()) ;
                unionSql.Query = reader.GetPointSql();
                selectSql.Union.Add(unionSql);
            }
            if (reader.KeyEquals("Order", "By"))
            {
                reader.WipeWords(2);
                reader.SavePoint();
                while (!reader.KeyEquals("Option") && !reader.ReadWord().IsEmpty()) ;
                var orderPhrase = reader.GetPointSql();
                selectSql.OrderBy.AddRange(ReadElements(orderPhrase));
            }
            if (reader.KeyEquals("Option"))
            {
                reader.WipeWords(1);
                reader.SavePoint();
                // Option is read as the parenthesized text that follows the keyword.
                selectSql.Option = reader.ReadWord('(', ')');
            }
            return selectSql;
        }
        /// <summary>
        /// 返回去掉注释的Sql语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static string GetNoCommentSql(string sql)
        {
            // Lines are split on "\n" or "\r\n", each is cut at its first "--" with the rest
            // dropped, and they are rejoined with Environment.NewLine, so line endings in the
            // result follow the platform.
            var lines = sql.SplitBy(new string[] { "\n", "\r\n" });
            for (var i = 0; i < lines.Length; i++)
            {
                var index = lines[i].IndexOf("--");
                if (index != -1)
                {
                    lines[i] = lines[i].Substring(0, index);
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Table 的解析结构
        /// </summary>
        public class SqlTable
        {
            /// <summary>
            /// 表
            /// </summary>
            public string Table { get; set; }
            /// <summary>
            /// 查询
            /// </summary>
            public string Query { get; set; }
            /// <summary>
            /// 别名
            /// </summary>
            public string Alias { get; set; }
            /// <summary>
            /// 表提示(With)
            /// </summary>
            public string TableHints { get; set; }
        }
        /// <summary>
        /// Join的解析结构
        /// </summary>
        public class SqlJoin : SqlTable
        {
            /// <summary>
            /// 初始化
            /// </summary>
            /// <param name="sqlString"></param>
            public SqlJoin(string sqlString) { SqlString = sqlString; }
            /// <summary>
            /// 原始的字符串
            /// </summary>
            public string SqlString { get; }
            /// <summary>
            /// 连接类别
            /// </summary>
            public SqlKeys.Join Join { get; set; }
            /// <summary>
            /// 关联条件
            /// </summary>
            public string Conditions { get; set; }
        }
        /// <summary>
        /// Condition的解析结构
        /// </summary>
        public class SqlCondition
        {
            /// <summary>
            /// 连接符号
            /// </summary>
            public SqlKeys.Junction Junction { get; set; }
            /// <summary>
            /// 条件
            /// </summary>
            public List<string> Criterias { get; set; }
        }
        /// <summary>
        /// Case的解析结构
        /// </summary>
        public class SqlCase
        {
            /// <summary>
            /// Case元素
            /// </summary>
            public string Case { get; set; }
            /// <summary>
            /// Else元素
            /// </summary>
            public string Else { get; set; }
            /// <summary>
            /// 多选:When值
            /// </summary>
            public List<string> When { get; set; }
            /// <summary>
            /// 多选:Then值
            /// </summary>
            public List<string> Then { get; set; }
        }
        /// <summary>
        /// Function的解析结构
        /// </summary>
        public class SqlFunction
        {
            /// <summary>
            /// 方法名
            /// </summary>
            public string FuncName { get; set; }
            /// <summary>
            /// 方法参数
            /// </summary>
            public string[] FuncParams { get; set; }
        }
        /// <summary>
        /// Select的解析结构
        /// </summary>
        public class SqlSelect
        {
            /// <summary>
            /// Top解析结构
            /// </summary>
            public SqlTop Top { get; set; }
            /// <summary>
            /// Distinct解析
            /// </summary>
            public bool Distinct { get; set; }
            /// <summary>
            /// Select多元素解析
            /// </summary>
            public List<string> Select { get; set; }
            /// <summary>
            /// From多元素解析
            /// </summary>
            public List<SqlTable> From { get; set; }
            /// <summary>
            /// Join多元素解析
            /// </summary>
            public List<SqlJoin> Join { get; set; }
            /// <summary>
            /// Where解析
            /// </summary>
            public string Where { get; set; }
            /// <summary>
            /// 分组多元素解析
            /// </summary>
            public List<string> GroupBy { get; set; }
            /// <summary>
            /// Having解析
            /// </summary>
            public string Having { get; set; }
            /// <summary>
            /// 合并多元素解析
            /// </summary>
            public List<SqlUnion> Union { get; set; }
            /// <summary>
            /// 排序多元素解析
            /// </summary>
            public List<string> OrderBy { get; set; }
            /// <summary>
            /// 额外条件解析
            /// </summary>
            public string Option { get; set; }
        }
        /// <summary>
        /// Top的解析结构
        /// </summary>
        public class SqlTop
        {
            /// <summary>
            /// 范围取值
            /// </summary>
            public string Value { get; set; }
            /// <summary>
            /// 百分比取值
            /// </summary>
            public bool Percent { get; set; }
        }
        /// <summary>
        /// Union的解析结构
        /// </summary>
        public class SqlUnion
        {
            /// <summary>
            /// 连接类型
            /// </summary>
            public SqlKeys.Union Union { get; set; }
            /// <summary>
            /// 子查询字符
            /// </summary>
            public string Query { get; set; }
        }
    }
}
