/*
 * Builds UPDATE queries for one mapped table, either for a single object or for a whole record
 * table in one multi-row query. Single-object builders read values from the IDataMapping value
 * array when the object offers one, locating each value by name, and otherwise use each field's
 * GetValue. Key values become WHERE equalities and fields become SET values. Variants limit the
 * SET columns to changed properties or to a named column list. A final timestamp step writes the
 * current ticks both to a DateTimeStamp column and back to the object or records, unless
 * timestamps are locked or not used.
 */
using System;
using Push.Core;
using Push.Data.Mapping;
using Push.Data.Query;

namespace Push.Data.Server
{
    
    public class DbUpdateBuilder : BaseDbBuilder
    {
        public DbUpdateBuilder(IMapSchema schema, DbParameterCollection parameters, ISqlFormatter fmt)
                : base(schema, parameters, fmt)
        {
        }

        /// <summary>
        /// Builds an UPDATE for one object: its key values become equality conditions in the WHERE
        /// clause, and every mapped field becomes a SET value.
        /// </summary>
        public ISqlQuery Build(Object info)
        {
            // The table model is looked up, or created, by the schema's table name through a fresh
            // DbTableHelper on every call.
            var dbTableHelper = new DbTableHelper();
            DbTable dbTable = dbTableHelper.GetOrCreate(Schema.DbTable);

            var dbQuery = new DbUpdate(dbTable);

            // An IDataMapping object supplies its own record schema and a value array.
            // MappingIndex turns a name into a position in that array and returns -1 when the
            // schema lacks the name.
            if (info is IDataMapping)
            {
                RecordSchema schema = ((IDataMapping)info).Schema;
                Object[] values = ((IDataMapping)info).Mapping();

                DbColumnValue[] keyValues = GetKeyValues(dbTable, null, schema, values);
                foreach (var keyValue in keyValues)
                {
                    dbQuery.Where(DQL.Eq(keyValue.Column, keyValue.Value));
                }

                foreach (var field in Schema.Fields)
                {
                    var mapIndex = schema.MappingIndex(field.MapName);
                    // Fields the record schema does not carry are left out of the SET list rather
                    // than written as null.
                    if (mapIndex == -1)
                        continue;

                    DbColumn dbColumn = GetDbCol(dbTable, field.DbColumn);
                    dbQuery.Set(NewValue(dbColumn, values[mapIndex]));
                }

                // Dynamic columns can be reached only through the value array, so the plain-object
                // branch below never sets them.
                foreach(var dbColumn in Schema.DyColumns)
                {
                    var mapIndex = schema.MappingIndex(dbColumn.Name);
                    if (mapIndex == -1)
                        continue;

                    dbQuery.Set(NewValue(dbColumn, values[mapIndex]));
                }
            }
            else
            {
                // For plain objects, the key values are read from the object itself, and every
                // schema field is set through its own GetValue.
                DbColumnValue[] keyValues = GetKeyValues(dbTable, null, info);
                foreach (var keyValue in keyValues)
                {
                    dbQuery.Where(DQL.Eq(keyValue.Column, keyValue.Value));
                }

                foreach (var field in Schema.Fields)
                {
                    DbColumn dbColumn = GetDbCol(dbTable, field.DbColumn);
                    dbQuery.Set(NewValue(dbColumn, field.GetValue(info)));
                }
            }

            // The timestamp runs last so it can overwrite a DateTimeStamp value that a field
            // already put in the SET list.
            UpdateTimeStamp(dbQuery, info);

            return dbQuery;
        }

