/*
 * Supplies MySQL formatters: each Create call returns a new MySqlFormatter with its own parameter
 * numbering.
 */
using Push.Core;
using Push.Data.Query;

namespace Push.Data.MySql
{
    public class MySqlFormatterBuilder : ISqlFormatterBuilder
    {
        public DbProvider Provider => DbProvider.MySql;

        public ISqlFormatter Create()
        {
            return new MySqlFormatter();
        }
    }
}
