/*
 * Bundles the table, connection config, mapping schema, formatter and parameter collection needed
 * to turn a query into a command.
 */
using Push.Data.Mapping;
using Push.Data.Query;

namespace Push.Data.Server
{
    public interface IMapParameter
    {
        DbTable DbTable { get; }

        DbConnectionConfig DbConfig { get; }

        IMapSchema Schema { get; }

        ISqlFormatter Fmt { get; }

        DbParameterCollection Parameters { get; }

        DbCommand BuildCommand(ISqlQuery sqlQuery);
    }
}
