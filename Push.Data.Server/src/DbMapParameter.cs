/*
 * Gathers what is needed to run generated queries against one named table: a map schema, the table
 * model, its connection configuration, a provider-specific SQL formatter and a parameter
 * collection. BuildCommand renders a query to SQL with that formatter, filling the shared
 * Parameters, and then copies those parameters into a new command.
 */
using Push.Data.Mapping;
using Push.Data.Query;

namespace Push.Data.Server
{
    public class DbMapParameter : IMapParameter
    {
        public DbMapParameter(string dbTable)
        {
            this.Schema = new DbMapSchema(dbTable);
            this.DbTable = DbModel.GetTable(dbTable);
            // The connection configuration is found by the table's ConfigKey, so DbTable must be
            // resolved first, and the formatter in turn needs the configuration's Provider.
            this.DbConfig = Push.Data.Server.DbConfig.GetConnect(this.DbTable.ConfigKey);
            this.Fmt = DbHelper.BuildFormatter(this.DbConfig.Provider);

            this.Parameters = new DbParameterCollection();
        }

        public IMapSchema Schema
        {
            get;
            private set;
        }

        public DbTable DbTable
        {
            get;
            private set;
        }

        public DbConnectionConfig DbConfig
        {
            get;
            private set;
        }

        public ISqlFormatter Fmt
        {
            get;
            private set;
        }

        public DbParameterCollection Parameters
        {
            get;
            private set;
        }

        public DbCommand BuildCommand(ISqlQuery sqlQuery)
        {
            var sql = sqlQuery.ToSqlString(this.Parameters, this.Fmt);
            DbCommand command = new DbCommand();

            command.CommandText = sql;
            command.Parameters.AddRange(this.Parameters);
            return command;
        }
    }
}
