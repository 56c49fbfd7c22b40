/*
 * Static facade for per-table lists of dynamic columns. Each call fetches the DyStore from
 * AppConfig.Store.GetOrBuild and forwards to it; BuildColumns and BuildColumn turn the stored
 * definitions into DbColumn objects owned by the DbTable passed in.
 */
using Push.Core;
using Push.Data.Query;
using Push.Utils;

namespace Push.Data.Mapping
{
    public static class DyManager
    {
        public static DyStore Store => AppConfig.Store.GetOrBuild<DyStore>();

        public static void Clear()
        {
            Store.Clear();
        }

        public static void Init(params DyTable[] listTables)
        {
            Store.Init(listTables);
        }

        public static bool HasColumns(string tableName)
        {
            return Store.HasColumns(tableName);
        }

        public static bool HasColumn(string tableName, string columnName)
        {
            return Store.HasColumn(tableName, columnName);
        }

        public static DyColumn[] GetColumns(string tableName)
        {
            return Store.GetColumns(tableName);
        }

        public static DyColumn GetColumn(string tableName, string columnName)
        {
            return Store.GetColumn(tableName, columnName);
        }

        public static DbColumn[] BuildColumns(DbTable dbTable)
        {
            return Store.BuildColumns(dbTable);
        }

        public static DbColumn BuildColumn(DbTable dbTable, string columnName)
        {
            return Store.BuildColumn(dbTable, columnName);
        }
    }
}
