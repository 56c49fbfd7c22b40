/*
 * Builds a map schema directly from a table's model. Each key column becomes a map key and each
 * column a map field, with no extern or extra mappings. The columns DyManager returns for the
 * table are kept apart as DyColumns. Both BuildRecordSchema overloads turn those columns into
 * extra record fields and hand them, with the table name, to VInfoCreater.
 */
using Push.Data.Mapping;
using Push.Data.Query;

namespace Push.Data.Server
{
    public class DbMapSchema : IMapSchema
    {
        public DbMapSchema(string dbTable)
        {
            var table = DbModel.GetTable(dbTable);
            var keys = new System.Collections.Generic.List<IMapKey>();
            var fields = new System.Collections.Generic.List<IMapField>();

            // Items are cast with as, so an item of another type is passed on as null instead of
            // throwing here.
            foreach (object col in table.DbKeys)
            {
                keys.Add(new DbMapKey(col as DbKeyColumn));
            }

            foreach (object col in table.DbCols)
            {
                fields.Add(new DbMapField(col as DbColumn));
            }
            
            this.DbTable = table.Name;
            this.Keys = keys.ToArray();
            this.Fields = fields.ToArray();
            // Empty arrays rather than null let callers loop over Externs and Extras without null
            // checks.
            this.Externs = new IMapExtern[0];
            this.Extras = new IMapExtra[0];
            this.DyColumns = DyManager.BuildColumns(table);
        }

        public string DbTable
        {
            get;
        }

        public IMapKey[] Keys
        {
            get;
        }

        public IMapField[] Fields
        {
            get;
        }

        public IMapExtern[] Externs
        {
            get;
        }

        public IMapExtra[] Extras
        {
            get;
        }


        public DbColumn[] DyColumns
        {
            get;
        }


        public RecordSchema BuildRecordSchema()
        {
            var extFields = new System.Collections.Generic.List<RecordField>();
            foreach (var dyCol in DyColumns)
            {
                // Each dynamic column becomes a record field named after the column, with the CLR
                // type its column type converts to through ToType.
                var field = new RecordField(dyCol.Name, dyCol.Type.ToType());
                extFields.Add(field);
            }

            return VInfoCreater.BuildSchema(this.DbTable, extFields.ToArray());
        }

        public RecordSchema BuildRecordSchema(IByFields byFields)
        {
            var extFields = new System.Collections.Generic.List<RecordField>();
            foreach (var dyCol in DyColumns)
            {
                var field = new RecordField(dyCol.Name, dyCol.Type.ToType());
                extFields.Add(field);
            }

            return VInfoCreater.BuildSchema(this.DbTable, extFields.ToArray(), byFields);
        }
    }
}