        /// <summary>
        /// Objects without change tracking fall back to Build and report Int32.MaxValue as the
        /// count. For tracked objects, only fields that IsChanged reports are set, and
        /// columnChanged ends as the number of SET values added. Key conditions are added either
        /// way.
        /// </summary>
        public ISqlQuery BuildByChanged(Object info, out int columnChanged)
        {
            columnChanged = Int32.MaxValue;
            if (!(info is IDataChanged))
                return Build(info);

            columnChanged = 0;
            var dbTableHelper = new DbTableHelper();
            DbTable dbTable = dbTableHelper.GetOrCreate(Schema.DbTable);

            var dbQuery = new DbUpdate(dbTable);

            var mChanged = info as IDataChanged;
            if (info is IDataMapping)
            {
                RecordSchema schema = ((IDataMapping)info).Schema;
                Object[] values = ((IDataMapping)info).Mapping();

                DbColumnValue[] keyValues = GetKeyValues(dbTable, null, schema, values);
                foreach (var keyValue in keyValues)
                {
                    dbQuery.Where(DQL.Eq(keyValue.Column, keyValue.Value));
                }

                foreach (var field in Schema.Fields)
                {
                    var mapIndex = schema.MappingIndex(field.MapName);
                    // A field is skipped when the record schema lacks it or it is unchanged; each
                    // field that is set adds one to the count.
                    if (mapIndex == -1 || !mChanged.IsChanged(field.MapName))
                        continue;

                    DbColumn dbColumn = GetDbCol(dbTable, field.DbColumn);
                    dbQuery.Set(NewValue(dbColumn, values[mapIndex]));
                    columnChanged++;
                }

                foreach (var dbColumn in Schema.DyColumns)
                {
                    var mapIndex = schema.MappingIndex(dbColumn.Name);
                    if (mapIndex == -1 || !mChanged.IsChanged(dbColumn.Name))
                        continue;

                    dbQuery.Set(NewValue(dbColumn, values[mapIndex]));
                    columnChanged++;
                }
            }
            else
            {
                DbColumnValue[] keyValues = GetKeyValues(dbTable, null, info);
                foreach (var keyValue in keyValues)
                {
                    dbQuery.Where(DQL.Eq(keyValue.Column, keyValue.Value));
                }

                foreach (var field in Schema.Fields)
                {
                    DbColumn dbColumn = GetDbCol(dbTable, field.DbColumn);
                    // Plain objects again get no dynamic columns, and a field counts only when
                    // IsChanged is true for its MapName.
                    if (!mChanged.IsChanged(field.MapName))
                        continue;

                    dbQuery.Set(NewValue(dbColumn, field.GetValue(info)));
                    columnChanged++;
                }
            }

            // With no changed column, the timestamp is not set, so the query has WHERE conditions
            // but no SET values. For example, an object whose fields are all unchanged yields
            // columnChanged 0 and such a query.
            if (columnChanged != 0)
            {
                UpdateTimeStamp(dbQuery, info);
            }

            return dbQuery;
        }

        /// <summary>
        /// Sets only fields whose database column name appears in uptColumns, checked with the In
        /// extension. An empty list throws WarnException before any table lookup. Key conditions
        /// and the timestamp are applied as in Build.
        /// </summary>
        public ISqlQuery BuildByColumns(Object info, params String[] uptColumns)
        {
            if (!uptColumns.IsNotEmpty())
                throw new WarnException(1080006, R.G(108004002, ""));

            var dbTableHelper = new DbTableHelper();
            DbTable dbTable = dbTableHelper.GetOrCreate(Schema.DbTable);

            var dbQuery = new DbUpdate(dbTable);

            if (info is IDataMapping)
            {
                RecordSchema schema = ((IDataMapping)info).Schema;
                Object[] values = ((IDataMapping)info).Mapping();

                DbColumnValue[] keyValues = GetKeyValues(dbTable, null, schema, values);
                foreach (var keyValue in keyValues)
                {
                    dbQuery.Where(DQL.Eq(keyValue.Column, keyValue.Value));
                }

                foreach (var field in Schema.Fields)
                {
                    var mapIndex = schema.MappingIndex(field.MapName);
                    // Matching uses the field's DbColumn, not its MapName, while dynamic columns
                    // below are matched by their own Name.
                    if (mapIndex == -1 || !field.DbColumn.In(uptColumns))
                        continue;

                    DbColumn dbColumn = GetDbCol(dbTable, field.DbColumn);
                    dbQuery.Set(NewValue(dbColumn, values[mapIndex]));
                }

                foreach (var dbColumn in Schema.DyColumns)
                {
                    var mapIndex = schema.MappingIndex(dbColumn.Name);
                    if (mapIndex == -1 || !dbColumn.Name.In(uptColumns))
                        continue;

                    dbQuery.Set(NewValue(dbColumn, values[mapIndex]));
                }
            }
            else
            {
                DbColumnValue[] keyValues = GetKeyValues(dbTable, null, info);
                foreach (var keyValue in keyValues)
                {
                    dbQuery.Where(DQL.Eq(keyValue.Column, keyValue.Value));
                }

                foreach (var field in Schema.Fields)
                {
                    if (!field.DbColumn.In(uptColumns))
                        continue;

                    DbColumn dbColumn = GetDbCol(dbTable, field.DbColumn);
                    dbQuery.Set(NewValue(dbColumn, field.GetValue(info)));
                }
            }

            UpdateTimeStamp(dbQuery, info);
            return dbQuery;
        }

