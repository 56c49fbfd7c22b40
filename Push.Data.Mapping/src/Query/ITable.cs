/*
 * A table source that renders to SQL, takes an alias and table hints, and exposes its columns as a
 * collection, by name and through a containment check.
 */
using System.Collections;

namespace Push.Data.Query
{
    ///<summary>
    /// 表
    ///</summary>
    public interface ITable : ISqlComponent
    {
        string Alias { get;}

        ITable As(string alias);

        string[] TableHints { get;}

        ITable With(params string[] tableHints);

        ICollection Columns { get;}

        BaseColumn this[string columnName] { get;}

        bool Contains(string columnName);
    }
}
