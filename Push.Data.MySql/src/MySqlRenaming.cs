/*
 * Implements the same naming contract as MySqlNaming, but gives each distinct table a generated
 * alias T0, T1 and so on in first-request order. The aliases are cached in a Hashtable, so
 * repeated requests for one table return the same alias.
 */
using System;
using System.Collections;
using Push.Data.Query;

namespace Push.Data.MySql
{
    public class MySqlRenaming : ISqlNaming
    {
        public MySqlRenaming()
        {
            index = 0;
            hashTables = new Hashtable();
        }

        int index;
        Hashtable hashTables;

        public string GetAlias(ITable table)
        {
            if (!hashTables.Contains(table))
            {
                var alias = $"T{index++}";
                hashTables.Add(table, alias);
            }

            return (string)hashTables[table];
        }

        public string GetAlias(IParameter pa) => pa.Name ?? "";
        public string GetAlias(IParameter pa, int index) => string.Format("{0}{1}", pa.Name, index);
    }
}
