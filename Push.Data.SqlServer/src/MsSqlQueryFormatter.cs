/*
 * Turns query model objects into SQL Server text, with one ToSqlString overload for each statement
 * kind. Keywords are written directly, while spacing, list separators, newlines and parentheses
 * come from the ISqlFormatter, so the same model can come out compact or multiline. The select,
 * query-based update and query-based delete share FillBaseQuery for From, Join and Where. The
 * multi-row variants write one statement per row, taking the value at index row from each column's
 * list. Conditions are always joined with the AND keyword, so any other combination must already
 * sit inside a single condition string.
 */
#region

using Push.Data.Query;

#endregion


namespace Push.Data.SqlServer
{
    public class MsSqlQueryFormatter : ISqlQueryFormatter
    {
        /// <summary>
        /// Repeats the separator's indent string fmt.Indent times; for example, Indent 2 with a
        /// four-space indent gives eight spaces, and zero or a negative value gives an empty
        /// string.
        /// </summary>
        public string CalcIndent(ISqlFormatter fmt)
        {
            var indent = string.Empty;

            for (var i = 0; i < fmt.Indent; i++)
            {
                indent += fmt.Separator.Indent;
            }

            return indent;
        }

        /// <summary>
        /// Single-row insert. Columns and Values are each joined with the element separator and
        /// wrapped in parentheses, and they pair up by position.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlDbInsert sql)
        {
            var builder = new System.Text.StringBuilder();

            builder.Append("Insert Into");
            builder.Append(fmt.Separator.Space);
            builder.Append(sql.Table);
            builder.Append(fmt.Parentheses(string.Join(fmt.Separator.Element, sql.Columns)));
            builder.Append(fmt.Separator.NewLine);
            builder.Append("Values");
            builder.Append(fmt.Separator.Space);
            builder.Append(fmt.Parentheses(string.Join(fmt.Separator.Element, sql.Values)));

            return builder.ToString();
        }

        /// <summary>
        /// Puts each assignment on its own indented line, pairing Columns[i] with Values[i], so
        /// Values needs at least as many entries as Columns. The Where conditions are ANDed, and an
        /// empty Where array updates every row.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlDbUpdate sql)
        {
            var builder = new System.Text.StringBuilder();

            builder.Append("Update");
            builder.Append(fmt.SpaceLR(sql.Table));
            builder.Append("Set");

            for (var i = 0; i < sql.Columns.Length; i++)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(fmt.Separator.Indent);
                builder.Append(sql.Columns[i]);
                builder.Append(fmt.SpaceLR("="));
                builder.Append(sql.Values[i]);

                if (i != sql.Columns.Length - 1) builder.Append(fmt.Separator.Element);
            }

            if (sql.Where.Length != 0)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append("Where");
                builder.Append(fmt.Separator.Space);