        /// <summary>
        /// Filters the same way as the string overload, but the wanted columns go into a
        /// NamedCollection, and each field is tested with Exists on its column name.
        /// </summary>
        public ISqlQuery BuildByColumns(Object info, params DbColumn[] uptColumns)
        {
            if (!uptColumns.IsNotEmpty())
                throw new WarnException(1080006, R.G(108004002, ""));

            var dbColumns = new NamedCollection<DbColumn>();
            dbColumns.AddRange(uptColumns);

            var dbTableHelper = new DbTableHelper();
            DbTable dbTable = dbTableHelper.GetOrCreate(Schema.DbTable);

            var dbQuery = new DbUpdate(dbTable);

            if (info is IDataMapping)
            {
                RecordSchema schema = ((IDataMapping)info).Schema;
                Object[] values = ((IDataMapping)info).Mapping();

                DbColumnValue[] keyValues = GetKeyValues(dbTable, null, schema, values);
                foreach (var keyValue in keyValues)
                {
                    dbQuery.Where(DQL.Eq(keyValue.Column, keyValue.Value));
                }

                foreach (var field in Schema.Fields)
                {
                    var mapIndex = schema.MappingIndex(field.MapName);
                    if (mapIndex == -1 || !dbColumns.Exists(field.DbColumn))
                        continue;

                    DbColumn dbColumn = GetDbCol(dbTable, field.DbColumn);
                    dbQuery.Set(NewValue(dbColumn, values[mapIndex]));
                }

                foreach (var dbColumn in Schema.DyColumns)
                {
                    var mapIndex = schema.MappingIndex(dbColumn.Name);
                    if (mapIndex == -1 || !dbColumns.Exists(dbColumn.Name))
                        continue;

                    dbQuery.Set(NewValue(dbColumn, values[mapIndex]));
                }
            }
            else
            {
                DbColumnValue[] keyValues = GetKeyValues(dbTable, null, info);
                foreach (var keyValue in keyValues)
                {
                    dbQuery.Where(DQL.Eq(keyValue.Column, keyValue.Value));
                }

                foreach (var field in Schema.Fields)
                {
                    if (!dbColumns.Exists(field.DbColumn))
                        continue;

                    DbColumn dbColumn = GetDbCol(dbTable, field.DbColumn);
                    dbQuery.Set(NewValue(dbColumn, field.GetValue(info)));
                }
            }

            UpdateTimeStamp(dbQuery, info);
            return dbQuery;
        }

        /// <summary>
        /// Does nothing while TimeStampManager is locked or when it reports that the object uses no
        /// timestamp. Otherwise, the current local ticks go into the DateTimeStamp column. An
        /// existing SET value for that column is overwritten in place, so the column is never set
        /// twice; if there is none, a new value is added. The same ticks are written to the
        /// object's TimeStamp, so the object and the row hold one value.
        /// </summary>
        protected void UpdateTimeStamp(DbUpdate query, Object info)
        {
            if (TimeStampManager.IsLocked || !TimeStampManager.UseTimeStamp(info))
                return;

            long ticks = DateTime.Now.Ticks;
            DbColumn dbCol = GetDbCol(query.Table, "DateTimeStamp");
            DbColumnValue val = query.Values.FindItem(x => (x.Column.Name .IsEqual(dbCol.Name))) ;
            if (val != null)
                val.Value = ticks;
            else
                query.Set(NewValue(dbCol,ticks));

            (info as ITimeStamp).TimeStamp = ticks;
        }

        /// <summary>
        /// Builds one multi-row update for the whole record table. Each key, field and dynamic
        /// column receives an array holding one value per record. A key missing from the record
        /// schema throws WarnException naming the table and key, because rows could not be matched
        /// without it. Fields and dynamic columns that are missing are simply skipped.
        /// </summary>
        public ISqlQuery Build<TInfo>(RecordTable<TInfo> recordTable) where TInfo : RecordInfo
        {
            var dbTableHelper = new DbTableHelper();
            DbTable dbTable = dbTableHelper.GetOrCreate(Schema.DbTable);

            var dbQuery = new DbMultiUpdate(dbTable, recordTable.Count);

            RecordSchema schema = recordTable.Schema;
            // Mapping is called once per record up front, so values[r][i] is record r's value at
            // schema index i. Because every record shares recordTable.Schema, one index serves
            // every row.
            Object[][] values = recordTable.Exec(info => info.Mapping());

            foreach (var keyField in Schema.Keys)
            {
                DbKeyColumn dbKey = GetDbKey(dbTable, keyField.DbColumn);
                var mapIndex = schema.MappingIndex(keyField.MapName);
                if (mapIndex == -1)
                    throw new WarnException(1080019,
                                string.Format(R.G(108004003, ""), dbTable.Name, dbKey.Name));

                // For example, three records whose key sits at index 0 give an array of their
                // three key values, in record order.
                dbQuery.Where(dbKey, values.Exec(vals=>vals[mapIndex]));
            }

            foreach (var field in Schema.Fields)
            {
                var mapIndex = schema.MappingIndex(field.MapName);
                if (mapIndex == -1)
                    continue;

                DbColumn dbColumn = GetDbCol(dbTable, field.DbColumn);
                dbQuery.Set(dbColumn, values.Exec(vals => vals[mapIndex]));
            }

            foreach (var dbColumn in Schema.DyColumns)
            {
                var mapIndex = schema.MappingIndex(dbColumn.Name);
                if (mapIndex == -1)
                    continue;

                dbQuery.Set(dbColumn, values.Exec(vals => vals[mapIndex]));
            }

            UpdateTimeStamp(recordTable, dbQuery);
            return dbQuery;
        }

