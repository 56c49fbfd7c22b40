/*
 * Offers create, update, delete, count, exists and find operations on VRecordInfo and VRecordTable
 * records and on tables addressed by name. Each call builds a DbMapParameter for the table and
 * hands the work to MapDbFactory; find calls then turn the returned DataRow or DataTable into
 * records. Conversion reads the table's key names, builds a record schema from the mapping schema,
 * narrowed by ByKey or ByCriterias when given, copies row values with DBNull turned into null, and
 * accepts changes on each record. Overloads without FindOptions use FindOptions.Default.
 */
using System;
using System.Linq;

using Push.Core;
using Push.Data.Mapping;
using Push.Data.Query;
using System.Data;

namespace Push.Data.Server
{
    public static class VDbFactory
    {
        /// <summary>
        /// Each write builds a fresh DbMapParameter from the table name stored on the record, so
        /// the record decides which table is written.
        /// </summary>
        public static int Create(VRecordInfo info)
        {
            DbMapParameter pa = new DbMapParameter(info.DbTable);
            return MapDbFactory.Create(pa, info);
        }

        public static int Update(VRecordInfo info)
        {
            DbMapParameter pa = new DbMapParameter(info.DbTable);
            return MapDbFactory.Update(pa, info);
        }

        /// <summary>
        /// The named columns limit what MapDbFactory updates; the DbColumn overload below does the
        /// same with column objects.
        /// </summary>
        public static int Update(VRecordInfo info, params string[] uptColumns)
        {
            DbMapParameter pa = new DbMapParameter(info.DbTable);
            return MapDbFactory.Update(pa, info, uptColumns);
        }

        public static int Update(VRecordInfo info, params DbColumn[] uptColumns)
        {
            DbMapParameter pa = new DbMapParameter(info.DbTable);
            return MapDbFactory.Update(pa, info, uptColumns);
        }

        public static int Delete(VRecordInfo info)
        {
            DbMapParameter pa = new DbMapParameter(info.DbTable);
            return MapDbFactory.Delete(pa, info);
        }

        /// <summary>
        /// An empty table returns 0 without building a DbMapParameter or calling MapDbFactory.
        /// </summary>
        public static int Create(VRecordTable recordTable)
        {
            if (recordTable.IsNotEmpty())
            {
                DbMapParameter pa = new DbMapParameter(recordTable.DbTable);
                return MapDbFactory.Create<VRecordInfo>(pa, recordTable);
            }
            else return 0;
        }

        /// <summary>
        /// Same empty-table shortcut as Create, returning 0 rows affected.
        /// </summary>
        public static int Update(VRecordTable recordTable, params string[] uptColumns)
        {
            if (recordTable.IsNotEmpty())
            {
                DbMapParameter pa = new DbMapParameter(recordTable.DbTable);
                return MapDbFactory.Update<VRecordInfo>(pa, recordTable, uptColumns);
            }
            else return 0;
        }

        public static int Update(VRecordTable recordTable, params DbColumn[] uptColumns)
        {
            if (recordTable.IsNotEmpty())
            {
                DbMapParameter pa = new DbMapParameter(recordTable.DbTable);
                return MapDbFactory.Update<VRecordInfo>(pa, recordTable, uptColumns);
            }
            else return 0;
        }

        /// <summary>
        /// Same empty-table shortcut; only a non-empty table reaches MapDbFactory.Delete.
        /// </summary>
        public static int Delete(VRecordTable recordTable)
        {
            if (recordTable.IsNotEmpty())
            {
                DbMapParameter pa = new DbMapParameter(recordTable.DbTable);
                return MapDbFactory.Delete<VRecordInfo>(pa, recordTable);
            }
            else return 0;
        }

        /// <summary>
        /// FindPa is built from criteria only, with no orders.
        /// </summary>
        public static int Count(string dbTable, params ICriterion[] criterias)
        {
            DbMapParameter pa = new DbMapParameter(dbTable);
            FindPa findPa = FindPa.Build(criterias);
            return MapDbFactory.Count(FindOptions.Default, pa, findPa);
        }

        /// <summary>
        /// The key passes through BuildFindKey, so it may be a FindKey, a PrimaryKey or one raw
        /// value.
        /// </summary>
        public static bool Exists(string dbTable, object key)
        {
            DbMapParameter pa = new DbMapParameter(dbTable);
            FindKey findKey = BuildFindKey(pa, key);
            return MapDbFactory.Exists(FindOptions.Default, pa, findKey);
        }

