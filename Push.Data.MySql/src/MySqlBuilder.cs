/*
 * Builds MySQL DDL and query text as plain strings. It covers creating tables and temporary
 * tables, adding, changing and dropping columns and indexes, counting objects in
 * INFORMATION_SCHEMA, and wrapping a query for paging. Every column definition goes through ToSql,
 * which maps a DType to a MySQL type and appends auto-increment, nullability, default and comment
 * clauses. The primary-key overloads of CreateTable and CreateTempTable set Nullable to false on
 * the caller's own SqlColumn objects for key columns, so callers see that change afterwards.
 * Nothing is executed here; callers run the returned text.
 */
using System.Linq;
using System.Text;
using Push.Data.Query;
using Push.Core;
using System;
namespace Push.Data.MySql {
    public class MySqlBuilder: ISqlBuilder {
        /// <summary>
        /// ToSql declares its own local SP holding a single space, which hides this field inside
        /// that method.
        /// </summary>
        private const string SP = ",";
        #region ISqlBuilder 成员
        public DbProvider Provider {
            get { return DbProvider.MySql; }
        }
        /// <summary>
        /// Each column but the last is followed by a comma and a newline, and the last by only a
        /// newline, so no comma comes before the closing parenthesis. With columns a and b the body
        /// is a comma line, then b, then ");". An empty array gives a table with no column lines.
        /// </summary>
        public string CreateTable(string table, params SqlColumn[] columns) {
            var sql = new StringBuilder();
            sql.AppendLine("CREATE TABLE `" + table + "`(");
            for (int i = 0; i < columns.Length; i++) {
                sql.Append("    " + ToSql(columns[i]));
                if (i != columns.Length - 1)
                    sql.AppendLine(",");
                else
                    sql.AppendLine();
            }
            sql.Append(");");
            return sql.ToString();
        }
        /// <summary>
        /// Every column line ends with a comma because the PRIMARY KEY clause always follows it.
        /// Key membership is tested with In against pKey.Columns, and matching columns are made NOT
        /// NULL by changing the passed-in SqlColumn.
        /// </summary>
        public string CreateTable(string table, SqlPrimaryKey pKey, params SqlColumn[] columns) {
            var sql = new StringBuilder();
            sql.AppendLine("CREATE TABLE `" + table + "`(");
            foreach (var column in columns) {
                if (column.Name.In(pKey.Columns))
                    column.Nullable = false;
                sql.Append("    " + ToSql(column));
                sql.AppendLine(",");
            }
            // Key names are joined with backtick, comma, backtick inside the outer backticks, so
            // Id and Code give PRIMARY KEY(`Id`,`Code`).
            sql.AppendLine("    PRIMARY KEY(`" + string.Join("`,`", pKey.Columns) + "`)");
            sql.Append(");");
            return sql.ToString();
        }
        public string CreateTable(string table, SqlPrimaryKey pKey, SqlColumn[] columns, params SqlIndex[] indexes) {
            var sql = new StringBuilder();
            sql.AppendLine("CREATE TABLE `" + table + "`(");
            foreach (var column in columns) {
                if (column.Name.In(pKey.Columns))
                    column.Nullable = false;
                sql.Append("    " + ToSql(column));
                sql.AppendLine(",");
            }
            sql.Append("    PRIMARY KEY(`" + string.Join("`,`", pKey.Columns) + "`)");
            // The comma after the PRIMARY KEY clause is written only when index lines follow. With
            // an empty index array the key clause stays last and gets just a line break.
            sql.AppendLine(indexes.Length > 0 ? "," : string.Empty);

            AppendIndexes(sql, table, indexes);
            sql.Append(");");
            return sql.ToString();
        }

