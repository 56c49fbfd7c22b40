using Push.Data;
using Push.Data.Server;
using System.Data.SqlClient;

namespace Push.Export
{
    /// <summary>
    /// Creates SQL Server connections and builds their connection strings (SQL Server authentication).
    /// </summary>
    public class MsSqlConnectionBuilder : IDbConnectionBuilder
    {
        public DbProvider Provider => DbProvider.MsSql;

        public IDbConnection Create(string connectionString)
        {
            return new MsSqlConnection(connectionString);
        }

        /// <summary>
        /// Only SQL Server login fields are set, so integrated security stays at the builder's
        /// default of off.
        /// </summary>
        public string BuildConnectionString(string dbServer, string dbName, string dbUser, string dbPassword)
        {
            var sb = new SqlConnectionStringBuilder();
            sb.DataSource = dbServer;
            sb.InitialCatalog = dbName;
            sb.UserID = dbUser;
            sb.Password = dbPassword;
            return sb.ConnectionString;
        }

        public string NormalizeConnectionString(string connStr)
        {
            // Going through the builder turns keyword synonyms into their standard names, and an
            // unknown keyword throws.
            return new SqlConnectionStringBuilder(connStr).ConnectionString;
        }
    }
}
