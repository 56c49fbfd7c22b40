/*
 * Exposes a DataTable to macros under a TableID. It reports row count and column availability,
 * hands out per-row MacroDataRowReader instances tagged with the TableID, and computes column
 * aggregates through DataTable.Compute.
 */
using System;
using System.Data;

namespace Push.Utils
{
    public class MacroDataTableReader : IMacroTableReader
    {
        public MacroDataTableReader(string tableId, DataTable dataTable)
        {
            TableID = tableId;
            DataTable = dataTable;
        }

        public string TableID { get; private set; }

        public DataTable DataTable { get; private set; }

        public bool CanParse(string field)
        {
            return DataTable != null
                && field.IsNotEmpty() && DataTable.Columns.Contains(field);
        }

        public int GetCount()
        {
            // With no table, the count is 0.
            if (DataTable != null)
            {
                return DataTable.Rows.Count;
            }

            return 0;
        }

        public IMacroValueReader? GetReader(int rowIndex)
        {
            // Row indexes outside 0 to Count-1 give null instead of throwing. For 3 rows, index 3
            // returns null.
            if (rowIndex >= 0 && rowIndex < DataTable.Rows.Count)
            {
                return new MacroDataRowReader(TableID, DataTable.Rows[rowIndex]);
            }

            return null;
        }

        public object? Avg(string field)
        {
            try
            {
                // The field is wrapped in brackets, so a name like "Unit Price" becomes Avg([Unit
                // Price]) and the empty filter covers all rows. Any failure, such as an unknown
                // column, returns null, and an empty table gives DBNull.
                return DataTable.Compute("Avg([" + field + "])", string.Empty);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object? Max(string field)
        {
            try
            {
                return DataTable.Compute("Max([" + field + "])", string.Empty);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object? Min(string field)
        {
            try
            {
                return DataTable.Compute("Min([" + field + "])", string.Empty);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object? Sum(string field)
        {
            try
            {
                return DataTable.Compute("Sum([" + field + "])", string.Empty);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
