/*
 * Caches DbTable instances for a single query build, keyed by the table name plus alias. Repeated
 * requests therefore return the same object, which joins and column selections share.
 */
using System;
using System.Linq;
using Push.Data.Mapping;
using Push;

namespace Push.Data.Server
{
    public class DbTableHelper
    {
        #region Fields
        private SHashtable hashTables;
        #endregion
        public DbTableHelper()
        {
            hashTables = new SHashtable();
        }
        #region Method

        public DbTable GetOrCreate(string table)
        {
            return GetOrCreate(table, String.Empty);
        }
        /// <summary>
        /// ("Order","o") gives the key "Order o" and DbModel.GetTable("Order").As("o"); later calls
        /// return the cached instance. A blank alias keys by the bare name and leaves the table
        /// unaliased.
        /// </summary>
        public DbTable GetOrCreate(string table, string alias)
        {
            string name = !alias.IsBlank() ? string.Format("{0} {1}", table, alias) : table;
            if (!hashTables.Contains(name))
            {
                DbTable mtable = DbModel.GetTable(table);
                if (!alias.IsBlank())
                {
                    mtable = mtable.As(alias) as DbTable;
                }
                hashTables.Add(name, mtable);
            }
            return (DbTable)hashTables[name];
        }
        public bool Contains(string table)
        {
            return Contains(table, String.Empty);
        }
        /// <summary>
        /// Uses the same key rule as GetOrCreate so the two agree.
        /// </summary>
        public bool Contains(string table, string alias)
        {
            string name = !alias.IsBlank() ? string.Format("{0} {1}", table, alias) : table;
            return hashTables.Contains(name);
        }
        #endregion
    }
}
