/*
 * Builds SQL Server DDL and helper statements as plain text and never runs them. It covers table
 * creation (regular or temporary, with or without a clustered primary key and nonclustered
 * indexes), adding, altering and dropping columns, index and rename commands, an object-existence
 * count and a ROW_NUMBER paging wrapper. Every column definition goes through ToSql, which maps a
 * DType to a bracketed type plus identity and nullability clauses. Follow-up steps come after the
 * main statement, each preceded by a GO line, in this order: column descriptions as MS_Description
 * extended properties, then DF_{table}_{column} default constraints, then indexes. GO is a client
 * batch separator rather than T-SQL, so the script must go through a client that splits on it.
 */
#region

using System.Text;
using Push.Core;
using Push.Data.Query;

#endregion


namespace Push.Data.SqlServer
{
    /// <summary>
    /// Generate sql statement.
    /// </summary>
    public class MsSqlBuilder : ISqlBuilder
    {
        #region

        /// <summary>
        /// Separator placed after each column or index-column entry in a list. ToSql declares a
        /// local constant with the same name that holds a single space.
        /// </summary>
        private const string SP = ",";

        #endregion

        #region

        public DbProvider Provider => DbProvider.SqlServer;

        #endregion

        #region

        /// <summary>
        /// Writes one column per line, with a comma after every column except the last. Comments
        /// and defaults are then added as separate GO batches; for columns A and B the body reads '
        /// [A] ...,' then '    [B] ...' then ')'.
        /// </summary>
        public string CreateTable(string table, params SqlColumn[] columns)
        {
            var sql = new StringBuilder();
            sql.AppendLine("CREATE TABLE [" + table + "](");

            for (var i = 0; i < columns.Length; i++)
            {
                sql.Append("    " + ToSql(columns[i]));
                if (i != columns.Length - 1)
                {
                    sql.AppendLine(SP);
                }
                else
                {
                    sql.AppendLine();
                }
            }

            sql.AppendLine(")");

            AppendComments(sql, table, columns);
            AppendDefaults(sql, table, columns);

            return sql.ToString();
        }

        /// <summary>
        /// Every column line ends with a comma because the CONSTRAINT clause always follows it.
        /// Columns named in pKey.Columns have Nullable set to false on the caller's own SqlColumn
        /// objects, so that change remains after the call.
        /// </summary>
        public string CreateTable(string table, SqlPrimaryKey pKey, params SqlColumn[] columns)
        {
            var sql = new StringBuilder();
            sql.AppendLine("CREATE TABLE [" + table + "](");

            foreach (var column in columns)
            {
                // SQL Server requires primary-key columns to be non-nullable, so this runs before
                // ToSql reads Nullable.
                if (column.Name.In(pKey.Columns)) column.Nullable = false;
                sql.Append("    " + ToSql(column));
                sql.AppendLine(SP);
            }

            sql.AppendLine("    CONSTRAINT [" + pKey.Name + "] PRIMARY KEY CLUSTERED");
            sql.AppendLine("    (");
            // Key columns are written as [A],[B] in the order of pKey.Columns, and that order is
            // the key order.
            sql.AppendLine("        [" + string.Join("],[", pKey.Columns) + "]");
            sql.AppendLine("    )");
            sql.AppendLine(")");

            AppendComments(sql, table, columns);
            AppendDefaults(sql, table, columns);

            return sql.ToString();
        }

