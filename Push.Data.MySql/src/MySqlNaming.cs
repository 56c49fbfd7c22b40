/*
 * Supplies names straight from the objects: a table's own alias, a parameter's name (empty when
 * null), or the name followed by an index.
 */
using Push.Data.Query;

namespace Push.Data.MySql
{
    public class MySqlNaming : ISqlNaming
    {
        public string GetAlias(ITable table) => table.Alias;
        public string GetAlias(IParameter pa) => pa.Name ?? "";
        public string GetAlias(IParameter pa, int index) => string.Format("{0}{1}", pa.Name, index);
    }
}
