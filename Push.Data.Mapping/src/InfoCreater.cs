/*
 * Builds RecordSchema objects for record types described by InfoSchemaFactory and creates empty
 * records and tables over them. Fields are always laid out as key properties, then ordinary
 * properties, then dynamic fields read from DyManager for the type's table, then extern
 * properties. The byFields overloads keep only the names that IByFields.IsValid accepts for that
 * table. After the schema is built, the data-dictionary helper resolved from AppRoot is applied to
 * it with the table name, the property-backed fields paired with their properties, and the dynamic
 * fields passed separately.
 */
using System.Collections.Generic;
using Push.Core;
using Push.Data.Mapping;
using Push.Utils;

namespace Push.Data
{
    public static class InfoCreater
    {
        /// <summary>
        /// Resolved once in the static constructor and shared by every BuildSchema call.
        /// </summary>
        static IDDHelper ddHelper;
        static InfoCreater()
        {
            ddHelper = AppRoot.Get<IDDHelper>();
        }

        /// <summary>
        /// Turns each dynamic column currently registered for the table into a field before
        /// delegating, so callers without their own dynamic field list still get those columns.
        /// </summary>
        public static RecordSchema BuildSchema(System.Type infoType)
        {
            var infoSchema = InfoSchemaFactory.Get(infoType);

            var listFields = new List<RecordField>();

            //
            //  增加特殊字段
            //
            var dyCols = DyManager.GetColumns(infoSchema.DbTable);
            if(dyCols.IsNotEmpty())
            {
                foreach(var dyCol in dyCols)
                {
                    var field = new RecordField(dyCol.Name, DHelper.ToType(dyCol.Type));

                    // Flag columns become non-nullable with VHelper's not-null default for the
                    // mapped type, while Money columns are explicitly nullable; other types keep
                    // RecordField's own defaults.
                    if(dyCol.Type == DType.Flag)
                    {
                        field.Properties.CanNull = false;
                        field.Properties.DefValue = VHelper.GetNotNullDefault(field.Type);
                    }
                    else if(dyCol.Type == DType.Money)
                    {
                        field.Properties.CanNull = true;
                    }

                    listFields.Add(field);
                }
            }

            return BuildSchema(infoType, listFields.ToArray());
        }
        public static RecordSchema BuildSchema(System.Type infoType, RecordField[] dyFields)
        {
            var infoSchema = InfoSchemaFactory.Get(infoType);
            string tableName = infoSchema.DbTable;


            var listFields = new List<RecordField>();
            var ddFields = new List<DDApplyField>();

            // Keys are added before Props and Externs, and this order becomes the schema's field
            // order; dynamic fields land between the ordinary and the extern properties.
            infoSchema.Keys.ForEach(prop=>{
                var field = BuildField(prop);

                listFields.Add(field);
                ddFields.Add(new DDApplyField(field, prop));
            });
            infoSchema.Props.ForEach(prop=>{
                var field = BuildField(prop);

                listFields.Add(field);
                ddFields.Add(new DDApplyField(field, prop));
            });

            // Dynamic fields get no DDApplyField pairing because they have no backing property;
            // the data dictionary receives them through the last Apply argument instead.
            listFields.AddRange(dyFields);

            infoSchema.Externs.ForEach(prop=>{
                RecordField field = BuildField(prop);

                listFields.Add(field);
                ddFields.Add(new DDApplyField(field, prop));
            });
            

            var schema = new RecordSchema(listFields.ToArray());

            //
            //  应用数据字典
            //
            ddHelper.Apply(
                tableName,
                schema,
                ddFields.ToArray(),
                dyFields
            );

            return schema;
        }

        /// <summary>
        /// Only a non-nullable property changes the field: it sets CanNull false and copies the
        /// property's DefValue. A nullable property leaves RecordField's defaults untouched,
        /// including its default value.
        /// </summary>
        private static RecordField BuildField(BaseInfoProperty prop)
        {
            var field = new RecordField(prop.Name, prop.Type);

            if(!prop.CanNull)
            {
                field.Properties.CanNull = prop.CanNull;
                field.Properties.DefValue = prop.DefValue;
            }

            return field;
        }

