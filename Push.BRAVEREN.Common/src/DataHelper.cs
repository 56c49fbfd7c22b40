/*
 * Copies data in both directions between ADO.NET DataTables or DataRows and typed objects,
 * including RecordInfo records held in RecordTable collections. Reading matches columns to record
 * schema fields and to public properties by name. It first creates one object per row, then fills
 * the objects one column at a time through the private SetRecordValue and SetPropValue overloads,
 * which pass each cell through VHelper.ToVal. Writing runs the other way: BuildDataTable lays out
 * columns from a DbTable definition, FillDataTable copies record values into new rows, and
 * ToBulkCopy chains the two. Columns, fields or properties that have no counterpart are skipped
 * without raising an error.
 */
using Push.Core;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.SqlServer;
using Push.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Push.BRAVEREN.Common
{
    public static class DataHelper
    {
        /// <summary>
        /// Creates one T per row up front so that SetPropValue can fill a whole column at a time by
        /// row index. Columns whose name matches no property are then copied, with DBNull turned
        /// into null, into a new ExData dictionary when T is an ExtensionInfo; for any other T they
        /// are ignored.
        /// </summary>
        public static T[] ToList<T>(DataTable dataTable) where T:new()
        {
            List<T> listInfo = new List<T>();
            foreach (DataRow row in dataTable.Rows)
            {
                listInfo.Add(new T());
            }
            // Starts as every column name, and each property name is removed from it, so what
            // remains are the columns no property name covers.
            HashSet<string> colNames = new HashSet<string>();
            foreach (DataColumn col in dataTable.Columns)
            {
                colNames.Add(col.ColumnName);
            }
            PropertyInfo[] props = typeof(T).GetProperties();

            for (int i = 0; i < props.Length; i++)
            {
                PropertyInfo prop = props[i];

                SetPropValue<T>(dataTable, listInfo, prop);
                if (colNames.Contains(prop.Name))
                {
                    colNames.Remove(prop.Name);
                }
            }
            if (colNames.Count > 0)
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    T info = listInfo[i];
                    // ExData is replaced for each row, so earlier contents are lost. For example,
                    // columns Id, Name and Note over a T with properties Id and Name give ExData a
                    // single entry, Note, holding that row's value.
                    if (info is ExtensionInfo exInfo)
                    {
                        exInfo.ExData = new Dictionary<string, object>();
                        colNames.ForEach(col =>
                        {
                            var value = dataTable.Rows[i][col];
                            exInfo.ExData.Add(col, value == DBNull.Value ? null : value);
                        });
                    }
                }
            }
            return listInfo.ToArray();
        }

        /// <summary>
        /// Narrows T's schema to the fields that have a matching column, so the returned table's
        /// schema describes only what was loaded. For example, a schema of Id, Name and Memo over a
        /// DataTable holding only Id and Name yields a two-field schema.
        /// </summary>
        public static RecordTable<T> ToTable<T>(DataTable dataTable) where T : RecordInfo
        {
            RecordSchema tmpSchema = InfoCreater.BuildSchema(typeof(T));
            List<RecordField> listFields = new List<RecordField>();
            tmpSchema.ForEach((RecordField f) =>
            {
                if (dataTable.Columns.Contains(f.Name))
                {
                    listFields.Add(f);
                }
            });
            RecordSchema schema = new RecordSchema(listFields.ToArray());
            RecordTable<T> table = new RecordTable<T>(schema);
            // Rows are created first because SetRecordValue and SetPropValue address records by
            // the same index as the DataTable rows.
            foreach (DataRow row in dataTable.Rows)
            {
                table.Add(table.NewInfo());
            }
            for (int i = 0; i < schema.Count; i++)
            {
                SetRecordValue<T>(dataTable, table, i);
            }
            PropertyInfo[] props = typeof(T).GetProperties();
            for (int i = 0; i < props.Length; i++)
            {
                PropertyInfo prop = props[i];
                // Properties backed by fields in the narrowed schema were already set through the
                // record; any other writable property can still pick up a column directly.
                if (!schema.Exists(prop.Name))
                {
                    SetPropValue<T>(dataTable, table, prop);
                }
            }
            return table;
        }

        /// <summary>
        /// Works like ToTable but keeps T's full schema. Fields with no matching column are skipped
        /// by SetRecordValue and keep whatever value NewInfo gave them.
        /// </summary>
        public static RecordTable<T> ToFullFieldsTable<T>(DataTable dataTable) where T : RecordInfo
        {
            RecordSchema schema = InfoCreater.BuildSchema(typeof(T));
            RecordTable<T> table = new RecordTable<T>(schema);
            foreach (DataRow row in dataTable.Rows)
            {
                table.Add(table.NewInfo());
            }
            for (int i = 0; i < schema.Count; i++)
            {
                SetRecordValue<T>(dataTable, table, i);
            }
            PropertyInfo[] props = typeof(T).GetProperties();
            for (int i = 0; i < props.Length; i++)
            {
                PropertyInfo prop = props[i];
                if (!schema.Exists(prop.Name))
                {
                    SetPropValue<T>(dataTable, table, prop);
                }
            }
            return table;
        }

        /// <summary>
        /// Returns without doing anything for read-only properties, indexers and properties with no
        /// column. infoList must hold at least as many items as the DataTable has rows, because
        /// items are addressed by row index.
        /// </summary>
        private static void SetPropValue<T>(DataTable dataTable, IList<T> infoList, PropertyInfo prop)
        {
            if (!prop.CanWrite)
            {
                return;
            }
            if (prop.GetIndexParameters().Length > 0)
            {
                return;
            }

            int cIndex = dataTable.Columns.IndexOf(prop.Name);
            if (cIndex == -1)
            {
                return;
            }

            // The property type is mapped once here, outside the loop, and reused for every row.
            VType vType = VHelper.ToType(prop.PropertyType);
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                object val = dataTable.Rows[i][cIndex];
                val = VHelper.ToVal(vType, val);
                prop.SetValue(infoList[i], val, null);
            }
        }

        /// <summary>
        /// Fills one schema field across all rows, writing the value into each record by field
        /// name.
        /// </summary>
        private static void SetRecordValue<T>(DataTable dataTable, RecordTable<T> recordTable, int fieldIndex) where T : RecordInfo
        {
            RecordField field = recordTable.Schema[fieldIndex];
            int cIndex = dataTable.Columns.IndexOf(field.Name);
            if (cIndex == -1)
            {
                return;
            }
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                object val = dataTable.Rows[i][cIndex];
                val = VHelper.ToVal(field.Type, val);
                // A converted null is replaced with VHelper.GetNotNullDefault for the field type
                // when the field does not allow null, so such fields never receive null from this
                // method.
                if (val == null && !field.Properties.CanNull)
                {
                    val = VHelper.GetNotNullDefault(field.Type);
                }
                recordTable[i][field.Name] = val;
            }
        }

        /// <summary>
        /// For a RecordInfo type, T needs a public constructor that takes a RecordSchema, and the
        /// record gets a schema narrowed to the row's columns, as in ToTable. Any other T needs a
        /// parameterless constructor and is filled only through its writable properties.
        /// </summary>
        public static T ToInfo<T>(DataRow dataRow)
        {
            Type type = typeof(T);
            if (typeof(RecordInfo).IsAssignableFrom(type))
            {
                RecordSchema tmpSchema = InfoCreater.BuildSchema(type);
                List<RecordField> listFields = new List<RecordField>();
                tmpSchema.ForEach((RecordField f) =>
                {
                    if (dataRow.Table.Columns.Contains(f.Name))
                    {
                        listFields.Add(f);
                    }
                });
                RecordSchema schema = new RecordSchema(listFields.ToArray());
                object info = Activator.CreateInstance(type, new object[] { schema });
                for (int i = 0; i < schema.Count; i++)
                {
                    SetRecordValue(dataRow, info as RecordInfo, i);
                }
                PropertyInfo[] props = typeof(T).GetProperties();
                for (int i = 0; i < props.Length; i++)
                {
                    PropertyInfo prop = props[i];
                    if (!schema.Exists(prop.Name))
                    {
                        SetPropValue(dataRow, info, prop);
                    }
                }
                return (T)info;
            }

            {
                object info = Activator.CreateInstance(type);
                PropertyInfo[] props = typeof(T).GetProperties();
                for (int i = 0; i < props.Length; i++)
                {
                    PropertyInfo prop = props[i];
                    SetPropValue(dataRow, info, prop);                        
                }
                return (T)info;
            }
        }

        /// <summary>
        /// Row counterpart of ToFullFieldsTable: the record keeps T's whole schema, and only the
        /// fields that have a matching column are assigned.
        /// </summary>
        public static T ToFullFieldsInfo<T>(DataRow dataRow)
        {
            Type type = typeof(T);
            if (typeof(RecordInfo).IsAssignableFrom(type))
            {
                RecordSchema schema = InfoCreater.BuildSchema(type);
                object info = Activator.CreateInstance(type, new object[] { schema });
                for (int i = 0; i < schema.Count; i++)
                {
                    SetRecordValue(dataRow, info as RecordInfo, i);
                }
                PropertyInfo[] props = typeof(T).GetProperties();
                for (int i = 0; i < props.Length; i++)
                {
                    PropertyInfo prop = props[i];
                    if (!schema.Exists(prop.Name))
                    {
                        SetPropValue(dataRow, info, prop);
                    }
                }
                return (T)info;
            }

            {
                object info = Activator.CreateInstance(type);
                PropertyInfo[] props = typeof(T).GetProperties();
                for (int i = 0; i < props.Length; i++)
                {
                    PropertyInfo prop = props[i];
                    SetPropValue(dataRow, info, prop);
                }
                return (T)info;
            }
        }

        /// <summary>
        /// Applies the same skips as the table overload, then converts and assigns the single cell
        /// for this row.
        /// </summary>
        private static void SetPropValue<T>(DataRow dataRow, T info, PropertyInfo prop)
        {
            if (!prop.CanWrite)
            {
                return;
            }
            if (prop.GetIndexParameters().Length > 0)
            {
                return;
            }
            int cIndex = dataRow.Table.Columns.IndexOf(prop.Name);
            if (cIndex == -1)
            {
                return;
            }
            VType vType = VHelper.ToType(prop.PropertyType);
            object val = VHelper.ToVal(vType, dataRow[cIndex]);
            prop.SetValue(info, val, null);

        }
        /// <summary>
        /// Unlike the table overload, stores the converted value as it is, including null, with no
        /// not-null default substitution.
        /// </summary>
        private static void SetRecordValue<T>(DataRow dataRow, T info, int fieldIndex) where T : RecordInfo
        {
            RecordField field = info.Schema[fieldIndex];
            int cIndex = dataRow.Table.Columns.IndexOf(field.Name);
            if (cIndex == -1)
            {
                return;
            }

            object val = VHelper.ToVal(field.Type, dataRow[cIndex]);
            info[field.Name] = val;

        }

        /// <summary>
        /// Adds the key columns first, then the regular columns, then the dynamic columns, typing
        /// each through DHelper.ToType and then VHelper.ToType. Only Char, VarChar, NChar and
        /// NVarChar columns get a MaxLength, taken from their declared size. A name that appears in
        /// more than one list makes DataColumnCollection.Add throw a DuplicateNameException.
        /// </summary>
        public static DataTable BuildDataTable(DbTable table)
        {
            DataTable dataTable = new DataTable(table.Name);
            foreach (DbKeyColumn key in table.DbKeys)
            {
                var type = DHelper.ToType(key.Type);
                DataColumn column = dataTable.Columns.Add(key.Name, VHelper.ToType(type));
                if (key.Type == DType.Char || key.Type == DType.VarChar || key.Type == DType.NChar || key.Type == DType.NVarChar)
                {
                    column.MaxLength = key.Size;
                }
            }
            foreach (DbColumn col in table.DbCols)
            {
                var type = DHelper.ToType(col.Type);
                DataColumn column = dataTable.Columns.Add(col.Name, VHelper.ToType(type));
                if (col.Type == DType.Char || col.Type == DType.VarChar || col.Type == DType.NChar || col.Type == DType.NVarChar)
                {
                    column.MaxLength = col.Size;
                }
            }
            foreach (DbColumn dy in table.DyCols)
            {
                var type = DHelper.ToType(dy.Type);
                DataColumn dyCol = dataTable.Columns.Add(dy.Name, VHelper.ToType(type));
                if (dy.Type == DType.Char || dy.Type == DType.VarChar || dy.Type == DType.NChar || dy.Type == DType.NVarChar)
                {
                    dyCol.MaxLength = dy.Size;
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Adds one row per record, in record order. A column is written only when the record has a
        /// field of that name, and a null value is not assigned, so that cell keeps the new row's
        /// default.
        /// </summary>
        public static void FillDataTable<T>(DataTable dataTable, RecordTable<T> recordTable) where T : RecordInfo
        {
            foreach (T info in recordTable)
            {
                DataRow newRow = dataTable.NewRow();
                foreach (DataColumn col in dataTable.Columns)
                {
                    if (info.Exists(col.ColumnName))
                    {
                        object objV = info[col.ColumnName];
                        if (objV != null)
                        {
                            newRow[col] = objV;
                        }
                        // For a string column with a length limit, a value whose string form is
                        // longer than MaxLength is cut to its first MaxLength characters; for
                        // example, a 12-character value against MaxLength 10 keeps the first 10.
                        if (col.DataType == typeof(string) && col.MaxLength > 0)
                        {
                            string v = VHelper.ToString(objV);
                            if (v != null && v.Length > col.MaxLength)
                            {
                                newRow[col] = v.Substring(0, col.MaxLength);
                            }
                        }
                    }
                }
                dataTable.Rows.Add(newRow);
            }
        }
        /// <summary>
        /// Single-record form of the overload above, adding exactly one row.
        /// </summary>
        public static void FillDataTable<T>(DataTable dataTable, T info) where T : RecordInfo
        {
            DataRow newRow = dataTable.NewRow();
            foreach (DataColumn col in dataTable.Columns)
            {
                if (info.Exists(col.ColumnName))
                {
                    object objV = info[col.ColumnName];
                    if (objV != null)
                    {
                        newRow[col] = objV;
                    }
                    if (col.DataType == typeof(string) && col.MaxLength > 0)
                    {
                        string v = VHelper.ToString(objV);
                        if (v != null && v.Length > col.MaxLength)
                        {
                            newRow[col] = v.Substring(0, col.MaxLength);
                        }
                    }
                }
            }
            dataTable.Rows.Add(newRow);
        }

        /// <summary>
        /// Lays out a DataTable from the DbTable definition, copies the records into it and pairs
        /// the result with the table name.
        /// </summary>
        public static DbBulkCopy ToBulkCopy<T>(DbTable table, RecordTable<T> recordTable) where T : RecordInfo
        {
            DataTable dataTable = BuildDataTable(table);
            FillDataTable(dataTable, recordTable);
            return new DbBulkCopy(table.Name, dataTable);
        }



        /// <summary>
        /// Builds an unnamed DataTable with one column per schema field, in schema order, then
        /// copies every record's field values into it, leaving a cell at its default when the value
        /// is null.
        /// </summary>
        public static DataTable ToTable<T>(RecordTable<T> recordTable) where T : RecordInfo
        {
            DataTable dataTable = new DataTable();
            recordTable.Schema.ForEach(f =>
            {
                dataTable.Columns.Add(f.Name, VHelper.ToType(f.Type));
            });
            foreach (T info in recordTable)
            {
                DataRow newRow = dataTable.NewRow();
                foreach (DataColumn col in dataTable.Columns)
                {
                    object objV = info[col.ColumnName];
                    if (objV != null)
                    {
                        newRow[col] = objV;
                    }
                    if (col.DataType == typeof(string) && col.MaxLength > 0)
                    {
                        string v = VHelper.ToString(objV);
                        if (v != null && v.Length > col.MaxLength)
                        {
                            newRow[col] = v.Substring(0, col.MaxLength);
                        }
                    }

                }
                dataTable.Rows.Add(newRow);
            }

            return dataTable;
        }

    }
}
