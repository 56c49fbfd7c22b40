/*
 * Lazily builds one OrmLite MySQL connection factory from the AuthContextS app setting with
 * ";sslmode=none" appended. Each Open call returns a new open connection from it, and Init routes
 * OrmLite logging to FenbeviaLogFactory.
 */
using System.Configuration;
using System.Data;
using ServiceStack.OrmLite;

namespace FENBEVIA.Services
{
    public static class DbFactory
    {

        private static OrmLiteConnectionFactory _factory;


        public static IDbConnection Open()
        {

            if (_factory == null)
            {
                _factory = new OrmLiteConnectionFactory(ConfigurationManager.AppSettings["AuthContextS"]+";sslmode=none", MySqlDialect.Provider);
            }

            return _factory.Open();
        }

        public static void Init()
        {
            OrmLiteConfig.ResetLogFactory(new FenbeviaLogFactory());
        }
    }
}
