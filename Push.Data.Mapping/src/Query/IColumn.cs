/*
 * Contract for a column that renders to SQL, can take an alias and can be re-expressed as a view
 * column of a table.
 */
namespace Push.Data.Query
{
    ///<summary>
    /// 列
    ///</summary>
    public interface IColumn: ISqlComponent, ISqlAvailable
    {
        string Alias { get;}

        BaseColumn As(string alias);

        ColumnTrack Track { get;}

        ViewColumn ToViewColumn(ITable table);
    }
}