        /// <summary>
        /// Same output as the primary-key overload, with each index then added as a GO-separated
        /// CREATE NONCLUSTERED INDEX.
        /// </summary>
        public string CreateTable(string table, SqlPrimaryKey pKey, SqlColumn[] columns, params SqlIndex[] indexes)
        {
            var sql = new StringBuilder();
            sql.AppendLine("CREATE TABLE [" + table + "](");

            foreach (var column in columns)
            {
                if (column.Name.In(pKey.Columns)) column.Nullable = false;
                sql.Append("    " + ToSql(column));
                sql.AppendLine(SP);
            }

            sql.AppendLine("    CONSTRAINT [" + pKey.Name + "] PRIMARY KEY CLUSTERED");
            sql.AppendLine("    (");
            sql.AppendLine("        [" + string.Join("],[", pKey.Columns) + "]");
            sql.AppendLine("    )");
            sql.AppendLine(")");

            AppendComments(sql, table, columns);
            AppendDefaults(sql, table, columns);
            // Indexes come last, so they are created after the table exists, in later batches.
            AppendIndexes(sql, table, indexes);

            return sql.ToString();
        }
        /// <summary>
        /// Adds one GO batch for each column whose Comment is not empty, storing it as the
        /// MS_Description property on dbo.table.column. Single quotes are doubled so the N'...'
        /// literal stays intact; for example, it's becomes it''s.
        /// </summary>
        protected void AppendComments(StringBuilder sql, string table, params SqlColumn[] columns)
        {
            columns.ForEach(col => {

                if (col.Comment.IsNotEmpty())
                {
                    sql.AppendLine("GO");
                    sql.AppendLine();
                    sql.AppendLine("EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'" + col.Comment.Replace("'", "''") + "', @level0type=N'SCHEMA',@level0name=N'dbo', @level1type=N'TABLE',@level1name=N'" + table + "', @level2type=N'COLUMN',@level2name=N'" + col.Name + "'");
                }

            });
        }

        /// <summary>
        /// Adds a DF_{table}_{column} default constraint for each column whose DefValue has
        /// non-empty text. Char, VarChar and Text values are quoted as ('x'), the national types as
        /// (N'x'), and numeric, money and bit values as ((5)). Any other type leaves defVal empty,
        /// so no constraint is written for it.
        /// </summary>
        protected void AppendDefaults(StringBuilder sql, string table, params SqlColumn[] columns)
        {
            columns.ForEach(col => {

                if (col.DefValue != null && !string.IsNullOrEmpty(col.DefValue.ToString()))
                {
                    var defVal = string.Empty;

                    if (col.Type == DType.Char || col.Type == DType.VarChar || col.Type == DType.Text)
                    {
                        defVal = "('" + col.DefValue?.ToString().Replace("'", "''") + "')";
                    }
                    if (col.Type == DType.NChar || col.Type == DType.NVarChar || col.Type == DType.NText)
                    {
                        defVal = "(N'" + col.DefValue?.ToString().Replace("'", "''") + "')";
                    }
                    if (col.Type == DType.TinyInt
                        || col.Type == DType.SmallInt
                        || col.Type == DType.Int
                        || col.Type == DType.BigInt
                        || col.Type == DType.Numeric
                        || col.Type == DType.Money
                        || col.Type == DType.Bit)
                    {
                        // The value goes in unquoted, so its ToString text must already be a valid
                        // SQL literal.
                        defVal = "((" + col.DefValue?.ToString() + "))";
                    }

                    if (defVal.IsNotEmpty())
                    {
                        sql.AppendLine("GO");
                        sql.AppendLine();
                        // This constraint name is the one that AlterColumn and DropColumns look up
                        // before dropping.
                        sql.AppendLine("ALTER TABLE [dbo].[" + table + "] ADD  CONSTRAINT [DF_" + table + "_" + col.Name + "]  DEFAULT " + defVal + " FOR [" + col.Name + "]");
                    }
                }

            });
        }

        /// <summary>
        /// Writes the same index text as CreateIndex, but puts a GO batch before each index and
        /// ends with a newline after the closing parenthesis.
        /// </summary>
        private void AppendIndexes(StringBuilder sql, string table, SqlIndex[] indexes)
        {
            indexes.ForEach(idx => {

                sql.AppendLine("GO");
                sql.AppendLine();
                sql.AppendLine("CREATE " + (idx.IsUnique ? "UNIQUE " : "") + "NONCLUSTERED INDEX [" + idx.Name + "] ON [dbo].[" + table + "]");
                sql.AppendLine("(");

                for (var i = 0; i < idx.Columns.Count; i++)
                {
                    var indexCol = idx.Columns[i];
                    // Every column line gets ASC or DESC, and every line except the last gets a
                    // comma; for example, A descending and then B give '[A] DESC,' and '[B] ASC'.
                    sql.AppendLine("\t[" + indexCol.Name + "] " + (indexCol.IsDesc ? "DESC" : "ASC") + (i != idx.Columns.Count - 1 ? SP : ""));
                }

                sql.AppendLine(")");
            });
        }