        /// <summary>
        /// Writes one KEY or UNIQUE KEY line per index inside a CREATE TABLE body, with backticked
        /// column names and DESC for descending columns. Commas separate columns and index lines
        /// except after the last of each. The caller writes the comma before the first index.
        /// </summary>
        private void AppendIndexes(StringBuilder sql, string table, SqlIndex[] indexes) {
            for (int i = 0; i < indexes.Length; i++) {
                var index = indexes[i];
                sql.Append("    " + (index.IsUnique ? "UNIQUE " : string.Empty) + "KEY `" + index.Name + "`  ");
                sql.Append("(");
                for (int j = 0; j < index.Columns.Count; j++) {
                    var column = index.Columns[j];
                    sql.Append("`" + column.Name + "`" + (column.IsDesc ? " DESC" : string.Empty) + (j != index.Columns.Count - 1 ? ", " : ""));
                }
                sql.Append(")");
                sql.AppendLine(i != indexes.Length - 1 ? "," : string.Empty);
            }
        }

        public string DropTable(string table) {
            table = CalcTableName(table);
            return "DROP TABLE `" + table + "`;";
        }

        /// <summary>
        /// A leading # is replaced by the prefix Tmp_, so #Orders becomes Tmp_Orders. Any other
        /// name is returned unchanged, and a null name throws when StartsWith is called.
        /// </summary>
        public string CalcTableName(string table) {
            if (table.StartsWith("#")) {
                table = "Tmp_" + table.Substring(1);
            }
            return table;
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="table">名称,如果名称以#开始的,便会自动转化为临时表.</param>
        /// <param name="columns">列</param>
        /// <returns>创建临时表的sql</returns>
        public string CreateTempTable(string table, params SqlColumn[] columns) {
            table = CalcTableName(table);
            var sql = new StringBuilder();
            // Any existing temporary table with that name is dropped first, so the script can run
            // again in the same session. The primary-key overload below emits no such drop.
            sql.AppendLine("DROP TEMPORARY TABLE IF EXISTS `" + table + "`;");
            sql.AppendLine("CREATE TEMPORARY TABLE `" + table + "`(");
            for (int i = 0; i < columns.Length; i++) {
                sql.Append("    " + ToSql(columns[i]));
                if (i != columns.Length - 1)
                    sql.AppendLine(",");
                else
                    sql.AppendLine();
            }
            sql.Append(");");
            return sql.ToString();
        }
        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="table">名称,如果名称以#开始的,便会自动转化为临时表.</param>
        /// <param name="columns">列</param>
        /// <returns>创建临时表的sql</returns>
        public string CreateTempTable(string table, SqlPrimaryKey pKey, params SqlColumn[] columns) {
            // Uses the same name mapping and key handling as the keyed CreateTable, but emits
            // CREATE TEMPORARY TABLE.
            table = CalcTableName(table);
            var sql = new StringBuilder();
            sql.AppendLine("CREATE TEMPORARY TABLE `" + table + "`(");
            foreach (var column in columns) {
                if (column.Name.In(pKey.Columns))
                    column.Nullable = false;
                sql.Append("    " + ToSql(column));
                sql.AppendLine(",");
            }
            sql.AppendLine("    PRIMARY KEY(`" + string.Join("`,`", pKey.Columns) + "`)");
            sql.Append(");");
            return sql.ToString();
        }

        /// <summary>
        /// Emits one ALTER TABLE ... ADD statement per column, each ending in a semicolon and
        /// separated by newlines. An empty array returns an empty string.
        /// </summary>
        public string AddColumns(string table, params SqlColumn[] columns) {
            var sql = new StringBuilder();
            for (int i = 0; i < columns.Length; i++) {
                if (i != 0) sql.AppendLine();
                sql.Append("ALTER TABLE `" + table + "` ADD " + ToSql(columns[i]) + ";");
            }
            return sql.ToString();
        }

        public string AlterColumn(string table, SqlColumn column) {
            return "ALTER TABLE `" + table + "` MODIFY " + ToSql(column) + ";";
        }
        /// <summary>
        /// Emits one ALTER TABLE ... DROP statement per name, newline-separated. An empty array
        /// returns an empty string.
        /// </summary>
        public string DropColumns(string table, params string[] columns) {
            var sql = new StringBuilder();
            for (int i = 0; i < columns.Length; i++) {
                if (i != 0) sql.AppendLine();
                sql.Append("ALTER TABLE `" + table + "` DROP `" + columns[i] + "`;");
            }
            return sql.ToString();
        }

        /// <summary>
        /// Renders one column definition as the backticked name, the MySQL type, optional
        /// AUTO_INCREMENT, NULL or NOT NULL, an optional DEFAULT and an optional COMMENT, joined by
        /// single spaces.
        /// </summary>
        protected string ToSql(SqlColumn column) {
            const string SP = " ";
            var sql = new StringBuilder();
            sql.Append("`" + column.Name + "`");
            sql.Append(SP);
            // Decimal and Money always become Decimal(28,9), whatever the column's Size.
            if (column.Type == DType.Decimal || column.Type == DType.Money)
                sql.Append("Decimal(28,9)");
            else if (column.Type == DType.Char || column.Type == DType.NChar)
                sql.Append(string.Format("Char({0})", column.Size));
            else if (column.Type == DType.VarChar || column.Type == DType.NVarChar) {
                // A negative size or one above 8000 gives LongText. For example, Size -1 or 10000
                // gives LongText, and Size 50 gives VarChar(50).
                if (column.Size < 0 || column.Size > 8000) {
                    sql.Append("LongText");
                } else
                    sql.Append(string.Format("VarChar({0})", column.Size));
            } else if (column.Type == DType.VarBinary)
                sql.Append(string.Format("Blob({0})", column.Size));
            // mysql 没有对长度进行限制,所以不能用XXText(XXX)
            else if (column.Type == DType.XMLText || column.Type == DType.Text) sql.Append("LongText");
            else if (column.Type == DType.Image) sql.Append("LongBlob");
            else sql.Append(string.Format("{0}", column.Type));

            // Only seed 1 with increment 1 is accepted. Any other identity settings throw a
            // WarnException instead of producing SQL.
            if (column.Identity != null) {
                if (column.Identity.Seed != 1 || column.Identity.Increment != 1)
                    throw new WarnException(1350001, R.G(135001001, ""));
                sql.Append(SP);
                sql.Append("AUTO_INCREMENT");
            }

            sql.Append(SP);
            // An identity column is always NOT NULL, even when Nullable is true.
            sql.Append((column.Nullable && column.Identity == null) ? "NULL" : "NOT NULL");

            // A default is written only when DefValue is non-null and its string form is
            // non-empty. It is assigned to a value object of the column's type, and no DEFAULT
            // clause is emitted if the value read back is DBNull.Value.
            if (column.DefValue != null && !string.IsNullOrEmpty(column.DefValue.ToString())) {
                var valDefVal = DHelper.NewVal(column.Type);
                valDefVal.Value = column.DefValue;
                if (valDefVal.Value != DBNull.Value) {
                    sql.Append(SP);
                    sql.Append("DEFAULT" + SP + valDefVal.ToSqlString());
                }
            }

            if (column.Comment.IsNotEmpty()) {
                var val = DHelper.NewVal(DType.VarChar);
                val.Value = column.Comment;
                sql.Append(SP);
                // Backslashes in the quoted comment are doubled after ToSqlString, because MySQL
                // string literals treat a backslash as an escape character.
                sql.Append("COMMENT" + SP + val.ToSqlString().Replace("\\", "\\\\"));
            }

            return sql.ToString();
        }

        /// <summary>
        /// 修改主键名称
        /// </summary>
        /// <param name="oldName">旧名称</param>
        /// <param name="newName">新名称</param>
        /// <returns></returns>
        public string RenamePKey(string oldName, string newName) {
            return string.Empty;
        }

        /// <summary>
        /// 修改表名称
        /// </summary>
        /// <param name="oldName">旧名称</param>
        /// <param name="newName">新名称</param>
        /// <returns></returns>
        public string RenameTable(string oldName, string newName) {
            return "ALTER TABLE `" + oldName + "` RENAME TO `" + newName + "`;";
        }

        /// <summary>
        /// 统计 在sql 里面,如果返回1,就表示存在,返回0就表示不存在
        /// </summary>
        /// <param name="dbName">数据库 名称</param>
        /// <param name="sqlName">名称</param>
        /// <param name="sqlObj">对象类型</param>
        /// <returns></returns>
        public string Count(string dbName, string sqlName, SqlObject sqlObj) {
            // Both names are escaped before they go inside single-quoted literals, so a'b becomes
            // a''b and each backslash is doubled.
            dbName = EscapeLiteral(dbName);
            sqlName = EscapeLiteral(sqlName);
            // Each supported SqlObject queries its own INFORMATION_SCHEMA view. Procedures and
            // functions share ROUTINES and are told apart by Routine_Type, and any other SqlObject
            // throws a WarnException.
            if (sqlObj == SqlObject.Table)
                return @"SELECT Count(*) FROM INFORMATION_SCHEMA.TABLES Where Table_Schema = '" + dbName + "' and Table_Name = '" + sqlName + "'";
            else if (sqlObj == SqlObject.View)
                return @"SELECT Count(*) FROM INFORMATION_SCHEMA.VIEWS Where Table_Schema = '" + dbName + "' and Table_Name = '" + sqlName + "'";
            else if (sqlObj == SqlObject.Sp)
                return @"SELECT Count(*) FROM INFORMATION_SCHEMA.ROUTINES Where Routine_Schema = '" + dbName + "' and Routine_Name = '" + sqlName + "' and Routine_Type = 'PROCEDURE'";
            else if (sqlObj == SqlObject.Function)
                return @"SELECT Count(*) FROM INFORMATION_SCHEMA.ROUTINES Where Routine_Schema = '" + dbName + "' and Routine_Name = '" + sqlName + "' and Routine_Type = 'FUNCTION'";
            else
                throw new WarnException(1060002, string.Format(R.G(106004001, ""), sqlObj));
        }

        private static string EscapeLiteral(string value) {
            // A null value is returned as null rather than escaped.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 分页 一定带上排序,否则无意义
        /// </summary>
        /// <param name="sql">要分页的SQL</param>
        /// <param name="orderSql">排序SQL</param>
        /// <param name="start">起始值</param>
        /// <param name="limit">要取的数量</param>
        /// <returns>分页后生成的SQL</returns>
        public string Paging(string sql, string orderSql, int start, int limit) {
            // Wraps the query as derived table S0, orders it by orderSql and applies LIMIT and
            // then OFFSET. The arguments are placed in the opposite order to the parameters, so
            // start 20 with limit 10 gives LIMIT 10 OFFSET 20, which returns rows 21 to 30.
            return string.Format(@"Select S0.*
From (
    {0}
) S0
Order By {1}
LIMIT {2} OFFSET {3}", sql, orderSql, limit, start);
        }

        public string Combine(params string[] listAloneSqls) {
            var c = ";";
            // Joins the statements with a semicolon and a newline and adds a final semicolon, so A
            // and B give "A;", a newline, then "B;". An input that already ends in a semicolon
            // gets a second one.
            return string.Join(c + Environment.NewLine, listAloneSqls) + c;
        }

        public string CreateIndex(string table, SqlIndex index) {
            var sql = new StringBuilder();
            // Unlike AppendIndexes, this produces a standalone ALTER TABLE ... ADD INDEX
            // statement, with no trailing semicolon.
            sql.Append("ALTER TABLE `" + table + "` ADD " + (index.IsUnique ? "UNIQUE " : "") + " INDEX `" + index.Name + "`");
            sql.Append("(");
            for (int i = 0; i < index.Columns.Count; i++) {
                var column = index.Columns[i];
                sql.Append("`" + column.Name + "`" + (column.IsDesc ? " DESC" : string.Empty) + (i != index.Columns.Count - 1 ? ", " : ""));
            }
            sql.Append(")");
            return sql.ToString();
        }
        /// <summary>
        /// <para>生成删除索引脚本</para>
        /// remark:生成删除索引脚本,需要指定表名,因为mysql中是基于表来创建或删除的.
        /// </summary>
        /// <param name="index">索引</param>
        /// <param name="table">表</param>
        public string DropIndex(string table, string index) {
            // No trailing semicolon is added here, unlike DropTable.
            return "DROP INDEX `" + index + "` ON `" + table + "`";
        }
    }
        #endregion
    }
