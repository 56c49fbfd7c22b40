/*
 * Defines a custom table registered through DbCustManager; AsNew rebuilds it with the same name
 * and config key and copies keys, columns and relations, so As returns a DbCustTable.
 */
using System;
using Push.Data.Query;
using Push.Core;
using Push.Utils;

namespace Push.Data.Mapping
{
    [Serializable]
    public class DbCustTable : DbTable
    {
        public DbCustTable(string name, string configKey) : base(name, configKey)
        {
        }

        protected override BaseTable AsNew()
        {
            DbCustTable table = new DbCustTable(Name, ConfigKey);
            CopyDbKeys(table);
            CopyDbCols(table);
            CopyRelations(table);
            return table;
        }

        public new DbCustTable As(string alias)
        {
            return (DbCustTable)base.As(alias);
        }

        public override string ToString()
        {
            return Fmt.Format(R.G(103006001), Name);
        }
    }
}
