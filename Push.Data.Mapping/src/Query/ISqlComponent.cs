/*
 * Anything that renders itself to SQL text, given a formatter and a parameter collection it may
 * add to.
 */
namespace Push.Data.Query
{
    ///<summary>
    /// SQL组件
    ///</summary>
    public interface ISqlComponent
    {
        string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt);
    }
}
