/*
 * Looks up records of one RecordInfo type over its DbTable: by key, as the first or all matches of
 * criteria with optional ordering, or as an existence check. Key lookups and the ByCriterias
 * overloads take a fillDetails flag that defaults to true.
 */
using Push.Data;
using Push.Data.Mapping;
using Push.Data.Query;
using Push.Data.Server;

namespace Push.BRAVEREN.Common
{
    public interface IFindData<TInfo> where TInfo : RecordInfo
    {
        DbTable Table { get; }

        TInfo Find(object key, bool fillDetails = true);

        TInfo FindExists(object key, bool fillDetails = true);

        /// <summary>
        /// Because the criteria are params, the ICriterion overloads can also be called with no
        /// criteria at all.
        /// </summary>
        TInfo FindFirst(params ICriterion[] criterias);

        TInfo FindFirst(Order[] orders, params ICriterion[] criterias);

        TInfo FindSelf(params ICriterion[] criterias);

        TInfo FindSelf(Order[] orders, params ICriterion[] criterias);

        RecordTable<TInfo> FindAll(params ICriterion[] criterias);

        RecordTable<TInfo> FindAll(Order[] orders, params ICriterion[] criterias);

        TInfo CutFind(object key, bool fillDetails = true);

        TInfo CutFindExists(object key, bool fillDetails = true);

        TInfo FindFirst(ByCriterias byCriterias, bool fillDetails = true);

        RecordTable<TInfo> FindAll(ByCriterias byCriterias, bool fillDetails = true);

        bool Exists(params ICriterion[] criterias);

        bool ExistsByKey(object key);
    }
}
