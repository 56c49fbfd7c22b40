/*
 * Holds, per table name, a list of extra columns, each pairing a name with a provider string.
 * CustExtraManager forwards every call to a CustExtraStore fetched from AppConfig.Store. The store
 * keeps two hashtables: the live one that HasExtras and GetExtras read, and a fresh one created by
 * BeginUpdate that Init and Clear write to while an update is in progress. EndUpdate swaps the
 * fresh table in, so readers keep seeing the old set until the whole update has finished.
 */
using System;
using System.Threading;
using Push.Core;
using Push.Utils;

namespace Push.Data.Query
{
    public class CustExtraColumn : INamedItem
    {
        public CustExtraColumn(string name, string provider)
        {
            this.Name = name;
            this.Provider = provider;
        }
        public string Name
        {
            get;
        }
        public string Provider
        {
            get;
        }
    }

    public static class CustExtraManager
    {

        /// <summary>
        /// Fetched on every access rather than cached here, so each call goes to whatever store
        /// AppConfig.Store returns at that moment.
        /// </summary>
        public static CustExtraStore Store
        {
            get => AppConfig.Store.GetOrBuild<CustExtraStore>();
        }

        public static void Clear()
        {
            Store.Clear();
        }
        public static void Init(params CustExtraTable[] listTables)
        {
            Store.Init(listTables);
        }
        public static bool HasExtras(string tableName)
        {
            return Store.HasExtras(tableName);
        }
        public static CustExtraColumn[] GetExtras(string tableName)
        {
            return Store.GetExtras(tableName);
        }
    }

    public class CustExtraStore : VData
    {
        private SHashtable hashTables;
        private SHashtable hashUpdate;

        public CustExtraStore(IVDataProvider provider) : base(provider)
        {
            this.hashTables = new SHashtable();
            this.hashUpdate = null;
        }
        public override string Name
        {
            get => typeof(CustExtraStore).Name;
        }

        public void Clear()
        {
            UpdateData.Clear();
        }
        public void Init(params CustExtraTable[] listTables)
        {
            var data = this.UpdateData;
            foreach(var table in listTables)
            {
                // Throw.Repeat is raised for a table name already present in the target hashtable,
                // including one added earlier in the same call.
                if(data.Contains(table.Name))
                    Throw.Repeat(table.Name);
                
                data.Add(table.Name, table);
            }
        }

        /// <summary>
        /// Outside an update hashUpdate is null, so writes then go straight to the live table.
        /// </summary>
        protected SHashtable UpdateData
        {
            get
            {
                if(!this.IsUpdate())
                    return this.hashTables;
                
                return this.hashUpdate;
            }
        }

        protected override void BeginUpdate()
        {
            base.BeginUpdate();
            
            this.hashUpdate = new SHashtable();
            
        }
        protected override void EndUpdate()
        {
            base.EndUpdate();

            // Moves the table filled during the update into the live field, then drops the update
            // reference so later writes go to the live table again.
            Interlocked.Exchange(ref hashTables, hashUpdate);
            Interlocked.Exchange(ref hashUpdate, null);
        }


        private CustExtraTable GetTable(string tableName)
        {
            CustExtraTable table = null;

            if(this.hashTables.Contains(tableName))
            {
                table = this.hashTables[tableName] as CustExtraTable;
            }

            return table;
        }

        public bool HasExtras(string tableName)
        {
            var table = this.GetTable(tableName);

            return (table != null);
        }
        /// <summary>
        /// Returns an empty array for an unknown table, never null, so callers can loop over the
        /// result without a check.
        /// </summary>
        public CustExtraColumn[] GetExtras(string tableName)
        {
            var table = this.GetTable(tableName);

            if(table != null)
            {
                return table.Columns.ToArray();
            }
            else
                return new CustExtraColumn[0];
        }
    }


    public class CustExtraTable
    {
        public CustExtraTable(string name, CustExtraColumn[] columns)
        {
            this.Name = name;
            this.Columns = new NamedFixedCollection<CustExtraColumn>(columns);
        }

        public string Name
        {
            get;
        }

        public NamedFixedCollection<CustExtraColumn> Columns
        {
            get;
        }
    }
}
