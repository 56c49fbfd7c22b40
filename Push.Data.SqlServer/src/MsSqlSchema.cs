/*
 * Builds SQL Server catalog queries for tables, columns and nonclustered indexes, and turns the
 * DataTables those queries return into schema objects. The class holds no state: a caller runs the
 * DbCommand from a Get method, then passes the result table to the matching To method. The pairs
 * are GetCommand with ToColumns, GetIndexCommand with ToIndexes, GetAllIndexCommand with
 * ToAllIndexes, and GetTablesCommand with ToTables. Each To method reads columns by the aliases
 * set in the SQL text, so renaming an alias in one place means renaming it in the other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Push.Data.SqlServer 
{
    using Push.Data.Query;
    public class MsSqlSchema : ISqlSchema
    {
        public DbProvider Provider => DbProvider.MsSql;

        public DbCommand GetCommand(string dbName)
        {
            DbCommand result = new DbCommand();
            // Lists every column of every table. Length halves the stored byte length for NChar
            // and NVarChar, which use two bytes per character, so nvarchar(50) reports 100 and
            // becomes 50. KeyOrdinal is non-null only for primary key columns. Rows are ordered by
            // table and then column_id.
            result.CommandText = @"Select TM.name TableName, TB.name FieldName, T0.name FieldType,
       (Case When TB0.length > 0 and T0.name in ('NChar','NVarChar') Then TB0.length / 2 else TB0.length end) Length, 
       T1.definition DefValue,T2.Value FieldDesc, 
       TB.is_identity IsIdentity, T3.ORDINAL_POSITION KeyOrdinal, TB.column_id Ordinal, TB.is_nullable
From sys.tables TM 
    left join sys.columns  TB on TM.object_id = TB.object_id
    left join syscolumns   TB0 on TB.object_id = TB0.id and TB.name = TB0.name
	left join sys.systypes T0 on TB.system_type_id = T0.XUserType
	left join sys.default_constraints T1 on TB.default_object_id = T1.object_id
	left join sys.extended_properties T2 on TM.object_id = T2.major_id and TB.column_id = T2.minor_id 
	Left Join (Select K.TABLE_NAME, K.COLUMN_NAME, K.ORDINAL_POSITION From INFORMATION_SCHEMA.KEY_COLUMN_USAGE K
	    Join INFORMATION_SCHEMA.TABLE_CONSTRAINTS C on K.CONSTRAINT_SCHEMA = C.CONSTRAINT_SCHEMA and K.CONSTRAINT_NAME = C.CONSTRAINT_NAME
	    Where C.CONSTRAINT_TYPE = 'PRIMARY KEY') T3 on TM.name = T3.TABLE_NAME and TB.name = T3.COLUMN_NAME
Order By TM.name, TB.column_id";
            return result;
        }
        public DbCommand GetCommand(string dbName, string tableName)
        {
            DbCommand result = new DbCommand();
            // The table name goes in as a parameter rather than being spliced into the SQL text.
            result.Parameters.Add(new DbParameter("@TableName", DType.String, tableName));
            // Same column query as the all-tables overload, but filtered to one table and ordered
            // only by column_id.
            result.CommandText = @"Select TM.name TableName, TB.name FieldName, T0.name FieldType,
       (Case When TB0.length > 0 and T0.name in ('NChar','NVarChar') Then TB0.length / 2 else TB0.length end) Length, 
       T1.definition DefValue,T2.Value FieldDesc, 
       TB.is_identity IsIdentity, T3.ORDINAL_POSITION KeyOrdinal, TB.column_id Ordinal, TB.is_nullable
From sys.tables TM 
    left join sys.columns  TB on TM.object_id = TB.object_id
    left join syscolumns   TB0 on TB.object_id = TB0.id and TB.name = TB0.name
	left join sys.systypes T0 on TB.system_type_id = T0.XUserType
	left join sys.default_constraints T1 on TB.default_object_id = T1.object_id
	left join sys.extended_properties T2 on TM.object_id = T2.major_id and TB.column_id = T2.minor_id 
	Left Join (Select K.TABLE_NAME, K.COLUMN_NAME, K.ORDINAL_POSITION From INFORMATION_SCHEMA.KEY_COLUMN_USAGE K
	    Join INFORMATION_SCHEMA.TABLE_CONSTRAINTS C on K.CONSTRAINT_SCHEMA = C.CONSTRAINT_SCHEMA and K.CONSTRAINT_NAME = C.CONSTRAINT_NAME
	    Where C.CONSTRAINT_TYPE = 'PRIMARY KEY') T3 on TM.name = T3.TABLE_NAME and TB.name = T3.COLUMN_NAME
Where TM.name = @TableName
Order By TB.column_id";
            return result;
        }
        /// <summary>
        /// Maps each result row to one column object, with no grouping or de-duplication.
        /// </summary>
        public SqlSchemaColumn[] ToColumns(DataTable dataTable)
        {
            List<SqlSchemaColumn> result = new List<SqlSchemaColumn>();
            foreach(DataRow row in dataTable.Rows)
            {
                var fieldType = VHelper.ToString(row["FieldType"]);
                var length = VHelper.ToInt(row["Length"]);
                // A negative length, such as the -1 that syscolumns reports for max types, is not
                // halved by the query and becomes int.MaxValue - 1 here.
                var column = new SqlSchemaColumn()
                {
                    TableName = VHelper.ToString(row["TableName"]),
                    ColumnName = VHelper.ToString(row["FieldName"]),
                    ColumnType = ToDType(fieldType),
                    Length = length < 0 ? int.MaxValue - 1 : length,
                    DefValue = GetDefValue(row["DefValue"]),
                    Description = VHelper.ToString(row["FieldDesc"]),
                    IsIdentity = VHelper.ToBool(row["IsIdentity"]),
                    IsKey = VHelper.ToNInt(row["KeyOrdinal"]) != null,
                    IsNullable = VHelper.ToBool(row["is_nullable"]),
                    Ordinal = VHelper.ToInt(row["Ordinal"])
                };
                // A string column with a negative raw length, for example nvarchar(max), is
                // reclassified as Text.
                if (column.ColumnType == DType.String && length < 0)
                {
                    column.ColumnType = DType.Text;
                }
                // Defaults are dropped for Image and Blob columns even when the catalog has one.
                if (column.ColumnType == DType.Image || column.ColumnType == DType.Blob)
                {
                    column.DefValue = null;
                }
                result.Add(column);
            }
            return result.ToArray();
        }
        /// <summary>
        /// Only numeric, datetime2 and date are mapped explicitly. Every other SQL type name is
        /// parsed by name into DType, so it must match a member name.
        /// </summary>
        protected DType ToDType(string fieldType)
        {
            if (fieldType.IsEqual("numeric"))
            {
                return DType.Double;
            }
            if (fieldType.IsEqual("datetime2"))
            {
                return DType.DateTime;
            }
            if (fieldType.IsEqual("date"))
            {
                return DType.DateTime;
            }
            return fieldType.ToEnum<DType>();
        }
        /// <summary>
        /// Strips the parentheses and quotes that SQL Server stores around default definitions.
        /// "(N'abc')" (length 8) gives Substring(3, 3) = "abc", "('abc')" gives "abc", and "((0))"
        /// gives "0". Any other shape, such as "(getdate())", returns null. A DBNull value formats
        /// to an empty string and also returns null.
        /// </summary>
        protected object GetDefValue(object defValue)
        {
            string dv = string.Format("{0}", defValue);
            if (dv.IsNotEmpty())
            {
                if (dv.StartsWith("(N'") && dv.EndsWith("')"))
                {
                    return dv.Substring(3, dv.Length - 5);
                }
                if (dv.StartsWith("('") && dv.EndsWith("')"))
                {
                    return dv.Substring(2, dv.Length - 4);
                }
                if (dv.StartsWith("((") && dv.EndsWith("))"))
                {
                    return dv.Substring(2, dv.Length - 4);
                }
            }
            return null;
        }
        /// <summary>
        /// Selects nonclustered, non-primary-key indexes of one table, which object_id resolves by
        /// name. Ordering by index_id and then index_column_id keeps each index's columns together
        /// and in key order.
        /// </summary>
        public DbCommand GetIndexCommand(string dbName, string tableName)
        {
            DbCommand result = new DbCommand();
            result.Parameters.Add(new DbParameter("@TableName", DType.String, tableName));
            result.CommandText = @"Select  TM.name IndexName, TM.is_unique IsUnique, 
        T1.name FieldName, T0.is_descending_key IsDesc
From sys.indexes TM
    Left join sys.index_columns T0 on TM.object_id = T0.object_id and TM.index_id = T0.index_id
    Left join sys.syscolumns    T1 on T0.object_id = T1.id and T0.column_id = T1.colid
Where TM.is_primary_key = 0 and TM.type_desc = 'NONCLUSTERED' and TM.object_id = object_id(@TableName)
Order By TM.index_id, T0.index_column_id";
            return result;
        }
        /// <summary>
        /// Same index query across all user tables (type 'U'). Ordering by table name first is what
        /// lets ToAllIndexes group rows in a single pass.
        /// </summary>
        public DbCommand GetAllIndexCommand(string dbName)
        {
            DbCommand result = new DbCommand();
            result.CommandText = @"Select  T2.name TableName, TM.name IndexName, TM.is_unique IsUnique, 
        T1.name FieldName, T0.is_descending_key IsDesc, T2.type, T2.type_desc
From sys.indexes TM
    Left join sys.index_columns T0 on TM.object_id = T0.object_id and TM.index_id = T0.index_id
    Left join sys.syscolumns    T1 on T0.object_id = T1.id and T0.column_id = T1.colid
    Left join sys.objects       T2 on T0.object_id = T2.object_id
Where TM.is_primary_key = 0 and TM.type_desc = 'NONCLUSTERED' and T2.type = 'U'
Order By T2.name, TM.index_id, T0.index_column_id";
            return result;
        }
        /// <summary>
        /// Folds the rows into indexes by name, so a two-column index yields one SqlIndex with two
        /// columns.
        /// </summary>
        public SqlIndex[] ToIndexes(DataTable dataTable)
        {
            List<SqlIndex> result = new List<SqlIndex>();
            foreach (DataRow row in dataTable.Rows)
            {
                AddIndexOrColumn(result, row);
            }
            return result.ToArray();
        }
        /// <summary>
        /// Starts a new list each time TableName differs from the previous row. This relies on the
        /// rows being sorted by table: a name that reappeared after another table would make
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, List<SqlIndex>> ToAllIndexes(DataTable dataTable)
        {
            string tableName = string.Empty;
            List<SqlIndex> indexes = new List<SqlIndex>();
            Dictionary<string, List<SqlIndex>> result = new Dictionary<string, List<SqlIndex>>();
            foreach (DataRow row in dataTable.Rows)
            {
                var v = VHelper.ToString(row["TableName"]);
                if (v != tableName)
                {
                    tableName = v;
                    indexes = new List<SqlIndex>();
                    result.Add(v, indexes);
                }
                AddIndexOrColumn(indexes, row);
            }
            return result;
        }
        /// <summary>
        /// Looks up the index by name in the given list and creates it on its first row, taking
        /// IsUnique from that row. Each row appends one column, so column order follows row order.
        /// </summary>
        protected void AddIndexOrColumn(List<SqlIndex> listIndexes, DataRow row)
        {
            var indexName = VHelper.ToString(row["IndexName"]);
            var fieldName = VHelper.ToString(row["FieldName"]);
            var isUnique = VHelper.ToBool(row["IsUnique"]);
            var isDesc = VHelper.ToBool(row["IsDesc"]);
            SqlIndex index = listIndexes.Find(x => x.Name.IsEqual(indexName));
            if (index == null)
            {
                index = new SqlIndex() { Name = indexName, IsUnique = isUnique };
                listIndexes.Add(index);
            }
            index.Columns.Add(new SqlIndexColumn() { Name = fieldName, IsDesc = isDesc });
        }
        /// <summary>
        /// Returns every table name, sorted alphabetically.
        /// </summary>
        public DbCommand GetTablesCommand(string dbName)
        {
            DbCommand result = new DbCommand()
            {
                CommandText = @"Select TM.[name] as TableName
From sys.tables TM
Order By TM.[name]"
            };
            return result;
        }
        /// <summary>
        /// Produces one name per row, in the order the query returned them.
        /// </summary>
        public string[] ToTables(DataTable dataTable)
        {
            List<string> result = new List<string>();
            foreach (DataRow row in dataTable.Rows)
            {
                string tableName = VHelper.ToString(row["TableName"]);
                result.Add(tableName);
            }
            return result.ToArray();
        }
    }
}