        public string DropTable(string table)
        {
            return "DROP TABLE [" + table + "]";
        }

        /// <summary>
        /// Temporary-table version of the column-only CreateTable. Character columns get COLLATE
        /// DATABASE_DEFAULT so they take the current database's collation instead of tempdb's, and
        /// no comments or defaults are added.
        /// </summary>
        public string CreateTempTable(string table, params SqlColumn[] columns)
        {
            var sql = new StringBuilder();
            sql.AppendLine("CREATE TABLE [" + table + "](");

            for (var i = 0; i < columns.Length; i++)
            {
                sql.Append("    " + ToSqlWithCOLLATE(columns[i]));
                if (i != columns.Length - 1)
                {
                    sql.AppendLine(SP);
                }
                else
                {
                    sql.AppendLine();
                }
            }

            sql.AppendLine(")");

            return sql.ToString();
        }
        /// <summary>
        /// Temporary-table version with a clustered primary key. Like the regular version, it sets
        /// key columns to NOT NULL on the objects that were passed in.
        /// </summary>
        public string CreateTempTable(string table, SqlPrimaryKey pKey, params SqlColumn[] columns)
        {
            var sql = new StringBuilder();
            sql.AppendLine("CREATE TABLE [" + table + "](");

            foreach (var column in columns)
            {
                if (column.Name.In(pKey.Columns)) column.Nullable = false;
                sql.Append("    " + ToSqlWithCOLLATE(column));
                sql.AppendLine(SP);
            }

            sql.AppendLine("    CONSTRAINT [" + pKey.Name + "] PRIMARY KEY CLUSTERED");
            sql.AppendLine("    (");
            sql.AppendLine("        [" + string.Join("],[", pKey.Columns) + "]");
            sql.AppendLine("    )");
            sql.AppendLine(")");

            return sql.ToString();
        }

        /// <summary>
        /// For character types, puts COLLATE DATABASE_DEFAULT before the nullability clause; for
        /// example, '[Name] [NVarChar](50) NOT NULL' becomes '[Name] [NVarChar](50) COLLATE
        /// DATABASE_DEFAULT NOT NULL'.
        /// </summary>
        protected string ToSqlWithCOLLATE(SqlColumn column)
        {
            var str = ToSql(column);

            if (column.Type == DType.Char || column.Type == DType.VarChar || column.Type == DType.Text ||
                column.Type == DType.NChar || column.Type == DType.NVarChar || column.Type == DType.NText)
            {
                // NOT NULL is checked first, because replacing a bare NULL would otherwise produce
                // 'NOT COLLATE DATABASE_DEFAULT NULL'.
                if (str.EndsWith("NOT NULL"))
                {
                    str = str.Replace("NOT NULL", "COLLATE DATABASE_DEFAULT NOT NULL");
                }
                else
                {
                    str = str.Replace("NULL", "COLLATE DATABASE_DEFAULT NULL");
                }
            }

            return str;
        }

        /// <summary>
        /// Lists all columns in one ALTER TABLE ... ADD, separated by commas, then adds the comment
        /// and default batches for them.
        /// </summary>
        public string AddColumns(string table, params SqlColumn[] columns)
        {
            var sql = new StringBuilder();
            sql.AppendLine("ALTER TABLE [" + table + "] ADD");

            for (var i = 0; i < columns.Length; i++)
            {
                sql.Append("    " + ToSql(columns[i]));
                sql.AppendLine(i != columns.Length - 1 ? SP : string.Empty);
            }

            AppendComments(sql, table, columns);
            AppendDefaults(sql, table, columns);

            return sql.ToString();
        }

