/*
 * Opens two MySQL sessions whose connection strings come from the AuthContextS and AuthContextB
 * app settings, built once when the type initializes.
 */
using Dos.ORM;
using System.Configuration;

namespace DalreNo
{
    public class DB
    {
        public static readonly DbSession Context = new DbSession(DatabaseType.MySql, ConfigurationManager.AppSettings["AuthContextS"]);

        public static readonly DbSession BaseContext = new DbSession(DatabaseType.MySql, ConfigurationManager.AppSettings["AuthContextB"]);
    }
}
