/*
 * Splits MySQL-style SELECT text into clause strings and small records, using a MySqlReader as a
 * cursor over one string at a time. ReadSelect walks the clauses in a fixed order. It cuts each
 * clause out by reading whole words until it meets a keyword that may follow that clause. It then
 * hands list clauses to ReadElements and table clauses to ReadTable and ReadJoin. MySqlReader
 * returns a parenthesized or bracketed group as one word, so keywords inside subqueries, function
 * calls or [names] never end a clause. ReadCondtion, ReadCase and ReadFunction break smaller
 * fragments apart, and GetNoCommentSql strips line comments before parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Push.Data.Query;
using Push.Utils;

namespace Push.Data.MySql
{
    public static class MySqlParser
    {
        /// <summary>
        /// Result of ReadTable. Table holds a bracket-free name, possibly with a parenthesized
        /// argument list appended. Query holds the text of a parenthesized subquery without its
        /// outer parentheses. Alias is optional.
        /// </summary>
        public class SqlTable
        {
            public string Table { get; set; }
            public string Query { get; set; }
            public string Alias { get; set; }
        }
        public class SqlJoin : SqlTable
        {
            /// <summary>
            /// Keeps the whole join text so a caller can report it, as the select parser does when
            /// no ON condition was found.
            /// </summary>
            public SqlJoin(string sqlString) => SqlString = sqlString;
            public string SqlString { get; }
            public SqlKeys.Join Join { get; set; }
            /// <summary>
            /// Everything after ON, unparsed; stays null when the join text has no ON.
            /// </summary>
            public string Conditions { get; set; }
        }
        /// <summary>
        /// Junction holds the last AND/OR keyword met while splitting, so for mixed input it
        /// reflects only the final one; Criterias holds the pieces between junctions.
        /// </summary>
        public class SqlCondition
        {
            public SqlKeys.Junction Junction { get; set; }
            public List<string> Criterias { get; set; }
        }
        /// <summary>
        /// When and Then are parallel lists: the n-th When text pairs with the n-th Then text. Case
        /// is empty for a CASE with no operand.
        /// </summary>
        public class SqlCase
        {
            public string Case { get; set; }
            public string Else { get; set; }
            public List<string> When { get; set; }
            public List<string> Then { get; set; }
        }
        public class SqlFunction
        {
            public string FuncName { get; set; }
            public string[] FuncParams { get; set; }
        }
        /// <summary>
        /// Raw clause texts of one SELECT. The select list, FROM, GROUP BY and ORDER BY are already
        /// split at top-level commas, while Where and Having stay single strings for later criteria
        /// parsing.
        /// </summary>
        public class SqlSelect
        {
            /// <summary>
            /// Stays null when no LIMIT was read. Where, Having and Option likewise stay null when
            /// absent, while ReadSelect creates every list empty.
            /// </summary>
            public SqlLimit Limit { get; set; }
            public bool Distinct { get; set; } = false;
            public List<string> Select { get; set; }
            public List<SqlTable> From { get; set; }
            public List<SqlJoin> Join { get; set; }
            public string Where { get; set; }
            public List<string> GroupBy { get; set; }
            public string Having { get; set; }
            public List<SqlUnion> Union { get; set; }
            public List<string> OrderBy { get; set; }
            public string Option { get; set; }
        }
        public class SqlLimit
        { 
            public string Value { get; set; }
        }
        public class SqlUnion
        { 
            public SqlKeys.Union Union { get; set; }
            public string Query { get; set; }
        }

        public static SqlTable ReadTable(string sqlString)
        {
            SqlTable sql = new SqlTable();
            MySqlReader sr = new MySqlReader(sqlString);

            ReadTable(sql, sr);

            return sql;
        }
        /// <summary>
        /// Tries three forms in turn: a [bracketed] name, then a parenthesized subquery, then a
        /// plain word. When a name is followed by '(', the argument text is re-wrapped and
        /// appended, because ReadWord() alone stops before the '('; "dbo.f (1, 2)" becomes Table
        /// "dbo.f(1, 2)".
        /// </summary>
        private static void ReadTable(SqlTable sql, MySqlReader reader)
        {
            sql.Table = reader.ReadWord('[', ']');
            sql.Query = reader.ReadWord('(', ')');

            if (sql.Table.IsEmpty() && sql.Query.IsEmpty())
            {
                sql.Table = reader.ReadWord();
            }

            if (!sql.Table.IsEmpty())
            {
                reader.WipeBlank();
                if (!reader.IsEnd && reader.Ch == '(')
                {
                    sql.Table = $"{sql.Table}({reader.ReadWord('(', ')')})";
                }
            }

            // The alias may be [bracketed], introduced by AS, or a bare word. The ON check keeps a
            // join's ON keyword from being taken as an alias, so "t ON a.id = t.id" leaves Alias
            // empty. At the end of input ReadWord returns an empty string, so a missing alias is
            // empty.
            sql.Alias = reader.ReadWord('[', ']');
            if (sql.Alias.IsEmpty() && !reader.KeyEquals("on"))
            {
                if (reader.KeyEquals("as")) reader.WipeWords(1);
                sql.Alias = reader.ReadWord('[', ']');
                if (sql.Alias.IsEmpty()) sql.Alias = reader.ReadWord();
            }
        }

        /// <summary>
        /// Splits at commas outside parentheses, brackets and quotes, dropping empty items. The
        /// reader's constructor first removes parentheses wrapping the whole input, so "(a, b)"
        /// yields ["a", "b"], while "a, f(b, c), 'x,y'" yields ["a", "f(b, c)", "'x,y'"].
        /// </summary>
        public static string[] ReadElements(string sqlString)
        {
            List<string> elements = new List<string>();
            MySqlReader reader = new MySqlReader(sqlString);

            while (!reader.IsEnd)
            {
                string ele = reader.ReadWord(',');
                if (!ele.IsEmpty())
                {
                    elements.Add(ele);
                }
            }

            return elements.ToArray();
        }

        /// <summary>
        /// Expects text that starts at the join keyword, e.g. "Left Outer Join [T] t On t.id =
        /// a.id". The kind defaults to Inner, and a first word of Left or Right overrides it. That
        /// first word is always discarded. Optional Outer and Join follow, then the table via
        /// ReadTable, then all text after On as Conditions.
        /// </summary>
        public static SqlJoin ReadJoin(string sqlString)
        {
            SqlJoin sql = new SqlJoin(sqlString);

            MySqlReader reader = new MySqlReader(sqlString);
            sql.Join = SqlKeys.Join.Inner;
            if (reader.KeyEquals("Left")) sql.Join = SqlKeys.Join.Left;
            if (reader.KeyEquals("Right")) sql.Join = SqlKeys.Join.Right;
            if (reader.KeyEquals("Inner")) sql.Join = SqlKeys.Join.Inner;
            reader.WipeWords(1);
            if (reader.KeyEquals("Outer")) reader.WipeWords(1);
            if (reader.KeyEquals("Join")) reader.WipeWords(1);
            ReadTable(sql, reader);
            if (reader.KeyEquals("On"))
            {
                reader.WipeWords(1);
                sql.Conditions = reader.ReadToEnd();
            }

            return sql;
        }

        /// <summary>
        /// Splits at top-level AND/OR, rebuilding each criterion from its words joined by single
        /// spaces. The isBetweenAnd flag keeps the AND of BETWEEN inside one criterion. "a = 1 and
        /// b between 1 and 5 or c = 2" gives "a = 1", "b between 1 and 5" and "c = 2", with
        /// Junction read from the final "or". Parenthesized groups are single words and stay whole,
        /// but a group wrapping the entire input is unwrapped first.
        /// </summary>
        public static SqlCondition ReadCondtion(string sqlString)
        {
            bool isBetweenAnd = false;
            List<string> words = new List<string>();
            SqlCondition sql = new SqlCondition();
            MySqlReader reader = new MySqlReader(sqlString);
            sql.Junction = SqlKeys.Junction.And;
            sql.Criterias = new List<string>();

            while (!reader.IsEnd)
            {
                if (reader.KeyEquals("between")) isBetweenAnd = true;
                if (reader.KeyEquals("or") || (!isBetweenAnd && reader.KeyEquals("and")))
                {
                    sql.Junction = reader.ReadWord().ToEnum<SqlKeys.Junction>();
                    sql.Criterias.Add(string.Join(" ", words.ToArray()));
                    words.Clear();
                }
                else
                {
                    // The AND that closes a BETWEEN is kept as a word and clears the flag, so the
                    // next AND splits again.
                    if (reader.KeyEquals("and")) isBetweenAnd = false;
                    string word = reader.ReadWord();
                    // ReadWord yields empty only once nothing is left.
                    if (word.IsEmpty())
                    {
                        break;
                    }
                    words.Add(word);
                }
            }

            // The words after the last junction form the final criterion; with no junction the
            // whole input is one criterion.
            if(words.Count > 0)
            {
                sql.Criterias.Add(string.Join(" ", words.ToArray()));
                words.Clear();
            }

            return sql;
        }

        /// <summary>
        /// After each keyword a point is saved, words are consumed until the next keyword, and the
        /// saved range is sliced; the slice ends right after the last word read. For "case when x
        /// &gt; 1 then 'a' else 'b' end", Case is empty, When holds "x &gt; 1", Then holds "'a'"
        /// and Else is "'b'". Words outside these sections are skipped one at a time.
        /// </summary>
        public static SqlCase ReadCase(string sqlString)
        {
            SqlCase sql = new SqlCase();
            MySqlReader reader = new MySqlReader(sqlString);
            sql.When = new List<string>();
            sql.Then = new List<string>();
            while (!reader.IsEnd && !reader.KeyEquals("End"))
            {
                if (reader.KeyEquals("Case"))
                {
                    reader.WipeWords(1);
                    reader.SavePoint();
                    while (!reader.KeyEquals("When") && !reader.ReadWord().IsEmpty())
                    {
                    }
                    sql.Case = reader.GetPointSql();
                }
                else if(reader.KeyEquals("When"))
                {
                    reader.WipeWords(1);
                    reader.SavePoint();
                    while (!reader.KeyEquals("Then") && !reader.ReadWord().IsEmpty())
                    {
                    }
                    sql.When.Add(reader.GetPointSql());

                    // Skips the THEN that stopped the loop above.
                    reader.WipeWords(1);
                    reader.SavePoint();
                    while (!reader.KeyEquals("When") && !reader.KeyEquals("Else") && !reader.KeyEquals("End") && !reader.ReadWord().IsEmpty())
                    {
                    }
                    sql.Then.Add(reader.GetPointSql());
                }
                else if (reader.KeyEquals("Else"))
                {
                    reader.WipeWords(1);
                    reader.SavePoint();
                    while (!reader.KeyEquals("End") && !reader.ReadWord().IsEmpty())
                    {
                    }
                    sql.Else = reader.GetPointSql();
                }
                else reader.WipeWords(1);
            }

            return sql;
        }

        /// <summary>
        /// ReadWord stops in front of '(' and ReadElements unwraps the argument list, so "concat(a,
        /// ',', b)" gives FuncName "concat" and FuncParams ["a", "','", "b"].
        /// </summary>
        public static SqlFunction ReadFunction(string sqlString)
        {
            SqlFunction sql = new SqlFunction();
            MySqlReader reader = new MySqlReader(sqlString);

            sql.FuncName = reader.ReadWord();
            sql.FuncParams = ReadElements(reader.ReadToEnd());
            
            return sql;
        }

        /// <summary>
        /// Clause order is SELECT [DISTINCT], FROM, joins, WHERE, GROUP BY, HAVING, LIMIT, UNION
        /// parts, ORDER BY, LIMIT, OPTION, and each is checked once at its place. A clause runs
        /// from after its keyword up to the first keyword allowed to follow it. A LIMIT after ORDER
        /// BY replaces one read earlier.
        /// </summary>
        public static SqlSelect ReadSelect(string sqlString)
        {
            SqlSelect sql = new SqlSelect();
            sql.Select = new List<string>();
            sql.From = new List<SqlTable>();
            sql.Join = new List<SqlJoin>();
            sql.GroupBy = new List<string>();
            sql.Union = new List<SqlUnion>();
            sql.OrderBy = new List<string>();
            MySqlReader reader = new MySqlReader(sqlString);

            //Select
            if (reader.KeyEquals("Select"))
            {
                reader.WipeWords(1);
                if (reader.KeyEquals("Distinct"))
                {
                    reader.WipeWords(1);
                    sql.Distinct = true;
                }
                reader.WipeBlank();
                reader.SavePoint();
                // Because scanning goes word by word, "(select x from y)" is one word, so its
                // inner FROM does not end the select list.
                while (!reader.KeyEquals("From") 
                    && !reader.KeyEquals("Union") 
                    && !reader.KeyEquals("Where") 
                    && !reader.KeyEquals("Limit") 
                    && !reader.ReadWord().IsEmpty()
                    )
                {
                }
                string select = reader.GetPointSql();
                
                sql.Select.AddRange(ReadElements(select));
            }

            //From
            if (reader.KeyEquals("From"))
            {
                reader.WipeWords(1);

                reader.SavePoint();
                while (!reader.KeyEquals("Left") 
                    && !reader.KeyEquals("Right") 
                    && !reader.KeyEquals("Inner") 
                    && !reader.KeyEquals("Full") 
                    && !reader.KeyEquals("Where") 
                    && !reader.KeyEquals("Group", "By") 
                    && !reader.KeyEquals("Order", "By") 
                    && !reader.KeyEquals("Option") 
                    && !reader.KeyEquals("Union") 
                    && !reader.KeyEquals("Limit") 
                    && !reader.ReadWord().IsEmpty()
                    )
                {
                }
                string from = reader.GetPointSql();

                foreach(string tableString in ReadElements(from))
                {
                    sql.From.Add(ReadTable(tableString));
                }
            }

            //Join
            while (reader.KeyEquals("Left", "Join") ||
                   reader.KeyEquals("Right", "Join") ||
                   reader.KeyEquals("Inner", "Join") ||
                   reader.KeyEquals("Full", "Join") ||
                   reader.KeyEquals("Left", "Outer", "Join") ||
                   reader.KeyEquals("Right", "Outer", "Join") ||
                   reader.KeyEquals("Full", "Outer", "Join"))
            {
                // The point is saved before the join keyword, and that keyword is skipped before
                // scanning. The scan therefore does not stop on its own "Left Join", and the
                // sliced text still starts with it, as ReadJoin expects.
                reader.WipeBlank();
                reader.SavePoint();
                reader.WipeWords(1);
                while (!reader.KeyEquals("Left", "Join") 
                    && !reader.KeyEquals("Right", "Join") 
                    && !reader.KeyEquals("Inner", "Join") 
                    && !reader.KeyEquals("Full", "Join") 
                    && !reader.KeyEquals("Left", "Outer", "Join")
                    && !reader.KeyEquals("Right", "Outer", "Join")
                    && !reader.KeyEquals("Full", "Outer", "Join")
                    && !reader.KeyEquals("Where") 
                    && !reader.KeyEquals("Group", "By") 
                    && !reader.KeyEquals("Order", "By") 
                    && !reader.KeyEquals("Option")
                    && !reader.KeyEquals("Union")
                    && !reader.KeyEquals("Limit")
                    && !reader.ReadWord().IsEmpty()
                    )
                {
                }
                string table = reader.GetPointSql();
                sql.Join.Add(ReadJoin(table));
            }

            //Where
            if (reader.KeyEquals("Where"))
            {
                reader.WipeWords(1);

                reader.SavePoint();
                while (!reader.KeyEquals("Group", "By") 
                    && !reader.KeyEquals("Order", "By") 
                    && !reader.KeyEquals("Option")
                    && !reader.KeyEquals("Union")
                    && !reader.KeyEquals("Limit")
                    && !reader.ReadWord().IsEmpty()
                    )
                {
                }
                sql.Where = reader.GetPointSql();
            }

            //Group By
            if (reader.KeyEquals("Group", "By"))
            {
                reader.WipeWords(2);

                reader.SavePoint();
                while (!reader.KeyEquals("Having") 
                    && !reader.KeyEquals("Order", "By")
                    && !reader.KeyEquals("Option")
                    && !reader.KeyEquals("Union")
                    && !reader.KeyEquals("Limit")
                    && !reader.ReadWord().IsEmpty()
                    )
                {
                }
                string group = reader.GetPointSql();
                sql.GroupBy.AddRange(ReadElements(group));
            }

            //Having
            if (reader.KeyEquals("Having"))
            {
                reader.WipeWords(1);

                reader.SavePoint();
                while (!reader.KeyEquals("Order", "By")
                    && !reader.KeyEquals("Option")
                    && !reader.KeyEquals("Union")
                    && !reader.KeyEquals("Limit")
                    && !reader.ReadWord().IsEmpty()
                    )
                {
                }
                sql.Having = reader.GetPointSql();
            }

            // Only the first word after LIMIT is kept.
            if (reader.KeyEquals("Limit"))
            {
                reader.WipeWords(1);
                SqlLimit limit = new SqlLimit();
                limit.Value = reader.ReadWord();
                sql.Limit = limit;
            }

            //Union
            while (reader.KeyEquals("Union"))
            {
                reader.WipeWords(1);
                SqlUnion union = new SqlUnion();
                union.Union = SqlKeys.Union.Union;
                if (reader.KeyEquals("All"))
                {
                    reader.WipeWords(1);
                    union.Union = SqlKeys.Union.All;
                }

                reader.SavePoint();
                while (!reader.KeyEquals("Order", "By") 
                    && !reader.KeyEquals("Option")
                    && !reader.KeyEquals("Union")
                    && !reader.ReadWord().IsEmpty()
                    )
                {
                }
                union.Query = reader.GetPointSql();
                sql.Union.Add(union);
            }

            //Order By
            if (reader.KeyEquals("Order", "By"))
            {
                reader.WipeWords(2);

                reader.SavePoint();
                while (
                    !reader.KeyEquals("Option")
                    && !reader.KeyEquals("Limit")
                    && !reader.ReadWord().IsEmpty()
                    )
                {
                }
                string order = reader.GetPointSql();
                sql.OrderBy.AddRange(ReadElements(order));
            }

            if (reader.KeyEquals("Limit"))
            {
                reader.WipeWords(1);
                SqlLimit limit = new SqlLimit();
                limit.Value = reader.ReadWord();
                sql.Limit = limit;
            }

            //Option
            if (reader.KeyEquals("Option"))
            {
                reader.WipeWords(1);

                reader.SavePoint();
                // Keeps only the parenthesized text after OPTION, without its parentheses.
                sql.Option = reader.ReadWord('(', ')');
            }

            return sql;
        }

        /// <summary>
        /// Cuts each line at its first "--", wherever it appears on the line, and joins the lines
        /// back with Environment.NewLine.
        /// </summary>
        public static string GetNoCommentSql(string sql)
        {
            string[] lines = sql.SplitBy(new string[] { "\n", "\r\n" });
            for (int i = 0; i < lines.Length; i++)
            {
                int index = lines[i].IndexOf("--");
                if (index != -1)
                {
                    lines[i] = lines[i].Substring(0,index);
                }
            }

            return string.Join(Environment.NewLine, lines);
        }
    }
}
