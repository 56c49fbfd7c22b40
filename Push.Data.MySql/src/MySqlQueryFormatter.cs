/*
 * Renders the query builder's statement objects into MySQL text, with one ToSqlString overload per
 * statement kind. Each overload appends pre-rendered clause strings from the statement object to a
 * StringBuilder. Spacing and newlines come from fmt.Separator, and lists are wrapped with
 * fmt.Parentheses. The select, update-query and delete-query forms share FillJoin and FillWhere;
 * select and delete reach them through FillBaseQuery, which writes From first. Most
 * single-statement results pass through CombinSql to attach the formatter's extra prefix and
 * suffix statements, while the three multi-row forms return their text directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Push.Data.Query;

namespace Push.Data.MySql
{
    public class MySqlQueryFormatter : ISqlQueryFormatter
    {
        /// <summary>
        /// Builds the leading whitespace by repeating the separator's indent unit fmt.Indent times.
        /// With MySqlSeparator and Indent 2 this gives eight spaces, and with Indent 0 or less it
        /// is empty. Within this class only the select form uses it.
        /// </summary>
        public string CalcIndent(ISqlFormatter fmt)
        {
            string indent = string.Empty;
            for (int i = 0; i < fmt.Indent; i++)
                indent += fmt.Separator.Indent;
            return indent;
        }

        /// <summary>
        /// Columns and Values are joined independently, so their counts and order must line up. The
        /// column list follows the table name directly.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlDbInsert sql)
        {
            var builder = new StringBuilder();

            builder.Append("Insert Into");
            builder.Append(fmt.Separator.Space);
            builder.Append(sql.Table);
            builder.Append(fmt.Parentheses(string.Join(fmt.Separator.Element, sql.Columns)));
            builder.Append(fmt.Separator.NewLine);
            builder.Append("Values");
            builder.Append(fmt.Separator.Space);
            builder.Append(fmt.Parentheses(string.Join(fmt.Separator.Element, sql.Values)));

            return CombinSql(builder.ToString(), fmt.Additional);
        }

        /// <summary>
        /// Each Set assignment pairs Columns[i] with Values[i] on its own indented line. Values
        /// must hold at least as many entries as Columns, or indexing fails.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlDbUpdate sql)
        {
            var builder = new StringBuilder();

            builder.Append("Update");
            builder.Append(fmt.SpaceLR(sql.Table));
            builder.Append("Set");

            for (int i = 0; i < sql.Columns.Length; i++)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(fmt.Separator.Indent);
                builder.Append(sql.Columns[i]);
                builder.Append(fmt.SpaceLR("="));
                builder.Append(sql.Values[i]);
                // The element separator goes after every assignment but the last, so no trailing
                // comma is left before Where.
                if (i != sql.Columns.Length - 1) builder.Append(fmt.Separator.Element);
            }

            // Where conditions start on a new line and are joined with And only, so an Or must
            // already sit inside a single condition string. With no conditions the statement has
            // no Where and applies to every row.
            if (sql.Where.Length > 0)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append("Where");
                builder.Append(fmt.Separator.Space);
                for (int i = 0; i < sql.Where.Length; i++)
                {
                    if (i > 0) builder.Append(fmt.KeysSpaceLR(SqlKeys.DQL.And));
                    builder.Append(sql.Where[i]);
                }
            }

            return CombinSql(builder.ToString(), fmt.Additional);
        }

        public string ToSqlString(ISqlFormatter fmt, SqlDbDelete sql)
        {
            var builder = new StringBuilder();

            builder.Append("Delete From");
            builder.Append(fmt.Separator.Space);
            builder.Append(sql.Table);

            if (sql.Where.Length > 0)
            {
                // Unlike the update form, Where stays on the same line, padded by fmt.SpaceLR.
                builder.Append(fmt.SpaceLR("Where"));
                for (int i = 0; i < sql.Where.Length; i++)
                {
                    if (i > 0) builder.Append(fmt.KeysSpaceLR(SqlKeys.DQL.And));
                    builder.Append(sql.Where[i]);
                }
            }

            return CombinSql(builder.ToString(), fmt.Additional);
        }

        /// <summary>
        /// Each Vals entry is one column holding a value per row. The header lists every entry's
        /// Column, and row r takes Values[r] from each entry, so every entry needs at least Rows
        /// values.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlDbMultiInsert sql)
        {
            var builder = new StringBuilder();

            builder.Append("Insert Into");
            builder.Append(fmt.Separator.Space);
            builder.Append(sql.Table);
            builder.Append(fmt.Parentheses(string.Join(fmt.Separator.Element, sql.Vals.Exec(kv => kv.Column))));
            builder.Append(fmt.Separator.Space);
            builder.AppendLine("Values");

            for (int row = 0; row < sql.Rows; row++)
            {
                // Rows after the first are preceded by a comma and a newline from AppendLine,
                // which is the platform newline rather than fmt.Separator.NewLine.
                if (row != 0) builder.AppendLine(",");
                builder.Append(fmt.Parentheses(string.Join(fmt.Separator.Element, sql.Vals.Exec(kv => kv.Values[row]))));
            }

            // This form returns without CombinSql, so fmt.Additional prefix and suffix statements
            // are not added.
            return builder.ToString();
        }

        /// <summary>
        /// Emits one Update statement per row, each ending in a semicolon and separated by a
        /// newline. For example, Rows = 2 with Vals {a} and Keys {id} yields two statements, each
        /// setting a from that row's value and matching id against that row's key value.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlDbMultiUpdate sql)
        {
            var builder = new StringBuilder();

            for (int row = 0; row < sql.Rows; row++)
            {
                if (row != 0) builder.AppendLine();
                builder.Append("Update");
                builder.Append(fmt.SpaceLR(sql.Table));
                builder.Append("Set");

                for (int i = 0; i < sql.Vals.Length; i++)
                {
                    // The space after Set is added once, before the first assignment; later
                    // assignments follow the element separator.
                    if (i == 0) builder.Append(fmt.Separator.Space);
                    builder.Append(sql.Vals[i].Column);
                    builder.Append(fmt.SpaceLR("="));
                    builder.Append(sql.Vals[i].Values[row]);
                    if (i != sql.Vals.Length - 1) builder.Append(fmt.Separator.Element);
                }

                // Key columns become equality conditions joined with And. With no Keys the
                // statement has no Where.
                if (sql.Keys.Length > 0)
                {
                    builder.Append(fmt.SpaceLR("Where"));
                    for (int i = 0; i < sql.Keys.Length; i++)
                    {
                        if (i > 0) builder.Append(fmt.KeysSpaceLR(SqlKeys.DQL.And));
                        builder.Append(sql.Keys[i].Column);
                        builder.Append(fmt.KeysSpaceLR("="));
                        builder.Append(sql.Keys[i].Values[row]);
                    }
                }

                builder.Append(";");
            }

            return builder.ToString();
        }

        /// <summary>
        /// Follows the same per-row pattern as the multi-update form: one Delete per row, keyed by
        /// that row's entry in each Keys[i].Values.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlDbMultiDelete sql)
        {
            var builder = new StringBuilder();

            for (int row = 0; row < sql.Rows; row++)
            {
                if (row != 0) builder.AppendLine();
                builder.Append("Delete From");
                builder.Append(fmt.Separator.Space);
                builder.Append(sql.Table);

                if (sql.Keys.Length > 0)
                {
                    builder.Append(fmt.SpaceLR("Where"));
                    for (int i = 0; i < sql.Keys.Length; i++)
                    {
                        if (i > 0) builder.Append(fmt.KeysSpaceLR(SqlKeys.DQL.And));
                        builder.Append(sql.Keys[i].Column);
                        builder.Append(fmt.KeysSpaceLR("="));
                        builder.Append(sql.Keys[i].Values[row]);
                    }
                }

                builder.Append(";");
            }

            return builder.ToString();
        }

        /// <summary>
        /// Clauses are appended in a fixed order: Select, From, joins, Where, Group By, Having,
        /// unions, Order By, Top, then the lock clause. Reordering these appends changes the
        /// statement's meaning or validity.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlSelectQuery sql)
        {
            var indent = CalcIndent(fmt);
            var builder = new StringBuilder();
            builder.Append(indent);
            builder.Append("Select");

            if (!sql.Distinct.IsEmpty())
            {
                builder.Append(fmt.Separator.Space);
                builder.Append(sql.Distinct);
            }

            // An empty Select list renders as Select *.
            if (sql.Select.Length > 0)
            {
                builder.Append(fmt.Separator.Space);
                for (int i = 0; i < sql.Select.Length; i++)
                {
                    if (i != 0) builder.Append(fmt.Separator.Element);
                    builder.Append(sql.Select[i]);
                }
            }
            else
            {
                builder.Append(fmt.Separator.Space);
                builder.Append("*");
            }

            FillBaseQuery(fmt, sql, indent, builder);

            if (sql.GroupBy.Length > 0)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(indent);
                builder.Append("Group By");
                builder.Append(fmt.Separator.Space);
                for (int i = 0; i < sql.GroupBy.Length; i++)
                {
                    if (i != 0) builder.Append(fmt.Separator.Element);
                    builder.Append(sql.GroupBy[i]);
                }
            }

            if (sql.Having.Length > 0)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(indent);
                builder.Append("Having");
                builder.Append(fmt.Separator.Space);
                for (int i = 0; i < sql.Having.Length; i++)
                {
                    if (i > 0) builder.Append(fmt.KeysSpaceLR(SqlKeys.DQL.And));
                    builder.Append(sql.Having[i]);
                }
            }

            // Each union part starts on a new line and is written verbatim without indent, after
            // Having and before Order By.
            if (sql.Union.Length > 0)
            {
                for (int i = 0; i < sql.Union.Length; i++)
                {
                    builder.Append(fmt.Separator.NewLine);
                    builder.Append(sql.Union[i]);
                }
            }

            if (sql.OrderBy.Length > 0)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(indent);
                builder.Append("Order By");
                builder.Append(fmt.Separator.Space);
                for (int i = 0; i < sql.OrderBy.Length; i++)
                {
                    if (i != 0) builder.Append(fmt.Separator.Element);
                    builder.Append(sql.OrderBy[i]);
                }
            }

            // Top is written verbatim on its own line after Order By.
            if (!sql.Top.IsEmpty())
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(indent);
                builder.Append(sql.Top);
            }

            // A lock clause is added only when LockMode is not NONE and From has entries. Each
            // From entry is split on the alias separator and its last word is kept, so "orders o"
            // yields o and a bare "orders" yields orders. READ gives For Share, and every other
            // mode gives For Update.
            if (sql.LockMode != LockMode.NONE && sql.From.IsNotEmpty())
            {
                var listTbls = new List<string>();
                sql.From.ForEach(from=>{
                    var words = from.SplitBy(fmt.Separator.Table_Alias);
                    if (words.Length > 0) listTbls.Add( words[words.Length-1] );
                });

                if (listTbls.Count > 0)
                {
                    var locked = sql.LockMode == LockMode.READ ? "For Share" : "For Update";
                    builder.Append(fmt.Separator.NewLine);
                    builder.Append(indent);
                    // The locked table list is joined with a literal comma and space, not
                    // fmt.Separator.Element.
                    builder.Append(locked + " OF " + string.Join(", ", listTbls.ToArray()));
                }
            }

            return CombinSql(builder.ToString(), fmt.Additional);
        }

        /// <summary>
        /// Appends the From list, then the joins, then Where, each starting on a new line with the
        /// given indent. The update and delete forms pass string.Empty when no indent is wanted.
        /// </summary>
        protected void FillBaseQuery(ISqlFormatter fmt, SqlBaseQuery sql, string indent, StringBuilder builder)
        {
            if (sql.From.Length > 0)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(indent);
                builder.Append("From");
                builder.Append(fmt.Separator.Space);
                for (int i = 0; i < sql.From.Length; i++)
                {
                    if (i != 0) builder.Append(fmt.Separator.Element);
                    builder.Append(sql.From[i]);
                }
            }

            FillJoin(fmt, sql, indent, builder);
            FillWhere(fmt, sql, indent, builder);
        }

        /// <summary>
        /// Each join string goes on its own line, indented one unit past the query's indent.
        /// </summary>
        protected void FillJoin(ISqlFormatter fmt, SqlBaseQuery sql, string indent, StringBuilder builder)
        {
            if (sql.Join.Length > 0)
            {
                for (int i = 0; i < sql.Join.Length; i++)
                {
                    builder.Append(fmt.Separator.NewLine);
                    builder.Append(indent);
                    builder.Append(fmt.Separator.Indent);
                    builder.Append(sql.Join[i]);
                }
            }
        }

        /// <summary>
        /// Joins conditions with And only, as the Where blocks above do, and prefixes the clause
        /// with the query indent.
        /// </summary>
        protected void FillWhere(ISqlFormatter fmt, SqlBaseQuery sql, string indent, StringBuilder builder)
        {
            if (sql.Where.Length > 0)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(indent);
                builder.Append("Where");
                builder.Append(fmt.Separator.Space);
                for (int i = 0; i < sql.Where.Length; i++)
                {
                    if (i > 0) builder.Append(fmt.KeysSpaceLR(SqlKeys.DQL.And));
                    builder.Append(sql.Where[i]);
                }
            }
        }

        /// <summary>
        /// Inserts the rows produced by sql.Query. The column list is omitted when Columns is
        /// empty, in which case the query's columns must match the table's column order.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlInsertQuery sql)
        {
            var builder = new StringBuilder();

            builder.Append("Insert Into");
            builder.Append(fmt.Separator.Space);
            builder.Append(sql.Table);
            if (sql.Columns.Length > 0)
            {
                builder.Append(fmt.Parentheses(string.Join(fmt.Separator.Element, sql.Columns)));
            }

            builder.Append(fmt.Separator.NewLine);
            builder.Append(sql.Query);

            return CombinSql(builder.ToString(), fmt.Additional);
        }

        /// <summary>
        /// From entries are listed right after Update, so several tables can be named. Joins come
        /// before Set, and Where comes after it.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlUpdateQuery sql)
        {
            var builder = new StringBuilder();

            builder.Append("Update");
            builder.Append(fmt.Separator.Space);
            for(int i=0;i<sql.From.Length;i++){
                if(i!=0) builder.Append(fmt.Separator.Element);
                builder.Append(sql.From[i]);
            }

            FillJoin(fmt, sql, string.Empty, builder);

            builder.Append(fmt.Separator.NewLine);
            builder.Append("Set");

            for (int i = 0; i < sql.Columns.Length; i++)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(fmt.Separator.Indent);
                builder.Append(sql.Columns[i]);
                builder.Append(fmt.SpaceLR("="));
                builder.Append(sql.Values[i]);
                if (i != sql.Columns.Length - 1) builder.Append(fmt.Separator.Element);
            }

            FillWhere(fmt, sql, string.Empty, builder);

            return CombinSql(builder.ToString(), fmt.Additional);
        }

        public string ToSqlString(ISqlFormatter fmt, SqlDeleteQuery sql)
        {
            var builder = new StringBuilder();

            // The table name sits between Delete and the From clause written by FillBaseQuery,
            // giving the Delete target From source form.
            builder.Append("Delete");
            builder.Append(fmt.Separator.Space);
            builder.Append(sql.Table);

            FillBaseQuery(fmt, sql, string.Empty, builder);

            return CombinSql(builder.ToString(), fmt.Additional);
        }

        protected string CombinSql(string sql, SqlAdditional additional)
        {
            if (!additional.IsLocked)
            {
                var tokens = new List<string>();
                tokens.AddRange(additional.Prefix);
                tokens.Add(sql);
                tokens.AddRange(additional.Suffix);
                return string.Join(";" + Environment.NewLine, tokens.ToArray());
            }
            else return sql;
        }
    }
}
