/*
 * Builds a mapping schema for an entity by wrapping each key, property, extern and extra of its
 * InfoSchema, and adds dynamic columns from the table when the type implements IDataMapping.
 * Record schemas built from it pass those dynamic columns, with the entity type, to InfoCreater.
 * TimeStampManager compares timestamps: for a qualifying entity it reads the stored DateTimeStamp
 * value under an update lock, filtered by the entity's primary key values, and throws when it
 * differs from the entity's own. A per-thread counter turns the check off between Locked and
 * UnLocked calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Push.Core;
using Push.Data.Mapping;
using Push.Data.Query;
using Push.Utils;

namespace Push.Data.Server
{
    /// <summary>
    /// 实体映射模式
    /// </summary>
    public class MapSchema : IMapSchema
    {
        public MapSchema(InfoSchema schema)
        {
            Schema = schema;

            // Wrapping follows the order of the InfoSchema collections, so Keys, Fields, Externs
            // and Extras keep the positions of their source members.
            List<IMapKey> listKeys = new List<IMapKey>();
            List<IMapField> listFields = new List<IMapField>();
            List<IMapExtern> listExterns = new List<IMapExtern>();
            List<IMapExtra> listExtras = new List<IMapExtra>();
            Schema.Keys.ForEach(k => listKeys.Add(new InfoMapKey(k)));
            Schema.Props.ForEach(f => listFields.Add(new InfoMapField(f)));
            Schema.Externs.ForEach(f => listExterns.Add(new InfoMapExtern(f)));
            Schema.Extras.ForEach(f => listExtras.Add(new InfoMapExtra(f)));
            Keys = listKeys.ToArray();
            Fields = listFields.ToArray();
            Externs = listExterns.ToArray();
            Extras = listExtras.ToArray();

            // Starts as an empty array so callers can loop over DyColumns without a null check; it
            // is replaced only when dynamic columns are not ignored and the type implements
            // IDataMapping.
            DyColumns = new DbColumn[0];
            if (!schema.IgnoreDyColumns && typeof(IDataMapping).IsAssignableFrom(schema.Type))
            {
                // DbTable here is the table-name property, which reads through Schema, so Schema
                // must already be assigned above.
                var dbTable = DbModel.GetTable(DbTable);
                DyColumns = DyManager.BuildColumns(dbTable);
            }
        }

        public string DbTable => Schema.DbTable;

        public InfoSchema Schema { get; }

        public IMapKey[] Keys { get; }

        public IMapField[] Fields { get; }

        public IMapExtern[] Externs { get; }

        public IMapExtra[] Extras { get; }

        public DbColumn[] DyColumns { get; }

        /// <summary>
        /// 构建一个与当前映射模式对应的记录模式
        /// </summary>
        /// <returns></returns>
        public RecordSchema BuildRecordSchema()
        {
            // Each dynamic column becomes a record field with its column name and the CLR type
            // converted from its column type.
            List<RecordField> recordFields = new List<RecordField>();
            foreach (var col in DyColumns)
            {
                var field = new RecordField(col.Name, col.Type.ToType());
                recordFields.Add(field);
            }
            return InfoCreater.BuildSchema(Schema.Type, recordFields.ToArray());
        }

        /// <summary>
        /// Same field list as the parameterless overload, but byFields is passed on so the record
        /// schema follows the caller's field selection.
        /// </summary>
        public RecordSchema BuildRecordSchema(IByFields byFields)
        {
            List<RecordField> recordFields = new List<RecordField>();
            foreach (var col in DyColumns)
            {
                var field = new RecordField(col.Name, col.Type.ToType());
                recordFields.Add(field);
            }
            return InfoCreater.BuildSchema(Schema.Type, recordFields.ToArray(), byFields);
        }
    }

    /// <summary>
    /// 时标管理器
    /// </summary>
    public static class TimeStampManager
    {
        #region 常量定义

        /// <summary>
        /// 时标列名称
        /// </summary>
        internal const string DATETIMESTAMP = "DateTimeStamp";

        #endregion

        #region 线程锁定计数器

        /// <summary>
        /// 线程锁定计数器
        /// </summary>
        [ThreadStatic]
        static long locked = 0;

        /// <summary>
        /// 锁定线程不进行时标判断与设置
        /// </summary>
        public static void Locked()
        {
            // locked is ThreadStatic, so each thread has its own count; calls nest, and every
            // Locked needs a matching UnLocked before checks resume on that thread.
            System.Threading.Interlocked.Increment(ref locked);
        }

        /// <summary>
        /// 解锁线程
        /// </summary>
        public static void UnLocked()
        {
            System.Threading.Interlocked.Decrement(ref locked);
        }

        /// <summary>
        /// 如果线程被锁定不在计数，则返回 True
        /// </summary>
        public static bool IsLocked
        {
            get
            {
                // Any nonzero count, including a negative one left by an extra UnLocked, reports
                // the thread as locked.
                return System.Threading.Interlocked.Read(ref locked) != 0;
            }
        }

        #endregion

        /// <summary>
        /// 根据实体判断是否使用时标
        /// </summary>
        /// <param name="info">实体对象</param>
        /// <returns></returns>
        public static bool UseTimeStamp(object info)
        {
            // Returns true only when info is a non-null ITimeStamp, the DateTimeStamp switch in
            // DbConfig.State is Open, the type has both TimeStamp and Table attributes, and that
            // table has a DateTimeStamp column; any other case returns false.
            if (info != null && info is ITimeStamp
                && DbConfig.State.DateTimeStamp == DbRunState.Open)
            {
                var type = info.GetType();
                if (type.IsDefined<TimeStampAttribute>()
                    && type.IsDefined<TableAttribute>())
                {
                    var dbTableName = type.GetAttribute<TableAttribute>().Table;
                    var dbTable = DbModel.GetTable(dbTableName);
                    return dbTable.Contains(DATETIMESTAMP);
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing while the thread is locked or when UseTimeStamp is false; otherwise throws
        /// a WarnException if the stored timestamp differs from the entity's TimeStamp.
        /// </summary>
        public static void AssertTimeStamp(object info)
        {
            if (!IsLocked
                && UseTimeStamp(info))
            {
                var type = info.GetType();
                var mapSchema = InfoSchemaFactory.Get(type).AsFixed();
                var dbTable = DbModel.GetTable(mapSchema.DbTable);

                SelectQuery query = new SelectQuery();
                query.From(dbTable);
                // A NULL stored timestamp reads as 0, so it matches only an entity whose TimeStamp
                // is 0.
                query.Select(Functions.IsNull(dbTable[DATETIMESTAMP], 0));
                // Requests an update lock on the matched row, and the read below runs with the
                // ReadWrite intention.
                query.SetLock(LockMode.UpdateLock);

                DbColumnValue[] keyValues;
                // IDataMapping entities give their values as an array ordered by their record
                // schema, so key values are found by position; other entities are read through
                // each key mapping.
                if (info is IDataMapping)
                {
                    var schema = (info as IDataMapping).Schema;
                    var values = (info as IDataMapping).Mapping();
                    keyValues = GetKeyValues(mapSchema, dbTable, schema, values);
                }
                else
                    keyValues = GetKeyValues(mapSchema, dbTable, info);

                foreach (var kv in keyValues)
                {
                    query.Where(DQL.Eq(kv.Column, kv.Value));
                }
                object dbTimeStamp = query.ExecuteScalar(DbIntention.ReadWrite);
                // The scalar is converted with ToLong before comparing; for example a stored 5
                // against an entity TimeStamp of 4 throws.
                if (dbTimeStamp.ToLong() != (info as ITimeStamp).TimeStamp)
                    throw new WarnException(
                        1080010
                        , string.Format(R.G(108012001, "")
                        , info));
            }
        }

        /// <summary>
        /// Keys absent from the record schema (MappingIndex returns -1) are skipped, and every
        /// table key still unmatched afterwards is listed in one WarnException; for example, table
        /// keys A and B with only A present reports B.
        /// </summary>
        private static DbColumnValue[] GetKeyValues(IMapSchema schema, DbTable dbTable, RecordSchema recordSchema, object[] mapValues)
        {
            var nameList = new List<string>();
            foreach (var k in dbTable.DbKeys)
                nameList.Add(k.Name);

            var list = new List<DbColumnValue>();
            foreach (var map in schema.Keys)
            {
                var mapIdx = recordSchema.MappingIndex(map.MapName);
                if (mapIdx == -1) continue;

                var dbKey = GetDbKey(dbTable, map.DbColumn);
                list.Add(new DbColumnValue(dbKey, mapValues[mapIdx]));
                nameList.Remove(dbKey.Name);
            }
            if (nameList.Count > 0)
            {
                throw new WarnException(
                    1080005
                    , string.Format(R.G(108004001, "")
                    , dbTable.Name
                    , string.Join(", ", nameList.ToArray())));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Unlike the record overload, every mapped key is read here, so only table keys that no
        /// mapping names are left unmatched.
        /// </summary>
        private static DbColumnValue[] GetKeyValues(IMapSchema schema, DbTable dbTable, object info)
        {
            var nameList = new List<string>();
            foreach (var k in dbTable.DbKeys)
                nameList.Add(k.Name);

            var list = new List<DbColumnValue>();
            foreach (var map in schema.Keys)
            {
                var dbKey = GetDbKey(dbTable, map.DbColumn);
                list.Add(new DbColumnValue(dbKey, map.GetValue(info)));
                nameList.Remove(dbKey.Name);
            }
            if (nameList.Count > 0)
            {
                throw new WarnException(
                    1080005
                    , string.Format(R.G(108004001, "")
                    , dbTable.Name
                    , string.Join(", ", nameList.ToArray())));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Throws a WarnException naming the table and column when the column is not a key of the
        /// table, so callers never receive null.
        /// </summary>
        private static DbKeyColumn GetDbKey(DbTable dbTable, string keyColName)
        {
            var dbKey = dbTable.GetDbKey(keyColName);
            if (dbKey is null)
                throw new WarnException(
                    1080002
                    , string.Format(R.G(108001002, "")
                    , dbTable.Name
                    , keyColName));
            return dbKey;
        }
    }

}
