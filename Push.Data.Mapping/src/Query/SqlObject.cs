/*
 * Kinds of database object. Sp is an alias of Procedure.
 */
namespace Push.Data.Query
{
    /// <summary>
    /// 接口对象类型
    /// </summary>
    public enum SqlObject
    {
        Function,
        Procedure,
        Table,
        View,
        Sp = Procedure
    }
}
