/*
 * Supplies the select parser for the MySQL provider: CreateSelect returns a new MySqlSelectParser
 * for DbProvider.Mysql.
 */
using Push.Data.Query;

namespace Push.Data.MySql
{
    public class MySqlParserBuilder : ISqlParserBuilder
    {
        public DbProvider Provider => DbProvider.Mysql;

        public ISqlSelectParser CreateSelect()
        {
            return new MySqlSelectParser();
        }
    }
}
