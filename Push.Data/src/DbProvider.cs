/*
 * Database drivers; SqlServer, MSSql and Mysql are aliases of MsSql or MySql.
 */
namespace Push.Data
{
    /// <summary>
    /// 数据库驱动
    /// </summary>
    public enum DbProvider
    {
        MsSql,
        MySql,
        Oracle,
        TDengine,
        SqlServer = MsSql,
        MSSql = MsSql,
        Mysql = MySql
    }
}