                for (var i = 0; i < sql.Where.Length; i++)
                {
                    if (i != 0)
                        builder.Append(fmt.KeysSpaceLR(SqlKeys.DQL.AND));
                    builder.Append(sql.Where[i]);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Delete with optional ANDed Where conditions. Here Where stays on the same line as the
        /// table, through SpaceLR.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlDbDelete sql)
        {
            var builder = new System.Text.StringBuilder();

            builder.Append("Delete From");
            builder.Append(fmt.Separator.Space);
            builder.Append(sql.Table);

            if (sql.Where.Length != 0)
            {
                builder.Append(fmt.SpaceLR("Where"));

                for (var i = 0; i < sql.Where.Length; i++)
                {
                    if (i != 0)
                        builder.Append(fmt.KeysSpaceLR(SqlKeys.DQL.AND));
                    builder.Append(sql.Where[i]);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Writes a full insert for each row, with a line break between rows. The column list comes
        /// from each Vals entry's Column and the values from its Values[row], so every entry needs
        /// at least Rows values. For example, with Rows 2 the second statement uses index 1 of
        /// every list.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlDbMultiInsert sql)
        {
            var builder = new System.Text.StringBuilder();

            for (var row = 0; row < sql.Rows; row++)
            {
                if (row != 0)
                    builder.AppendLine();

                builder.Append("Insert Into");
                builder.Append(fmt.Separator.Space);
                builder.Append(sql.Table);
                builder.Append(fmt.Parentheses(string.Join(fmt.Separator.Element,
                    sql.Vals.Exec(kv => kv.Column))));
                builder.Append(fmt.Separator.NewLine);
                builder.Append("Values");
                builder.Append(fmt.Separator.Space);
                builder.Append(fmt.Parentheses(string.Join(fmt.Separator.Element,
                    sql.Vals.Exec(kv => kv.Values[row]))));
            }

            return builder.ToString();
        }

        /// <summary>
        /// For each row, sets every Vals column to that row's value and filters by every Keys
        /// column equal to that row's value, so the Keys pick out the target row. With no Keys the
        /// statement has no Where.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlDbMultiUpdate sql)
        {
            var builder = new System.Text.StringBuilder();

            for (var row = 0; row < sql.Rows; row++)
            {
                if (row != 0)
                    builder.AppendLine();

                builder.Append("Update");
                builder.Append(fmt.SpaceLR(sql.Table));
                builder.Append("Set");

                for (var i = 0; i < sql.Vals.Length; i++)
                {
                    // Only the first assignment gets a leading space; the ones after it follow the
                    // element separator instead.
                    if (i == 0)
                    {
                        builder.Append(fmt.Separator.Space);
                    }

                    builder.Append(sql.Vals[i].Column);
                    builder.Append(fmt.SpaceLR("="));
                    builder.Append(sql.Vals[i].Values[row]);

                    if (i != sql.Vals.Length - 1) builder.Append(fmt.Separator.Element);
                }

                if (sql.Keys.Length != 0)
                {
                    builder.Append(fmt.SpaceLR("Where"));

                    for (var i = 0; i < sql.Keys.Length; i++)
                    {
                        if (i != 0)
                            builder.Append(fmt.KeysSpaceLR(SqlKeys.DQL.AND));
                        builder.Append(sql.Keys[i].Column);
                        builder.Append(fmt.KeysSpaceLR("="));
                        builder.Append(sql.Keys[i].Values[row]);
                    }
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// For each row, deletes where every key column equals that row's value; with no Keys, each
        /// statement has no Where.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlDbMultiDelete sql)
        {
            var builder = new System.Text.StringBuilder();

            for (var row = 0; row < sql.Rows; row++)
            {
                if (row != 0)
                    builder.AppendLine();

                builder.Append("Delete From");
                builder.Append(fmt.Separator.Space);
                builder.Append(sql.Table);

                if (sql.Keys.Length != 0)
                {
                    builder.Append(fmt.SpaceLR("Where"));
                    for (var i = 0; i < sql.Keys.Length; i++)
                    {
                        if (i != 0)
                            builder.Append(fmt.KeysSpaceLR(SqlKeys.DQL.AND));
                        builder.Append(sql.Keys[i].Column);
                        builder.Append(fmt.KeysSpaceLR("="));
                        builder.Append(sql.Keys[i].Values[row]);
                    }
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Writes Select, optional Distinct and Top, then the columns or *. FillBaseQuery then adds
        /// From, Join and Where, followed by Group By, Having, Union, Order By and Option. Each
        /// major clause starts a new line with the computed indent. Distinct, Top and Option are
        /// raw text inserted as they are.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlSelectQuery sql)
        {
            var indent = CalcIndent(fmt);
            var builder = new System.Text.StringBuilder();

            builder.Append(indent);
            builder.Append("Select");

            if (!sql.Distinct.IsEmpty())
            {
                builder.Append(fmt.Separator.Space);
                builder.Append(sql.Distinct);
            }

            if (!sql.Top.IsEmpty())
            {
                builder.Append(fmt.Separator.Space);
                builder.Append(sql.Top);
            }

            if (sql.Select.Length != 0)
            {
                builder.Append(fmt.Separator.Space);

                for (var i = 0; i < sql.Select.Length; i++)
                {
                    if (i != 0)
                        builder.Append(fmt.Separator.Element);
                    builder.Append(sql.Select[i]);
                }
            }
            else
            {
                // An empty Select list selects all columns.
                builder.Append(fmt.Separator.Space);
                builder.Append("*");
            }

            FillBaseQuery(fmt, sql, indent, builder);

            if (sql.GroupBy.Length != 0)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(indent);
                builder.Append("Group By");
                builder.Append(fmt.Separator.Space);

                for (var i = 0; i < sql.GroupBy.Length; i++)
                {
                    if (i != 0)
                        builder.Append(fmt.Separator.Element);
                    builder.Append(sql.GroupBy[i]);
                }
            }

            if (sql.Having.Length != 0)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(indent);
                builder.Append("Having");
                builder.Append(fmt.Separator.Space);

                for (var i = 0; i < sql.Having.Length; i++)
                {
                    if (i != 0)
                        builder.Append(fmt.KeysSpaceLR(SqlKeys.DQL.AND));
                    builder.Append(sql.Having[i]);
                }
            }

            // Union entries are appended exactly as they are, with no indent and no keyword, so
            // each string must include its own UNION and query.
            if (sql.Union.Length != 0)
            {
                for (var i = 0; i < sql.Union.Length; i++)
                {
                    builder.Append(fmt.Separator.NewLine);
                    builder.Append(sql.Union[i]);
                }
            }

            // Order By is written after Union, so it sorts the combined result.
            if (sql.OrderBy.Length != 0)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(indent);
                builder.Append("Order By");
                builder.Append(fmt.Separator.Space);

                for (var i = 0; i < sql.OrderBy.Length; i++)
                {
                    if (i != 0)
                        builder.Append(fmt.Separator.Element);
                    builder.Append(sql.OrderBy[i]);
                }
            }

            if (!sql.Option.IsEmpty())
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(indent);
                builder.Append(sql.Option);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Writes the From, Join and Where clauses shared by select, update and delete. It loops
        /// over the lengths of From and Join but writes the hint-bearing FromWithHints and
        /// JoinWithHints entries.
        /// </summary>
        protected void FillBaseQuery(ISqlFormatter fmt, SqlBaseQuery sql, string indent, System.Text.StringBuilder builder)
        {
            #region

            if (sql.From.Length != 0)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(indent);
                builder.Append("From");
                builder.Append(fmt.Separator.Space);

                var hasHint = false;

                for (var i = 0; i < sql.From.Length; i++)
                {
                    if (i != 0)
                        builder.Append(fmt.Separator.Element);
                    builder.Append(sql.FromWithHints[i]);
                    // An explicit ' With ' hint on any source turns off the lock-mode hint below;
                    // the match is case-sensitive.
                    if (sql.FromWithHints[i].Contains(" With "))
                        hasHint = true;
                }

                // For a select with no explicit hint, Serializable or Updlock adds a With(...)
                // hint after the last From source only; other lock modes add nothing.
                if (!hasHint && sql is SqlSelectQuery select)
                {
                    if (select.LockMode == LockMode.Serializable)
                    {
                        builder.Append(fmt.Separator.Space);
                        builder.Append("With(Serializable)");
                    }
                    else if (select.LockMode == LockMode.Updlock)
                    {
                        builder.Append(fmt.Separator.Space);
                        builder.Append("With(UpdLock)");
                    }
                }
            }

            #endregion

            #region

            if (sql.Join.Length != 0)
            {
                for (var i = 0; i < sql.Join.Length; i++)
                {
                    // Each join goes on its own line, one indent level deeper than the clause
                    // indent.
                    builder.Append(fmt.Separator.NewLine);
                    builder.Append(indent);
                    builder.Append(fmt.Separator.Indent);
                    builder.Append(sql.JoinWithHints[i]);
                }
            }

            #endregion

            #region

            if (sql.Where.Length != 0)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(indent);
                builder.Append("Where");
                builder.Append(fmt.Separator.Space);

                for (var i = 0; i < sql.Where.Length; i++)
                {
                    if (i != 0)
                        builder.Append(fmt.KeysSpaceLR(SqlKeys.DQL.AND));
                    builder.Append(sql.Where[i]);
                }
            }

            #endregion
        }

        /// <summary>
        /// Insert-select. The column list is left out when Columns is empty, and Query is the
        /// source query text on the next line.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlInsertQuery sql)
        {
            var builder = new System.Text.StringBuilder();

            builder.Append("Insert Into");
            builder.Append(fmt.Separator.Space);
            builder.Append(sql.Table);
            if (sql.Columns.Length != 0)
                builder.Append(fmt.Parentheses(string.Join(fmt.Separator.Element, sql.Columns)));
            builder.Append(fmt.Separator.NewLine);
            builder.Append(sql.Query);

            return builder.ToString();
        }

        /// <summary>
        /// Uses the same Set layout as the single-row update, then adds From, Join and Where
        /// without indent, so the update can join other tables.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlUpdateQuery sql)
        {
            var builder = new System.Text.StringBuilder();

            builder.Append("Update");
            builder.Append(fmt.SpaceLR(sql.Table));
            builder.Append("Set");

            for (var i = 0; i < sql.Columns.Length; i++)
            {
                builder.Append(fmt.Separator.NewLine);
                builder.Append(fmt.Separator.Indent);
                builder.Append(sql.Columns[i]);
                builder.Append(fmt.SpaceLR("="));
                builder.Append(sql.Values[i]);

                if (i != sql.Columns.Length - 1) builder.Append(fmt.Separator.Element);
            }

            FillBaseQuery(fmt, sql, string.Empty, builder);

            return builder.ToString();
        }

        /// <summary>
        /// When From is set, the output reads 'Delete T From ...', which is SQL Server's
        /// delete-with-join form.
        /// </summary>
        public string ToSqlString(ISqlFormatter fmt, SqlDeleteQuery sql)
        {
            var builder = new System.Text.StringBuilder();

            builder.Append("Delete");
            builder.Append(fmt.Separator.Space);
            builder.Append(sql.Table);

            FillBaseQuery(fmt, sql, string.Empty, builder);

            return builder.ToString();
        }
    }
}
