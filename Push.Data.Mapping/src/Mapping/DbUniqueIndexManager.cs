/*
 * Static facade that forwards every call to the DbUniqueIndexStore obtained from
 * AppConfig.Store.GetOrBuild at that moment, so callers never hold the store themselves.
 */
using Push.Core;

namespace Push.Data.Mapping
{
    public static class DbUniqueIndexManager
    {
        public static DbUniqueIndexStore Store => AppConfig.Store.GetOrBuild<DbUniqueIndexStore>();
        public static void Clear()
        {
            Store.Clear();
        }

        public static void Init(params DbUniqueIndex[] listIndexes)
        {
            Store.Init(listIndexes);
        }

        public static DbUniqueIndex GetIndex(string tableName, string indexName)
        {
            return Store.GetIndex(tableName,indexName);
        }
    }
}