        /// <summary>
        /// Drops the column's DF_ default if present, alters the column, and drops any existing
        /// MS_Description. It then re-adds the comment and default from the new definition. The
        /// default is removed first because SQL Server refuses ALTER COLUMN while a default
        /// constraint depends on the column. The description is removed so that
        /// sp_addextendedproperty does not fail on a property that already exists.
        /// </summary>
        public string AlterColumn(string table, SqlColumn column)
        {
            var sql = new StringBuilder();
            // The IF EXISTS check turns the drop into a no-op when no default with this name
            // exists.
            sql.AppendLine("IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[DF_" + table + "_" + column.Name + "]') AND type = 'D')");
            sql.AppendLine("ALTER TABLE [" + table + "] DROP CONSTRAINT [DF_" + table + "_" + column.Name + "]");
            sql.AppendLine("GO");
            sql.AppendLine();
            sql.AppendLine("ALTER TABLE [" + table + "] ALTER COLUMN " + ToSql(column));
            sql.AppendLine("GO");
            sql.AppendLine();
            sql.AppendLine("IF EXISTS (SELECT * FROM sys.fn_listextendedproperty(N'MS_Description', N'SCHEMA', N'dbo', N'TABLE', N'" + table + "', N'COLUMN', N'" + column.Name + "'))");
            sql.AppendLine("EXEC sys.sp_dropextendedproperty @name=N'MS_Description', @level0type=N'SCHEMA', @level0name=N'dbo', @level1type=N'TABLE', @level1name=N'" + table + "', @level2type=N'COLUMN', @level2name=N'" + column.Name + "'");

            AppendComments(sql, table, column);
            AppendDefaults(sql, table, column);

            return sql.ToString();
        }

        /// <summary>
        /// Drops each column's DF_ default, if present, in its own batch. It then removes all the
        /// columns in one statement; for example, A and B give DROP COLUMN [A],[B].
        /// </summary>
        public string DropColumns(string table, params string[] columns)
        {
            var sql = new StringBuilder();

            foreach (var column in columns)
            {
                sql.AppendLine("IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[DF_" + table + "_" + column + "]') AND type = 'D')");
                sql.AppendLine("ALTER TABLE [" + table + "] DROP CONSTRAINT [DF_" + table + "_" + column + "]");
                sql.AppendLine("GO");
                sql.AppendLine();
            }

            sql.AppendLine("ALTER TABLE [" + table + "] DROP COLUMN [" + string.Join("],[", columns) + "]");

            return sql.ToString();
        }

        /// <summary>
        /// Writes one column definition: the bracketed name, the type, an optional
        /// IDENTITY(seed,increment), then NULL or NOT NULL. Type names come from DType's ToString,
        /// so the name of an enum member is written as the SQL type.
        /// </summary>
        protected string ToSql(SqlColumn column)
        {
            const string SP = " ";
            var builder = new System.Text.StringBuilder();
            builder.Append("[" + column.Name + "]" + SP);

            // Numeric and Money both become numeric(28,9), and Size is ignored.
            if (column.Type == DType.Numeric || column.Type == DType.Money)
            {
                builder.Append("[Numeric](28,9)");
            }
            else if (column.Type == DType.Char || column.Type == DType.NChar)
            {
                builder.Append(string.Format("[{0}]({1})", column.Type, column.Size));
            }
            else if (column.Type == DType.VarChar)
            {
                // Any size outside 1..8000, including 0 or a negative value, falls back to MAX;
                // for example, Size 10000 gives [VarChar](MAX).
                if (column.Size >= 1 && column.Size <= 8000)
                {
                    builder.Append(string.Format("[{0}]({1})", column.Type, column.Size));
                }
                else
                {
                    builder.Append(string.Format("[{0}](MAX)", column.Type));
                }
            }
            else if (column.Type == DType.NVarChar)
            {
                // The limit is 4000 because nvarchar stores two bytes per character.
                if (column.Size >= 1 && column.Size <= 4000)
                {
                    builder.Append(string.Format("[{0}]({1})", column.Type, column.Size));
                }
                else
                {
                    builder.Append(string.Format("[{0}](MAX)", column.Type));
                }
            }
            else if (column.Type == DType.VarBinary)
            {
                if (column.Size >= 1 && column.Size <= 8000)
                {
                    builder.Append(string.Format("[{0}]({1})", column.Type, column.Size));
                }
                else
                {
                    builder.Append(string.Format("[{0}](MAX)", column.Type));
                }
            }
            else
            {
                // All other types are written without a length, for example [Int].
                builder.Append(string.Format("[{0}]", column.Type));
            }

            if (column.Identity != null)
            {
                builder.Append(SP);
                builder.Append(string.Format("IDENTITY({0},{1})", column.Identity.Seed, column.Identity.Increment));
            }

            builder.Append(SP);
            // An identity column is always NOT NULL, whatever its Nullable value.
            builder.Append((column.Nullable && column.Identity is null) ? "NULL" : "NOT NULL");

            return builder.ToString();
        }

