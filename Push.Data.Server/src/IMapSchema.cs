/*
 * Describes how an entity type maps to one table through its keys, fields, externs, extras and
 * dynamic columns, and builds a record schema from them.
 */
using Push.Data.Mapping;

namespace Push.Data.Server
{
    /// <summary>
    /// 实体映射模式
    /// </summary>
    public interface IMapSchema
    {
        string DbTable { get; }

        IMapKey[] Keys { get; }

        IMapField[] Fields { get; }

        IMapExtern[] Externs { get; }

        IMapExtra[] Extras { get; }

        /// <summary>
        /// Columns beyond the declared members; MapSchema fills these only for IDataMapping types
        /// that do not ignore them.
        /// </summary>
        DbColumn[] DyColumns { get; }

        /// <summary>
        /// 构建一个与当前映射模式对应的记录模式
        /// </summary>
        /// <returns></returns>
        RecordSchema BuildRecordSchema();

        /// <summary>
        /// 使用排除除法构建一个与当前映射模式对应的记录模式
        /// </summary>
        /// <param name="byFields"></param>
        /// <returns></returns>
        RecordSchema BuildRecordSchema(IByFields byFields);
    }
}
