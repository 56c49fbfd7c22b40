/*
 * Resolves a macro name to the value of the DataRow column with that name. CanParse must be
 * checked first, because Parse indexes the row directly.
 */
using System.Data;

namespace Push.Utils
{
    public class MacroDataRowReader : IMacroValueReader
    {
        public MacroDataRowReader(DataRow dataRow)
            : this(null, dataRow)
        {
        }

        public MacroDataRowReader(string? category, DataRow dataRow)
        {
            Category = category;
            DataRow = dataRow;
        }

        public string? Category { get; private set; }

        public DataRow DataRow { get; private set; }

        public bool CanParse(MacroItem macro)
        {
            // True only when there is a row, the name is not empty and the row's table has a
            // column with that name.
            return DataRow != null
                && macro.Name.IsNotEmpty() && DataRow.Table.Columns.Contains(macro.Name);
        }

        public object? Parse(MacroItem macro)
        {
            // An empty cell comes back as DBNull.Value, not null. An unknown column name makes the
            // DataRow indexer throw.
            return DataRow[macro.Name];
        }
    }
}
