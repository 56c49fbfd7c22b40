/*
 * Holds DcTable definitions by name for DcManager. Init and Clear write into the staging set
 * during a VData update and into the live set otherwise; EndUpdate swaps the staging set in whole,
 * and GetTable and HasTable read only the live set.
 */
using System;
using Push.Utils;
using Push.Core;

namespace Push.Data.Mapping
{
    public class DcStore : VData
    {
        /// <summary>
        /// Non-generic table, so GetTable casts entries back to DcTable.
        /// </summary>
        private SHashtable hashTables;
        private SHashtable hashUpdate;
        public DcStore(IVDataProvider provider) : base(provider)
        {
            hashTables = new SHashtable();
            hashUpdate = null;
        }

        public override string Name => nameof(DcStore);

        public void Clear()
        {
            UpdateData.Clear();
        }

        public void Init(params DcTable[] listTables)
        {
            var hashTbs = UpdateData;
            foreach (var ct in listTables)
            {
                if (hashTbs.Contains(ct.Name)) Throw.Repeat(ct.Name);

                hashTbs.Add(ct.Name, ct);
            }
        }
        protected SHashtable UpdateData => IsUpdate() ? hashUpdate : hashTables;

        protected override void BeginUpdate()
        {
            base.BeginUpdate();
            hashUpdate = new SHashtable();
        }

        protected override void EndUpdate()
        {
            base.EndUpdate();
            System.Threading.Interlocked.Exchange(ref hashTables,hashUpdate);
            System.Threading.Interlocked.Exchange(ref hashUpdate,null);
        }

        public DcTable GetTable(string tableName)
        {
            DcTable dcTable = null;
            if (hashTables.Contains(tableName))
            {
                // The as cast yields null if an entry is not a DcTable; a missing name also leaves
                // null.
                dcTable = hashTables[tableName] as DcTable;
            }
            return dcTable;
        }

        public bool HasTable(string tableName)
        {
            return hashTables.Contains(tableName);
        }
    }
}
