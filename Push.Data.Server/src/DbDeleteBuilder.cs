/*
 * Builds delete queries for the schema's table that match rows by primary key. For a single
 * object, one equality condition per key column is added. Values come from the object's mapping
 * array when it implements IDataMapping, and from the map keys' getters otherwise. A RecordTable
 * becomes a multi-row delete that receives, for each schema key, that key's values across all
 * records.
 */
using System;
using Push.Data.Mapping;
using Push.Data.Query;
using Push.Data.Server;
using Push.Core;
using Push.Diagnostics;

namespace Push.Data.Server
{
    public class DbDeleteBuilder : BaseDbBuilder
    {
        public DbDeleteBuilder(IMapSchema schema, DbParameterCollection parameters, ISqlFormatter fmt)
            : base(schema, parameters, fmt)
        {
        }

        public ISqlQuery Build(object info)
        {
            DbTableHelper helper = new DbTableHelper();
            DbTable dbTable = helper.GetOrCreate(Schema.DbTable);

            DbDelete query = new DbDelete(dbTable);

            if (info is IDataMapping)
            {
                RecordSchema recordSchema = (info as IDataMapping).Schema;
                object[] mapValues = (info as IDataMapping).Mapping();

                // With a null predicate, every table key must be supplied or PrimaryKeyNotFull is
                // thrown.
                DbColumnValue[] dbKeyCols = this.GetKeyValues(dbTable, null, recordSchema, mapValues);
                foreach (DbColumnValue dbCol in dbKeyCols)
                {
                    query.Where(DQL.Eq(dbCol.Column, dbCol.Value));
                }
            }
            else
            {
                DbColumnValue[] dbKeyCols = this.GetKeyValues(dbTable, null, info);
                foreach (DbColumnValue dbCol in dbKeyCols)
                {
                    query.Where(DQL.Eq(dbCol.Column, dbCol.Value));
                }
            }

            return query;
        }

        /// <summary>
        /// Each record's mapping array is computed once up front and then indexed per key.
        /// </summary>
        public ISqlQuery Build<TInfo>(RecordTable<TInfo> recordTable) where TInfo : RecordInfo
        {
            DbTableHelper helper = new DbTableHelper();
            DbTable dbTable = helper.GetOrCreate(Schema.DbTable);

            DbMultiDelete query = new DbMultiDelete(dbTable, recordTable.Count);

            RecordSchema recordSchema = recordTable.Schema;
            object[][] mapValuesList = recordTable.Exec(info => info.Mapping());

                // Only the schema's keys are checked here, not the table's full key list. A key
                // missing from the record schema throws code 1080020.
                foreach (IMapKey mKey in this.Schema.Keys)
                {
                    DbKeyColumn dbKey = GetDbKey(dbTable, mKey.DbColumn);

                    int mapIndex = recordSchema.MappingIndex(mKey.MapName);
                    if (mapIndex == -1) throw new WarnException(1080020, String.Format(R.G((int)EnumGlossay.StoreDeleteFaild), dbTable.Name, dbKey.Name));

                    // mapIndex is a new local on each pass, so each lambda captures its own index.
                    // The array passed holds this key's value for each record, in record order.
                    query.Where(dbKey, mapValuesList.Exec(vals => vals[mapIndex]));

                }

            return query;
        }
    }
}
