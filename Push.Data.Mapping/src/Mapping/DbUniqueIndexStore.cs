/*
 * Registers unique indexes under "Table:Index" names. During a VData update, Init and Clear write
 * into a fresh staging set that EndUpdate swaps in whole; outside an update they write to the
 * published set, which is the only one GetIndex reads.
 */
using System;
using Push.Utils;
using Push.Core;


namespace Push.Data.Mapping
{
    public class DbUniqueIndexStore : VData
    {
        private SHashtable<DbUniqueIndex> hashIndexes;
        private SHashtable<DbUniqueIndex> hashUpdate;

        public DbUniqueIndexStore(IVDataProvider provider) : base(provider)
        {
            hashIndexes = new SHashtable<DbUniqueIndex>();
            hashUpdate = null;
        }

        public override string Name => nameof(DbUniqueIndexStore);

        public void Clear()
        {
            UpdateData.Clear();
        }

        public void Init(params DbUniqueIndex[] listIndexes)
        {
            // A "Table:Index" name already in the target set is reported through Throw.Repeat.
            var hashTbs = UpdateData;
            foreach (var ui in listIndexes)
            {
                if (hashTbs.Contains(ui.Name)) Throw.Repeat(ui.Name);

                hashTbs.Add(ui.Name, ui);
            }
        }

        protected SHashtable<DbUniqueIndex> UpdateData => IsUpdate() ? hashUpdate : hashIndexes;

        protected override void BeginUpdate()
        {
            base.BeginUpdate();
            hashUpdate = new SHashtable<DbUniqueIndex>();
        }

        protected override void EndUpdate()
        {
            base.EndUpdate();
            System.Threading.Interlocked.Exchange(ref hashIndexes, hashUpdate);
            System.Threading.Interlocked.Exchange(ref hashUpdate, null);
        }

        public DbUniqueIndex GetIndex(string tableName, string indexName)
        {
            // Builds the key the same way DbUniqueIndex.Name does, e.g. "User" and "Email" give
            // "User:Email".
            string name = $"{tableName}:{indexName}";
            if (hashIndexes.Contains(name))
            {
                return hashIndexes[name];
            }

            // A missing index yields null rather than an exception.
            return null;
        }
    }
}