        /// <summary>
        /// Resolves key in order: a FindKey is used as given, a PrimaryKey is wrapped, and any
        /// other value is accepted only for tables with at most one key column, where it is stored
        /// under that column's name. For example, on a table keyed by Id, key 7 becomes a
        /// PrimaryKey with Id set to 7; on a two-key table a raw value throws WarnException; a
        /// table with no key columns yields an empty PrimaryKey.
        /// </summary>
        static FindKey BuildFindKey(IMapParameter pa, object key)
        {
            if (key is FindKey)
            {
                return key as FindKey;
            }

            if (key is PrimaryKey)
            {
                return FindKey.Build(key as PrimaryKey);
            }
            else if (pa.DbTable.DbKeys.Count > 1)
            {
                throw new WarnException(
                    1080007
                    , R.G(108008001, ""));
            }
            else
            {
                PrimaryKey primaryKey = new PrimaryKey();
                foreach (var dbKey in pa.DbTable.DbKeys)
                {
                    primaryKey[dbKey.Name] = key;
                }
                return FindKey.Build(primaryKey);
            }
        }

        /// <summary>
        /// Returns null when no row comes back, because ToInfo maps a null DataRow to null.
        /// </summary>
        public static VRecordInfo FindByPrimaryKey(FindOptions options, string dbTable, object key)
        {
            DbMapParameter pa = new DbMapParameter(dbTable);
            FindKey findKey = BuildFindKey(pa, key);
            var dataRow = MapDbFactory.FindByPrimaryKey(options, pa, findKey);
            return ToInfo(dbTable, dataRow, pa.Schema);
        }

        public static VRecordInfo FindFirst(FindOptions options, string dbTable, Order[] orders, params ICriterion[] criterias)
        {
            DbMapParameter pa = new DbMapParameter(dbTable);
            FindPa findPa = FindPa.Build(orders, criterias);
            var dataRow = MapDbFactory.FindFirst(options, pa, findPa);
            return ToInfo(dbTable, dataRow, pa.Schema);
        }

        /// <summary>
        /// The result holds one record per returned row, all sharing one record schema.
        /// </summary>
        public static VRecordTable FindAll(FindOptions options, string dbTable, Order[] orders, params ICriterion[] criterias)
        {
            DbMapParameter pa = new DbMapParameter(dbTable);
            FindPa findPa = FindPa.Build(orders, criterias);
            var dataTable = MapDbFactory.FindAll(options, pa, findPa);
            return ToTable(dbTable, dataTable, pa.Schema);
        }

        /// <summary>
        /// The same ByKey drives both the query and the record schema, so the record's fields
        /// follow the query's field selection.
        /// </summary>
        public static VRecordInfo FindByPrimaryKey(FindOptions options, string dbTable, ByKey byKey)
        {
            DbMapParameter pa = new DbMapParameter(dbTable);
            var dataRow = MapDbFactory.FindByPrimaryKey(options, pa, byKey);
            return ToInfo(dbTable, dataRow, pa.Schema, byKey);
        }

        public static VRecordInfo FindFirst(FindOptions options, string dbTable, ByCriterias byCriterias)
        {
            DbMapParameter pa = new DbMapParameter(dbTable);
            var dataRow = MapDbFactory.FindFirst(options, pa, byCriterias);
            return ToInfo(dbTable, dataRow, pa.Schema, byCriterias);
        }

        public static VRecordTable FindAll(FindOptions options, string dbTable, ByCriterias byCriterias)
        {
            DbMapParameter pa = new DbMapParameter(dbTable);
            var dataTable = MapDbFactory.FindAll(options, pa, byCriterias);
            return ToTable(dbTable, dataTable, pa.Schema, byCriterias);
        }

        public static VRecordInfo FindByPrimaryKey(string dbTable, object key)
        {
            return FindByPrimaryKey(FindOptions.Default, dbTable, key);
        }

        public static VRecordInfo FindFirst(string dbTable, params ICriterion[] criterias)
        {
            // An empty Order array passes no ordering to FindFirst.
            return FindFirst(FindOptions.Default, dbTable, new Query.Order[0], criterias);
        }

        public static VRecordInfo FindFirst(string dbTable, Order[] orders, params ICriterion[] criterias)
        {
            return FindFirst(FindOptions.Default, dbTable, orders, criterias);
        }

