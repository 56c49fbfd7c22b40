/*
 * Declares a database table name together with its key column names.
 */
namespace Push.Data
{
    public interface ITableVariable
    {
        string DbTable { get; }
        string[] DbKeys { get; }
    }
}
