/*
 * Reads MySQL schema metadata from INFORMATION_SCHEMA in two steps. The Get*Command methods build
 * DbCommand objects that take the database and table names as parameters, and once a caller runs
 * them, the matching To* method turns the DataTable into column, index or table-name arrays. The
 * converters read fields by the aliases the queries assign, so each query and its converter must
 * keep the same names. Index rows are merged by index name, and ToAllIndexes also groups them by
 * table, relying on the ORDER BY in the queries. The PRIMARY index is excluded from both index
 * queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Push.Core;
using Push.Data.Query;

namespace Push.Data.MySql {
    public class MySqlSchema : Push.Data.Query.ISqlSchema {
        public DbProvider Provider { get { return DbProvider.MySql; } }

        public DbCommand GetCommand(string dbName) {
            var command = new DbCommand();
            command.Parameters.Add(new DbParameter("@DbName", DType.VarChar, dbName));
            // Flag columns are computed as 1 or 0 in SQL so that ToColumns can compare them with
            // 1. Rows cover every table in the schema, ordered by table and then by column
            // position.
            command.CommandText =
@"SELECT TM.Table_Name TableName, TM.Column_Name FieldName, TM.Data_Type FieldType, 
       TM.Character_Maximum_Length Length, TM.Column_Default DefValue, TM.Column_Comment FieldDesc,
       Case When TM.Extra = 'auto_increment' Then 1 else 0 end IsIdentity,
	   Case When TM.Column_Key = 'PRI' Then 1 else 0 end IsKey,
	   Case When TM.Is_Nullable = 'YES' Then 1 else 0 end Is_Nullable,
       TM.Ordinal_Position Ordinal
FROM INFORMATION_SCHEMA.Columns TM
Where TM.Table_Schema = @DbName
Order By TM.Table_Name, TM.Ordinal_Position";
            return command;
        }

        public DbCommand GetCommand(string dbName, string tableName) {
            var command = new DbCommand();
            command.Parameters.Add(new DbParameter("@DbName", DType.VarChar, dbName));
            command.Parameters.Add(new DbParameter("@TableName", DType.VarChar, tableName));
            command.CommandText =
@"SELECT TM.Table_Name TableName, TM.Column_Name FieldName, TM.Data_Type FieldType, 
       TM.Character_Maximum_Length Length, TM.Column_Default DefValue, TM.Column_Comment FieldDesc,
       Case When TM.Extra = 'auto_increment' Then 1 else 0 end IsIdentity,
	   Case When TM.Column_Key = 'PRI' Then 1 else 0 end IsKey,
	   Case When TM.Is_Nullable = 'YES' Then 1 else 0 end Is_Nullable,
       TM.Ordinal_Position Ordinal
FROM INFORMATION_SCHEMA.Columns TM
Where TM.Table_Schema = @DbName and TM.Table_Name = @TableName
Order By TM.Ordinal_Position";
            return command;
        }

        /// <summary>
        /// Produces one SqlSchemaColumn per row, in row order, and an empty table gives an empty
        /// array.
        /// </summary>
        public SqlSchemaColumn[] ToColumns(DataTable dataTable) {
            var columns = new List<SqlSchemaColumn>();
            foreach (DataRow row in dataTable.Rows) {
                var fieldType = VHelper.ToString(row["FieldType"]);
                var columnType = ToDType(fieldType);
                var defVal = VHelper.ToString(row["DefValue"]);
                // Decimal and Money defaults are reformatted with at most nine decimal places and
                // no trailing zeros, matching the Decimal(28,9) used by MySqlBuilder. For example,
                // a stored 1.500000000 becomes 1.5.
                if ((columnType == DType.Decimal || columnType == DType.Money) && row["DefValue"] != DBNull.Value) {//不处理日期时间了,提交一次数据之后就会自动管理了.
                    defVal = string.Format("{0:0.#########}", row["DefValue"].ToDecimal());
                }
                // Defaults of VarBinary and Image columns are dropped entirely.
                if (columnType == DType.VarBinary || columnType == DType.Image)
                    defVal = null;
                columns.Add(new SqlSchemaColumn() {
                    TableName = VHelper.ToString(row["TableName"]),
                    ColumnName = VHelper.ToString(row["FieldName"]),
                    ColumnType = columnType,
                    Length = (int)row["Length"].ToLong(),
                    DefValue = defVal,
                    Description = VHelper.ToString(row["FieldDesc"]),
                    IsIdentity = row["IsIdentity"].ToInt() == 1,
                    IsKey = row["IsKey"].ToInt() == 1,
                    IsNullable = row["Is_Nullable"].ToInt() == 1,
                    Ordinal = row["Ordinal"].ToInt()
                });
            }
            return columns.ToArray();
        }

        /// <summary>
        /// Maps a few MySQL type names directly, such as date to DateTime and longblob to Image,
        /// and converts any other name with ToEnum&lt;DType&gt;.
        /// </summary>
        protected DType ToDType(string fieldType) {
            if (fieldType.IsEqual("longtext")) return DType.Text;
            else if (fieldType.IsEqual("blob")) return DType.VarBinary;
            else if (fieldType.IsEqual("tinyblob")) return DType.VarBinary;
            else if (fieldType.IsEqual("longblob")) return DType.Image;
            else if (fieldType.IsEqual("varchar")) return DType.VarChar;
            else if (fieldType.IsEqual("date")) return DType.DateTime;
            return fieldType.ToEnum<DType>();
        }

        public DbCommand GetIndexCommand(string dbName, string tableName) {
            var command = new DbCommand();
            command.Parameters.Add(new DbParameter("@DbName", DType.VarChar, dbName));
            command.Parameters.Add(new DbParameter("@TableName", DType.VarChar, tableName));
            // Non_Unique and Collation are returned raw, and AddIndexOrColumn interprets them.
            // Ordering by Seq_In_Index adds each index's columns in key order.
            command.CommandText =
@"SELECT TM.Index_Name  IndexName, TM.Non_Unique IsNotUnique, 
       TM.Column_Name FieldName, TM.Collation SortID
FROM INFORMATION_SCHEMA.STATISTICS TM
Where TM.Table_Schema = @DbName and TM.Table_Name = @TableName and TM.Index_Name <> 'PRIMARY'
Order By TM.Index_Name, TM.Seq_In_Index;";
            return command;
        }

        public DbCommand GetAllIndexCommand(string dbName) {
            var command = new DbCommand();
            command.Parameters.Add(new DbParameter("@DbName", DType.VarChar, dbName));
            command.CommandText =
@"SELECT TM.Table_Name TableName, TM.Index_Name  IndexName, TM.Non_Unique IsNotUnique, 
       TM.Column_Name FieldName, TM.Collation SortID
FROM INFORMATION_SCHEMA.STATISTICS TM
Where TM.Table_Schema = @DbName and TM.Index_Name <> 'PRIMARY'
Order By TM.Table_Name, TM.Index_Name, TM.Seq_In_Index;";
            return command;
        }

        /// <summary>
        /// Rows with the same index name are merged into one SqlIndex, which gets one column per
        /// row.
        /// </summary>
        public SqlIndex[] ToIndexes(DataTable dataTable) {
            var listIndexes = new List<SqlIndex>();
            foreach (DataRow row in dataTable.Rows) {
                AddIndexOrColumn(listIndexes, row);
            }
            return listIndexes.ToArray();
        }

        /// <summary>
        /// 转成换为Index集合,前面要按照TableName, IndexName的顺序排序好输出
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        public Dictionary<string, List<SqlIndex>> ToAllIndexes(DataTable dataTable) {
            // Because tableName starts empty, the first row opens a new group whenever its table
            // name is non-empty.
            var tableName = string.Empty;
            var listIndexes = new List<SqlIndex>();
            var dicIndexes = new Dictionary<string, List<SqlIndex>>();
            foreach (DataRow row in dataTable.Rows) {
                var currentTable = VHelper.ToString(row["TableName"]);
                // A new list starts whenever the table name changes, so rows must arrive grouped
                // by table. If a table's rows reappear after another table's, Dictionary.Add
                // throws on the duplicate key.
                if (currentTable != tableName) {
                    tableName = currentTable;
                    listIndexes = new List<SqlIndex>();
                    dicIndexes.Add(currentTable, listIndexes);
                }
                AddIndexOrColumn(listIndexes, row);
            }
            return dicIndexes;
        }

        protected void AddIndexOrColumn(List<SqlIndex> listIndexes, DataRow row) {
            var indexName = VHelper.ToString(row["IndexName"]);
            var fieldName = VHelper.ToString(row["FieldName"]);
            var isUnique = row["IsNotUnique"].ToBool();
            var sortID = VHelper.ToString(row["SortID"]);
            // Looks for an index of that name already in the current list, so a row for a known
            // index adds a column to it instead of creating a new index.
            var index = listIndexes.Find((x) => { return x.Name.IsEqual(indexName); });
            if (index == null) {
                // The value read from IsNotUnique is negated here, so a Non_Unique of 0 gives
                // IsUnique true.
                index = new SqlIndex() { Name = indexName, IsUnique = !isUnique };
                listIndexes.Add(index);
            }
            // A collation of D marks a descending column, and any other value gives ascending.
            index.Columns.Add(new SqlIndexColumn() { Name = fieldName, IsDesc = sortID.IsEqual("D") });
        }

        public DbCommand GetTablesCommand(string dbName) {
            var command = new DbCommand();
            command.Parameters.Add(new DbParameter("@DbName", DType.VarChar, dbName));
            // Only base tables are listed; views are filtered out by Table_Type.
            command.CommandText =
@"SELECT TM.TABLE_NAME TableName
FROM INFORMATION_SCHEMA.TABLES TM
WHERE TM.TABLE_SCHEMA = @DbName and TM.Table_Type = 'BASE TABLE'
Order By TM.TABLE_NAME";
            return command;
        }

        /// <summary>
        /// Returns the names in row order, which the query sorts by table name.
        /// </summary>
        public string[] ToTables(DataTable dataTable) {
            var listTables = new List<string>();
            foreach (DataRow row in dataTable.Rows) {
                var tableName = VHelper.ToString(row["TableName"]);
                listTables.Add(tableName);
            }
            return listTables.ToArray();
        }
    }

}