        public static VRecordTable FindAll(string dbTable, params ICriterion[] criterias)
        {
            return FindAll(FindOptions.Default, dbTable, new Query.Order[0], criterias);
        }

        public static VRecordTable FindAll(string dbTable, Order[] orders, params ICriterion[] criterias)
        {
            return FindAll(FindOptions.Default, dbTable, orders, criterias);
        }

        public static VRecordInfo FindByPrimaryKey(string dbTable, ByKey byKey)
        {
            return FindByPrimaryKey(FindOptions.Default, dbTable, byKey);
        }

        public static VRecordInfo FindFirst(string dbTable, ByCriterias byCriterias)
        {
            return FindFirst(FindOptions.Default, dbTable, byCriterias);
        }

        public static VRecordTable FindAll(string dbTable, ByCriterias byCriterias)
        {
            return FindAll(FindOptions.Default, dbTable, byCriterias);
        }

        /// <summary>
        /// Key names come from the table definition, not the mapping schema, and are stored on the
        /// created record.
        /// </summary>
        private static VRecordInfo ToInfo(string dbTable, DataRow dataRow, IMapSchema mapSchema)
        {
            if (dataRow != null)
            {
                var dbSchema = DbModel.GetTable(dbTable);
                var dbKeys = VInfoCreater.GetDbKeys(dbSchema);

                var schema = mapSchema.BuildRecordSchema();
                return CreateInfo(dbTable, dbKeys, schema, dataRow);
            }
            return null;
        }

        /// <summary>
        /// Unlike ToInfo there is no null check, so dataTable is expected to be non-null; the
        /// schema is built once and shared by every row.
        /// </summary>
        private static VRecordTable ToTable(string dbTable, DataTable dataTable, IMapSchema mapSchema)
        {
            var dbSchema = DbModel.GetTable(dbTable);
            var dbKeys = VInfoCreater.GetDbKeys(dbSchema);

            var schema = mapSchema.BuildRecordSchema();
            VRecordTable recordTable = new VRecordTable(dbTable, dbKeys, schema);
            foreach (DataRow dataRow in dataTable.Rows)
            {
                recordTable.Add(CreateInfo(dbTable, dbKeys, schema, dataRow));
            }
            return recordTable;
        }

        private static VRecordInfo ToInfo(string dbTable, DataRow dataRow, IMapSchema mapSchema, IByFields byFields)
        {
            if (dataRow != null)
            {
                var dbSchema = DbModel.GetTable(dbTable);
                var dbKeys = VInfoCreater.GetDbKeys(dbSchema);

                var schema = mapSchema.BuildRecordSchema(byFields);
                return CreateInfo(dbTable, dbKeys, schema, dataRow);
            }
            return null;
        }

        /// <summary>
        /// Same as the other ToTable, but the shared schema is narrowed by byFields to match the
        /// query that produced the rows.
        /// </summary>
        private static VRecordTable ToTable(string dbTable, DataTable dataTable, IMapSchema mapSchema, IByFields byFields)
        {
            var dbSchema = DbModel.GetTable(dbTable);
            var dbKeys = VInfoCreater.GetDbKeys(dbSchema);

            var schema = mapSchema.BuildRecordSchema(byFields);
            VRecordTable recordTable = new VRecordTable(dbTable, dbKeys, schema);
            foreach (DataRow dataRow in dataTable.Rows)
            {
                recordTable.Add(CreateInfo(dbTable, dbKeys, schema, dataRow));
            }
            return recordTable;
        }

        /// <summary>
        /// Values are handed to Mapping by index, so the row's column order has to match the record
        /// schema positions; DBNull becomes null.
        /// </summary>
        private static VRecordInfo CreateInfo(string dbTable, string[] dbKeys, RecordSchema schema, DataRow dataRow)
        {
            var info = new VRecordInfo(dbTable, dbKeys, schema);
            var dbValues = dataRow.ItemArray;
            var mapValues = new object[dbValues.Length];
            for (int i = 0; i < dbValues.Length; i++)
            {
                if (dbValues[i] != DBNull.Value)
                {
                    mapValues[i] = dbValues[i];
                }
                else mapValues[i] = null;
            }
            info.Mapping(mapValues);
            // Marks the loaded values as accepted so the fresh record starts with no pending
            // changes.
            info.AcceptChanges();
            return info;
        }
    }
}
