/*
 * Pairs a table name with the fixed, name-indexed collection of DyColumn definitions that DyStore
 * reads.
 */
using Push.Utils;

namespace Push.Data.Mapping
{
    public class DyTable
    {
        public DyTable(string name, DyColumn[] columns)
        {
            Name = name;
            Columns = new NamedFixedCollection<DyColumn>(columns);
        }

        public string Name { get; }

        public NamedFixedCollection<DyColumn> Columns { get; }
    }
}
