/*
 * Stores DyTable definitions by table name and turns their columns into DbColumns on request.
 * Writes from Init and Clear go to the staging set during a VData update and to the live set
 * otherwise; EndUpdate replaces the live set with the staging set in one swap. Every lookup goes
 * through GetTable, which reads only the live set, and a table name with no DyTable gives false,
 * an empty array or null rather than an error.
 */
using System;
using System.Collections.Generic;
using Push.Core;
using Push.Utils;

namespace Push.Data.Mapping
{
    public class DyStore : VData
    {
        private SHashtable hashTables;
        private SHashtable hashUpdate;

        public DyStore(IVDataProvider provider) : base(provider)
        {
            hashTables = new SHashtable();
            hashUpdate = null;
        }
        public override string Name => nameof(DyStore);
        public void Clear()
        {
            UpdateData.Clear();
        }

        public void Init(params DyTable[] listTables)
        {
            var hashTbs = UpdateData;
            foreach (var ct in listTables)
            {
                if (hashTbs.Contains(ct.Name)) Throw.Repeat(ct.Name);

                hashTbs.Add(ct.Name, ct);
            }
        }

        /// <summary>
        /// Chooses the write target: the staging set while IsUpdate() is true, else the live set.
        /// </summary>
        protected SHashtable UpdateData => IsUpdate() ? hashUpdate : hashTables;

        protected override void BeginUpdate()
        {
            base.BeginUpdate();
            // Each update starts empty, so tables not re-added before EndUpdate disappear.
            hashUpdate = new SHashtable();
        }

        protected override void EndUpdate()
        {
            base.EndUpdate();
            System.Threading.Interlocked.Exchange(ref hashTables, hashUpdate);
            System.Threading.Interlocked.Exchange(ref hashUpdate, null);
        }

        private DyTable GetTable(string tableName)
        {
            DyTable dyTable = null;
            // Null when the name is absent or the entry is not a DyTable.
            if (hashTables.Contains(tableName))
            {
                dyTable = hashTables[tableName] as DyTable;
            }

            return dyTable;
        }

        public bool HasColumns(string tableName)
        {
            DyTable dyTable = GetTable(tableName);
            return dyTable != null;
        }

        public bool HasColumn(string tableName, string columnName)
        {
            DyTable dyTable = GetTable(tableName);
            if (dyTable != null)
            {
                return dyTable.Columns.Exists(columnName);
            }

            return false;
        }

        public DyColumn[] GetColumns(string tableName)
        {
            DyTable dyTable = GetTable(tableName);
            if (dyTable != null)
            {
                return dyTable.Columns.ToArray();
            }

            // An unknown table gives a new empty array, not null.
            return new DyColumn[0];
        }

        public DyColumn GetColumn(string tableName, string columnName)
        {
            DyTable dyTable = GetTable(tableName);
            if (dyTable != null)
            {
                return dyTable.Columns[columnName];
            }

            return null;
        }

        public DbColumn[] BuildColumns(DbTable dbTable)
        {
            // Each DyColumn becomes a new DbColumn whose Table is dbTable, in the collection's
            // order; the lookup uses dbTable.Name.
            DyTable dyTable = GetTable(dbTable.Name);
            if (dyTable != null)
            {
                List<DbColumn> columns = new List<DbColumn>();
                foreach (var column in dyTable.Columns)
                {
                    columns.Add(new DbColumn(dbTable, column.Name, column.Type, column.Size));
                }
                return columns.ToArray();
            }

            return new DbColumn[0];
        }

        public DbColumn BuildColumn(DbTable dbTable, string columnName)
        {
            DyTable dyTable = GetTable(dbTable.Name);
            if (dyTable != null)
            {
                DyColumn column = dyTable.Columns[columnName];
                if (column != null)
                {
                    return new DbColumn(dbTable, column.Name, column.Type, column.Size);
                }
            }

            // Reached when the table has no DyTable or the column lookup gives null.
            return null;
        }

       
    }
}
