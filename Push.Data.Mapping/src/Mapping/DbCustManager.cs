/*
 * Keeps a registry of DbCustTable definitions by name, reached through a static facade.
 * DbCustStore keeps a live hashtable that readers use; while the VData update hooks are active,
 * InitTables and ClearTables write into a separate staging table instead. EndUpdate swaps that
 * staging table in whole, so the published set changes at once and any table not re-added during
 * the update is dropped.
 */
using System;
using Push.Core;
using Push.Utils;

namespace Push.Data.Mapping
{
    public static class DbCustManager
    {
        /// <summary>
        /// Resolves the store through AppConfig.Store.GetOrBuild on every access rather than
        /// caching it here.
        /// </summary>
        public static DbCustStore Store => AppConfig.Store.GetOrBuild<DbCustStore>();

        #region 管理Cust表

        public static void ClearTables()
        {
            Store.ClearTables();
        }

        public static void InitTables(params DbCustTable[] listTables)
        {
            Store.InitTables(listTables);
        }

        public static DbTable GetTable(string tableName)
        {
            return Store.GetTable(tableName);
        }

        public static bool HasTable(string tableName)
        {
            return Store.HasTable(tableName);
        }

        #endregion
    }


    public class DbCustStore : VData
    {
        /// <summary>
        /// Published set, the one GetTable and HasTable read.
        /// </summary>
        private SHashtable<DbCustTable> hashCusts;
        /// <summary>
        /// Staging set; null outside an update.
        /// </summary>
        private SHashtable<DbCustTable> hashUpdate;

        public DbCustStore(IVDataProvider provider) : base(provider)
        {
            hashCusts = new SHashtable<DbCustTable>();
            hashUpdate = null;
        }

        public override string Name => nameof(DbCustStore);

        public void ClearTables()
        {
            UpdateData.Clear();
        }

        public void InitTables(params DbCustTable[] listTables)
        {
            // Writes go to the staging set during an update, otherwise straight to the live set; a
            // name already present is reported through Throw.Repeat before Add.
            var hashTbs = UpdateData;
            foreach (var ct in listTables)
            {
                if (hashTbs.Contains(ct.Name)) Throw.Repeat(ct.Name);

                hashTbs.Add(ct.Name, ct);
            }
        }

        protected SHashtable<DbCustTable> UpdateData => IsUpdate() ? hashUpdate : hashCusts;

        protected override void BeginUpdate()
        {
            base.BeginUpdate();
            // Each update starts from an empty set.
            hashUpdate = new SHashtable<DbCustTable>();
        }

        protected override void EndUpdate()
        {
            base.EndUpdate();
            System.Threading.Interlocked.Exchange(ref hashCusts, hashUpdate);
            System.Threading.Interlocked.Exchange(ref hashUpdate, null);
        }

        public DbTable GetTable(string tableName)
        {
            // An unknown name raises a WarnException rather than returning null.
            if (hashCusts.Contains(tableName))
            {
                return hashCusts[tableName];
            }
            else
                throw new WarnException(1030001, string.Format(R.G(103007001), tableName));
        }

        public bool HasTable(string tableName)
        {
            return hashCusts.Contains(tableName);
        }
    }
}
