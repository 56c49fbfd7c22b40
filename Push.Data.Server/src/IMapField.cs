/*
 * Declares a mapped value tied to a property name and a database column.
 */
namespace Push.Data.Server
{
    public interface IMapField : IMapValue
    {
        string MapName { get; }

        string DbColumn { get; }
    }
}