        /// <summary>
        /// Passes both names as quoted literals to sp_rename; RenameTable produces exactly the same
        /// text.
        /// </summary>
        public string RenamePKey(string oldName, string newName)
        {
            return "EXEC sp_rename '" + oldName + "', '" + newName + "'";
        }

        public string RenameTable(string oldName, string newName)
        {
            return "EXEC sp_rename '" + oldName + "', '" + newName + "'";
        }

        /// <summary>
        /// Counts the sys.objects rows whose id matches sqlName and whose type code belongs to
        /// sqlObj; for example, Function gives type in ('FN','TF').
        /// </summary>
        public string Count(string dbName, string sqlName, SqlObject sqlObj)
        {
            var listObj = GetListObjs(sqlObj);
            return "SELECT Count(*) FROM sys.objects WHERE object_id = OBJECT_ID('" + sqlName + "') AND type in (" + string.Join(",", listObj) + ")";
        }

        /// <summary>
        /// Maps an object kind to sys.objects type codes, already quoted for the IN list; Function
        /// covers both the scalar and the table-valued code. Any other kind throws WarnException.
        /// </summary>
        protected string[] GetListObjs(SqlObject sqlObj)
        {
            var listObj = new System.Collections.Generic.List<string>();
            if (sqlObj == SqlObject.Function)
            {
                listObj.Add("'FN'");
                listObj.Add("'TF'");
            }
            else if (sqlObj == SqlObject.Procedure)
            {
                listObj.Add("'P'");
            }
            else if (sqlObj == SqlObject.Table)
            {
                listObj.Add("'U'");
            }
            else if (sqlObj == SqlObject.View)
            {
                listObj.Add("'V'");
            }
            else
            {
                throw new WarnException(1060002, string.Format(R.G(106004001, ""), sqlObj));
            }
            return listObj.ToArray();
        }

        /// <summary>
        /// Wraps sql in two derived tables, numbers the rows by orderSql with ROW_NUMBER, and keeps
        /// the rows after the zero-based offset start. For example, start 20 and limit 10 keep
        /// RowNum 21..30. orderSql is the ORDER BY list without the keywords, and the result
        /// includes the extra RowNum column.
        /// </summary>
        public string Paging(string sql, string orderSql, int start, int limit)
        {
            return
            string.Format("Select S1.*\nFrom (\n\tSelect ROW_NUMBER() OVER (Order By {0}) RowNum, S0.*\n    From (\n\t    {1}\n    ) S0\n) S1\nWhere S1.RowNum > {2} And S1.RowNum <= {3}\nOrder By S1.RowNum", orderSql, sql, start, start + limit);
        }

        /// <summary>
        /// Joins the statements with newlines only; it adds no GO or semicolon.
        /// </summary>
        public string Combine(params string[] listAloneSqls)
        {
            return string.Join(System.Environment.NewLine, listAloneSqls);
        }

        /// <summary>
        /// Builds a single index statement with no leading GO and no trailing newline, so it can be
        /// run on its own.
        /// </summary>
        public string CreateIndex(string table, SqlIndex index)
        {
            var sql = new System.Text.StringBuilder();
            sql.AppendLine("CREATE " + (index.IsUnique ? "UNIQUE " : "") + "NONCLUSTERED INDEX [" + index.Name + "] ON [dbo].[" + table + "]");
            sql.AppendLine("(");

            for (var i = 0; i < index.Columns.Count; i++)
            {
                var indexCol = index.Columns[i];
                sql.AppendLine("\t[" + indexCol.Name + "] " + (indexCol.IsDesc ? "DESC" : "ASC") + (i != index.Columns.Count - 1 ? SP : ""));
            }

            sql.Append(")");

            return sql.ToString();
        }

        public string DropIndex(string table, string index)
        {
            return "DROP INDEX [" + index + "] ON [dbo].[" + table + "]";
        }

        /// <summary>
        /// Returns the table name unchanged.
        /// </summary>
        public string CalcTableName(string table)
        {
            return table;
        }
        #endregion
    }
}
