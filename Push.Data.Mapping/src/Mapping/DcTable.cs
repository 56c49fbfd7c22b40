/*
 * Pairs a table name with the fixed collection of DcColumn changes that DcManager.Apply runs over.
 */
using Push.Utils;

namespace Push.Data.Mapping
{
    public class DcTable
    {
        public DcTable(string name, DcColumn[] columns)
        {
            Name = name;
            Columns = new NamedFixedCollection<DcColumn>(columns);
        }

        public string Name { get; }

        public NamedFixedCollection<DcColumn> Columns { get; }
    }
}
