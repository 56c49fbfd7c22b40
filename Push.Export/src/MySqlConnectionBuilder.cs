/*
 * Creates MySqlConnection instances and produces MySQL connection strings with local infile
 * loading and user variables turned on.
 */
using MySql.Data.MySqlClient;
using Push.Data;
using Push.Data.Server;
using Push.Utils;
using System;

namespace Push.Export
{
    public class MySqlConnectionBuilder : IDbConnectionBuilder
    {
        public DbProvider Provider => DbProvider.MySql;

        public IDbConnection Create(string connectionString)
        {
            return new MySqlConnection(connectionString);
        }

        /// <summary>
        /// dbServer may carry a port after a colon: db1:3307 gives Server db1 and Port 3307. A
        /// non-numeric port makes uint.Parse throw, and db1: gives no port.
        /// </summary>
        public string BuildConnectionString(string dbServer, string dbName, string dbUser, string dbPassword)
        {
            var sb = new MySqlConnectionStringBuilder();
            sb.AllowLoadLocalInfile = true;
            sb.AllowUserVariables = true;
            string[] arr = dbServer.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
            sb.Server = arr[0];
            if (arr.Length > 1) sb.Port = uint.Parse(arr[1]);
            sb.Database = dbName;
            sb.UserID = dbUser;
            sb.Password = dbPassword;
            return sb.ConnectionString;
        }

        /// <summary>
        /// Applies the same host:port split to an existing string, but only when it names a server.
        /// It always re-enables local infile loading, which ExecuteBulkCopy needs, and user
        /// variables.
        /// </summary>
        public string NormalizeConnectionString(string connStr)
        {
            var sb = new MySqlConnectionStringBuilder();
            sb.ConnectionString = connStr;
            if(sb.Server.IsNotEmpty()) 
            {
                string[] arr = sb.Server.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                sb.Server = arr[0];
                if (arr.Length > 1) sb.Port = uint.Parse(arr[1]);
            }
            sb.AllowLoadLocalInfile = true;
            sb.AllowUserVariables = true;
            return sb.ConnectionString;
        }
    }
}
