/*
 * Builds insert queries from a single object or from a RecordTable. Key columns whose KeyRule is
 * Default are written from the record, then the mapped fields, then dynamic columns when the data
 * comes from a mapping array. Keys with other rules are left out of the insert. When
 * TimeStampManager is not locked and accepts the record, the current DateTime.Now ticks are
 * written to the DateTimeStamp column and assigned back to the object through ITimeStamp.
 */
using System;
using System.Collections.Generic;
using Push.Data.Mapping;
using Push.Data.Query;
using Push.Data.Server;
using Push.Core;
using Push.Diagnostics;

namespace Push.Data.Server
{
    public class DbInsertBuilder : BaseDbBuilder
    {
        public DbInsertBuilder(IMapSchema schema, DbParameterCollection parameters, ISqlFormatter fmt)
            : base(schema, parameters, fmt)
        {
        }

        /// <summary>
        /// For IDataMapping objects, only fields and dynamic columns present in the RecordSchema
        /// are set. For other objects, every schema field is read through GetValue.
        /// </summary>
        public ISqlQuery Build(object info)
        {
            DbTableHelper helper = new DbTableHelper();
            DbTable dbTable = helper.GetOrCreate(Schema.DbTable);

            DbInsert query = new DbInsert(dbTable);
            if( info is IDataMapping )
            {
                RecordSchema recordSchema = (info as IDataMapping).Schema;
                object[] mapValues = (info as IDataMapping).Mapping();

                // Only Default-rule keys are required and inserted. Keys with any other rule are
                // neither checked nor set.
                DbColumnValue[] dbKeyCols = this.GetKeyValues(dbTable, key => key.KeyRule == DbKeyRule.Default, recordSchema, mapValues);
                query.Set(dbKeyCols);

                foreach (IMapField mField in this.Schema.Fields)
                {
                    int mfindex = recordSchema.MappingIndex(mField.MapName);
                    if (mfindex != -1)
                    {
                        DbColumn dbCol = GetDbCol(dbTable, mField.DbColumn);

                        query.Set(NewValue(dbCol, mapValues[mfindex]));
                    }
                }

                foreach (DbColumn dyCol in this.Schema.DyColumns)
                {
                    int mfindex = recordSchema.MappingIndex(dyCol.Name);
                    if (mfindex != -1)
                    {
                        query.Set(NewValue(dyCol, mapValues[mfindex]));
                    }
                }
            }
            else
            {
                DbColumnValue[] dbKeyCols = this.GetKeyValues(dbTable, key => key.KeyRule == DbKeyRule.Default, info);
                query.Set(dbKeyCols);

                foreach (IMapField mField in this.Schema.Fields)
                {
                    DbColumn dbCol = GetDbCol(dbTable, mField.DbColumn);
                    query.Set(NewValue(dbCol, mField.GetValue(info)));
                }
            }

            // Runs after all columns are set, so it can replace a DateTimeStamp value already set
            // from a mapped field instead of adding a second one.
            UpdateTimeStamp(info, dbTable, query);

            return query;
        }

        protected void UpdateTimeStamp(object info, DbTable mTable, DbInsert query)
        {
            if (!TimeStampManager.IsLocked && TimeStampManager.UseTimeStamp(info))
            {
                long dt = DateTime.Now.Ticks;

                // GetDbCol throws if the table has no DateTimeStamp column.
                DbColumn dbCol = GetDbCol(mTable, "DateTimeStamp");
                // Column names are compared with IsEqual. When a match is found, its Value is
                // replaced; otherwise a new parameter is added.
                DbColumnValue value = query.Values.FindItem(x => x.Column.Name.IsEqual(dbCol.Name));
                if (value != null)
                    value.Value = dt;
                else
                    query.Set(NewValue(dbCol, dt));

                (info as ITimeStamp).TimeStamp = dt;
            }
        }


        /// <summary>
        /// Each Set call receives one value per record, in record order. A Default-rule key missing
        /// from the record schema throws code 1080017, while unmapped fields and dynamic columns
        /// are skipped.
        /// </summary>
        public ISqlQuery Build<TInfo>(RecordTable<TInfo> recordTable) where TInfo : RecordInfo
        {
            DbTableHelper helper = new DbTableHelper();
            DbTable dbTable = helper.GetOrCreate(Schema.DbTable);

            DbMultiInsert query = new DbMultiInsert(dbTable, recordTable.Count);

            RecordSchema recordSchema = recordTable.Schema;

            object[][] mapValuesList = recordTable.Exec(info => info.Mapping());
            foreach (IMapKey mKey in this.Schema.Keys)
            {
                DbKeyColumn dbKey = GetDbKey(dbTable, mKey.DbColumn);

                if (dbKey.KeyRule == DbKeyRule.Default)
                {
                    int mapIndex = recordSchema.MappingIndex(mKey.MapName);
                    if (mapIndex == -1)
                        throw new WarnException(1080017, String.Format(R.G((int)EnumGlossay.CollectionInsertFaild), dbTable.Name, dbKey.Name));
                    
                    query.Set( dbKey, mapValuesList.Exec(vals => vals[mapIndex] ));
                }
            }

            foreach (IMapField mField in this.Schema.Fields)
            {
                int mapIndex = recordSchema.MappingIndex(mField.MapName);
                if (mapIndex != -1)
                {
                    DbColumn dbCol = GetDbCol(dbTable, mField.DbColumn);
                    query.Set(dbCol, mapValuesList.Exec(vals => vals[mapIndex] ));
                }
            }

            foreach (DbColumn dyCol in this.Schema.DyColumns)
            {
                int mapIndex = recordSchema.MappingIndex(dyCol.Name);
                if (mapIndex != -1)
                {
                    query.Set (dyCol, mapValuesList.Exec(vals => vals[mapIndex] ));
                }
            }

            // An empty table skips time stamping. Otherwise the first record alone decides, and
            // every record gets the same ticks value.
            if (recordTable.Count > 0)
            {
                if (!TimeStampManager.IsLocked && TimeStampManager.UseTimeStamp(recordTable[0]))
                {
                    var dt = DateTime.Now.Ticks;
                    List<object> values = new List<object>();
                    foreach (var info in recordTable)
                    {
                        (info as ITimeStamp).TimeStamp = dt;
                        values.Add(dt);
                    }

                    DbColumn dbCol = GetDbCol(dbTable, "DateTimeStamp");
                    
                    // An existing DateTimeStamp entry has its whole value array replaced rather
                    // than a second column being added.
                    DbColumnValues dbColValues = query.Vals.FindItem(x => x.Column.Name.IsEqual(dbCol.Name));

                    if (dbColValues != null )
                        dbColValues.Values = values.ToArray();
                    else
                        query.Set(dbCol, values.ToArray());
                }
            }

            return query;
        }

    }
}
