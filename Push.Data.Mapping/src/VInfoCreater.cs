/*
 * Builds RecordSchema objects for tables looked up by name in DbModel. It also creates VRecordInfo
 * records and VRecordTable tables that carry the table name, its key column names and that schema.
 * Fields are laid out as key columns, then ordinary columns, then dynamic columns from DyManager,
 * and the byFields overloads keep only the names IByFields.IsValid accepts for the table. The
 * shared data-dictionary helper then receives the keys, ordinary columns and dynamic fields as
 * three separate arrays through ApplyV.
 */
using System.Collections.Generic;
using Push.Core;
using Push.Data.Mapping;
using Push.Utils;

namespace Push.Data
{
    public static class VInfoCreater
    {
        static IDDHelper ddHelper;
        static VInfoCreater()
        {
            ddHelper = AppRoot.Get<IDDHelper>();
        }

        /// <summary>
        /// Collects the names of the table's key columns in DbKeys order.
        /// </summary>
        public static string[] GetDbKeys(DbTable db)
        {
            var dbKeys = new List<string>();
            foreach(var item in db.DbKeys)
            {
                dbKeys.Add((item as DbKeyColumn).Name);
            }
            return dbKeys.ToArray();
        }



        /// <summary>
        /// Dynamic columns become fields with only their mapped type; unlike columns built by
        /// BuildField, they get no Flag or Money nullability rules here.
        /// </summary>
        public static RecordSchema BuildSchema(string dbTable)
        {
            var listFields = new List<RecordField>();

            //
            //  增加特殊字段
            //
            var dyCols = DyManager.GetColumns(dbTable);
            if(dyCols.IsNotEmpty())
            {
                foreach(var dyCol in dyCols)
                {
                    var field = new RecordField(dyCol.Name, DHelper.ToType(dyCol.Type));

                    listFields.Add(field);
                }
            }

            return BuildSchema(dbTable, listFields.ToArray());
        }
        public static RecordSchema BuildSchema(string dbTable, RecordField[] dyFields)
        {
            var infoSchema = DbModel.GetTable(dbTable);

            var listFields = new List<RecordField>();

            // Keys and ordinary columns are also gathered in separate lists because ApplyV takes
            // them as separate arguments, while listFields holds the combined order the schema
            // uses.
            var csvKeys = new List<RecordField>();
            var csvProps = new List<RecordField>();

            foreach(DbKeyColumn prop in infoSchema.DbKeys)
            {
                var field = BuildField(prop);

                listFields.Add(field);
                csvKeys.Add(field);
            }
            foreach(DbColumn prop in infoSchema.DbCols)
            {
                var field = BuildField(prop);

                listFields.Add(field);
                csvProps.Add(field);
            }

            listFields.AddRange(dyFields);

            var schema = new RecordSchema(listFields.ToArray());

            //
            //  应用数据字典
            //
            ddHelper.ApplyV(
                dbTable,
                schema,
                csvKeys.ToArray(),
                csvProps.ToArray(),
                dyFields
            );

            return schema;
        }
        /// <summary>
        /// Maps the column's DType through DHelper.ToType; Flag columns become non-nullable with
        /// VHelper's not-null default, Money columns become nullable, and other types keep
        /// RecordField's defaults.
        /// </summary>
        private static RecordField BuildField(DbColumn dbCol)
        {
            var ddType = DHelper.ToType(dbCol.Type);
            var field = new RecordField(dbCol.Name, ddType);

            if(dbCol.Type == DType.Flag)
            {
                field.Properties.CanNull = false;
                field.Properties.DefValue = VHelper.GetNotNullDefault(field.Type);
            }
            else if(dbCol.Type == DType.Money)
            {
                field.Properties.CanNull = true;
            }

            return field;
        }


        public static RecordSchema BuildSchema(string dbTable, IByFields byFields)
        {
            var listFields = new List<RecordField>();

            //
            //  增加特殊字段
            //
            var dyCols = DyManager.GetColumns(dbTable);
            if(dyCols.IsNotEmpty())
            {
                foreach(var dyCol in dyCols)
                {
                    var field = new RecordField(dyCol.Name, DHelper.ToType(dyCol.Type));

                    listFields.Add(field);
                }
            }

            return BuildSchema(dbTable, listFields.ToArray(), byFields);
        }
        public static RecordSchema BuildSchema(string dbTable, RecordField[] dyFields, IByFields byFields)
        {
            var infoSchema = DbModel.GetTable(dbTable);

            var listFields = new List<RecordField>();

            var csvKeys = new List<RecordField>();
            var csvProps = new List<RecordField>();
            var dyCols = new List<RecordField>();

            foreach(DbKeyColumn prop in infoSchema.DbKeys)
            {
                // A key column rejected by IsValid is left out of the schema, yet NewInfo and
                // NewTable still pass every key name from GetDbKeys.
                if(byFields.IsValid(dbTable, prop.Name))
                {
                    var field = BuildField(prop);

                    listFields.Add(field);
                    csvKeys.Add(field);
                }

            }
            foreach(DbColumn prop in infoSchema.DbCols)
            {
                if(byFields.IsValid(dbTable, prop.Name))
                {
                    var field = BuildField(prop);

                    listFields.Add(field);
                    csvProps.Add(field);
                }

            }

            // Only dynamic fields that pass the filter go to ApplyV, while the unfiltered overload
            // passes the whole dyFields array.
            foreach(var field in dyFields)
            {
                if(byFields.IsValid(dbTable, field.Name))
                {
                    listFields.Add(field);
                    dyCols.Add(field);

                }
            }

            var schema = new RecordSchema(listFields.ToArray());

            //
            //  应用数据字典
            //
            ddHelper.ApplyV(
                dbTable,
                schema,
                csvKeys.ToArray(),
                csvProps.ToArray(),
                dyCols.ToArray()
            );

            return schema;
        }



        /// <summary>
        /// Looks the table up for its keys, then builds the schema by the model's own table name,
        /// which is also the name given to the record.
        /// </summary>
        public static VRecordInfo NewInfo(string dbTable)
        {
            var dbTbl = DbModel.GetTable(dbTable);
            var keys = GetDbKeys(dbTbl);
            var schema = BuildSchema(dbTbl.Name);

            return new VRecordInfo(dbTbl.Name, keys, schema);
        }


        /// <summary>
        /// Rebuilds the schema on each call, so the table picks up the dynamic columns registered
        /// at that moment.
        /// </summary>
        public static VRecordTable NewTable(string dbTable)
        {
            var dbTbl = DbModel.GetTable(dbTable);
            var keys = GetDbKeys(dbTbl);
            var schema = BuildSchema(dbTbl.Name);

            return new VRecordTable(dbTbl.Name, keys, schema);
        }

        /// <summary>
        /// Filtered variant: the schema holds only the fields accepted by byFields, but the key
        /// list is still the table's full set.
        /// </summary>
        public static VRecordInfo NewInfo(string dbTable, IByFields byFields)
        {
            var dbTbl = DbModel.GetTable(dbTable);
            var keys = GetDbKeys(dbTbl);
            var schema = BuildSchema(dbTbl.Name, byFields);

            return new VRecordInfo(dbTbl.Name, keys, schema);
        }


        public static VRecordTable NewTable(string dbTable, IByFields byFields)
        {
            var dbTbl = DbModel.GetTable(dbTable);
            var keys = GetDbKeys(dbTbl);
            var schema = BuildSchema(dbTbl.Name, byFields);

            return new VRecordTable(dbTbl.Name, keys, schema);
        }


    }
}