        public static RecordSchema BuildSchema(System.Type infoType, IByFields byFields)
        {
            var infoSchema = InfoSchemaFactory.Get(infoType);
            string tableName = infoSchema.DbTable;

            var listFields = new List<RecordField>();

            var dyCols = DyManager.GetColumns(infoSchema.DbTable);
            if(dyCols.IsNotEmpty())
            {
                foreach(var dyCol in dyCols)
                {
                    var field = new RecordField(dyCol.Name, DHelper.ToType(dyCol.Type));

                    if(dyCol.Type == DType.Flag)
                    {
                        field.Properties.CanNull = false;
                        field.Properties.DefValue = VHelper.GetNotNullDefault(field.Type);
                    }
                    else if(dyCol.Type == DType.Money)
                    {
                        field.Properties.CanNull = true;
                    }

                    listFields.Add(field);
                }
            }

            return BuildSchema(infoType, listFields.ToArray(), byFields);
        }
        public static RecordSchema BuildSchema(System.Type infoType, RecordField[] dyFields, IByFields byFields)
        {
            var infoSchema = InfoSchemaFactory.Get(infoType);
            string tableName = infoSchema.DbTable;

            var listFields = new List<RecordField>();
            var ddFields = new List<DDApplyField>();

            var dyCols = new List<RecordField>();

            infoSchema.Keys.ForEach(prop=>{
                // The same filter applies to keys, so a key field that IsValid rejects is left out
                // of the schema.
                if(byFields.IsValid(tableName, prop.Name))
                {
                    var field = BuildField(prop);

                    listFields.Add(field);
                    ddFields.Add(new DDApplyField(field, prop));                   
                }

            });
            infoSchema.Props.ForEach(prop=>{
                if(byFields.IsValid(tableName, prop.Name))
                {
                    var field = BuildField(prop);

                    listFields.Add(field);
                    ddFields.Add(new DDApplyField(field, prop));                    
                }

            });

            // Only dynamic fields that pass the filter reach the data dictionary, unlike the
            // unfiltered overload, which passes the whole dyFields array.
            foreach(var field in dyFields)
            {
                if(byFields.IsValid(tableName, field.Name))
                {
                    listFields.Add(field);
                    dyCols.Add(field);

                }
            }

            infoSchema.Externs.ForEach(prop=>{
                if(byFields.IsValid(tableName, prop.Name))
                {
                    RecordField field = BuildField(prop);

                    listFields.Add(field);
                    ddFields.Add(new DDApplyField(field, prop));
                }

            });

            var schema = new RecordSchema(listFields.ToArray());

            //
            //  应用数据字典
            //
            ddHelper.Apply(
                tableName,
                schema,
                ddFields.ToArray(),
                dyCols.ToArray()
            );

            return schema;
        }


        /// <summary>
        /// Builds a fresh schema on each call and passes it to a TInfo constructor that takes a
        /// RecordSchema; Activator throws MissingMethodException when TInfo has no such
        /// constructor.
        /// </summary>
        public static TInfo NewInfo<TInfo>() where TInfo : RecordInfo
        {
            var infoType = typeof(TInfo);
            var schema = BuildSchema(infoType);

            return (TInfo)System.Activator.CreateInstance(infoType, schema);
        }


        public static RecordTable<TInfo> NewTable<TInfo>() where TInfo : RecordInfo
        {
            var infoType = typeof(TInfo);
            var schema = BuildSchema(infoType);

            return new RecordTable<TInfo>(schema);
        }

        public static TInfo NewInfo<TInfo>(IByFields byFields) where TInfo : RecordInfo
        {
            var infoType = typeof(TInfo);
            var schema = BuildSchema(infoType, byFields);

            return (TInfo)System.Activator.CreateInstance(infoType, schema);
        }


        /// <summary>
        /// Filtered counterpart of NewTable: the schema holds only the fields accepted by byFields
        /// for the type's table.
        /// </summary>
        public static RecordTable<TInfo> NewTable<TInfo>(IByFields byFields) where TInfo : RecordInfo
        {
            var infoType = typeof(TInfo);
            var schema = BuildSchema(infoType, byFields);

            return new RecordTable<TInfo>(schema);
        }

    }
}
