/*
 * Resolves, for an entity type, its fixed mapping schema, then the table that schema names, then
 * the connection config keyed by that table, then a SQL formatter for the config's provider; each
 * step needs the one before, so the constructor order cannot change. BuildCommand renders a query
 * through the formatter into the shared parameter collection and copies those parameters onto a
 * new command.
 */
using System;
using System.Collections.Generic;

using Push.Data.Mapping;
using Push.Data.Query;

namespace Push.Data.Server
{
    public class MapParameter : IMapParameter
    {
        public MapParameter(Type infoType)
        {
            InfoType = infoType;
            Schema = InfoSchemaFactory.Get(infoType).AsFixed();
            DbTable = DbModel.GetTable(Schema.DbTable);
            DbConfig = Push.Data.Server.DbConfig.GetConnect(DbTable.ConfigKey);
            Fmt = DbHelper.BuildFormatter(DbConfig.Provider);
            Parameters = new DbParameterCollection();
        }

        public Type InfoType { get; private set; }

        public IMapSchema Schema { get; private set; }

        public DbTable DbTable { get; private set; }

        public DbConnectionConfig DbConfig { get; private set; }

        public ISqlFormatter Fmt { get; private set; }

        public DbParameterCollection Parameters { get; private set; }

        public DbCommand BuildCommand(ISqlQuery sqlQuery)
        {
            // The query writes its parameters into Parameters while producing the SQL text, so the
            // copy onto the command has to come after this call.
            string sql = sqlQuery.ToSqlString(Parameters, Fmt);
            DbCommand dbCmd = new DbCommand() { CommandText = sql };
            dbCmd.Parameters.AddRange(Parameters);
            return dbCmd;
        }

    }
}