        /// <summary>
        /// Works like Build for a record table, but a field or dynamic column is set only when its
        /// lowercased database column name is among the lowercased uptColumns. For example,
        /// uptColumns {"Name"} matches a field whose DbColumn is "NAME". All keys are still
        /// required and used in WHERE.
        /// </summary>
        public ISqlQuery BuildByColumns<TInfo>(RecordTable<TInfo> recordTable, params String[] uptColumns)
            where TInfo : RecordInfo
        {
            if (!uptColumns.IsNotEmpty())
                throw new WarnException(1080006, R.G(108004002, ""));

            var dbTableHelper = new DbTableHelper();
            DbTable dbTable = dbTableHelper.GetOrCreate(Schema.DbTable);

            var dbQuery = new DbMultiUpdate(dbTable, recordTable.Count);
            // Lowercasing both sides makes the HashSet lookup ignore case, and duplicate names
            // collapse into one entry.
            var columns = new System.Collections.Generic.HashSet<string>();
            foreach(string col in uptColumns){
                columns.Add(col.ToLower());
            }
            
            RecordSchema schema = recordTable.Schema;
            Object[][] values = recordTable.Exec(info => info.Mapping());

            foreach (var keyField in Schema.Keys)
            {
                DbKeyColumn dbKey = GetDbKey(dbTable, keyField.DbColumn);
                var mapIndex = schema.MappingIndex(keyField.MapName);
                if (mapIndex == -1)
                    throw new WarnException(1080019,
                                string.Format(R.G(108004003, ""), dbTable.Name, dbKey.Name));

                dbQuery.Where(dbKey,  values.Exec(vals => vals[mapIndex]));
            }

            foreach (var field in Schema.Fields)
            {
                var mapIndex = schema.MappingIndex(field.MapName);
                if (mapIndex == -1 || !columns.Contains(field.DbColumn.ToLower()))
                    continue;

                DbColumn dbColumn = GetDbCol(dbTable, field.DbColumn);
                dbQuery.Set(dbColumn, values.Exec(vals => vals[mapIndex]));
            }

            foreach (var dbColumn in Schema.DyColumns)
            {
                var mapIndex = schema.MappingIndex(dbColumn.Name);
                if (mapIndex == -1 || !columns.Contains(dbColumn.Name.ToLower()))
                    continue;

                dbQuery.Set(dbColumn, values.Exec(vals => vals[mapIndex]));
            }

            UpdateTimeStamp(recordTable, dbQuery);
             return dbQuery; 
        }

        /// <summary>
        /// Reduces the columns to their names and reuses the string overload, so matching here also
        /// ignores case.
        /// </summary>
        public ISqlQuery BuildByColumns<TInfo>(RecordTable<TInfo> recordTable, params DbColumn[] uptColumns)
            where TInfo : RecordInfo
        {
            var cols = uptColumns.Exec(col => col.Name);
            return BuildByColumns(recordTable, cols);
        }

        /// <summary>
        /// An empty table gets no timestamp, and whether to use one is decided from the first
        /// record alone. One ticks value is shared by all records. It is written to each record's
        /// TimeStamp and collected into an array with one entry per record. That array replaces an
        /// existing DateTimeStamp value array or is added as a new SET column.
        /// </summary>
        protected void UpdateTimeStamp<TInfo>(RecordTable<TInfo> recordTable, DbMultiUpdate query)
            where TInfo : RecordInfo
        {
            if (recordTable.Count <= 0)
                return;

            if (TimeStampManager.IsLocked || !TimeStampManager.UseTimeStamp(recordTable[0]))
                return;

            long ticks = DateTime.Now.Ticks;
            var timeVals = new System.Collections.Generic.List<Object>();
            foreach (var info in recordTable)
            {
                (info as ITimeStamp).TimeStamp = ticks;
                    timeVals.Add(ticks);
            }

            DbColumn dbCol = GetDbCol(query.Table, "DateTimeStamp");
            DbColumnValues vals = query.Vals.FindItem(x => x.Column.Name.IsEqual(dbCol.Name));
            if (vals != null)
                vals.Values = timeVals.ToArray();
            else
                query.Set(dbCol, timeVals.ToArray());
        }
    }
}
