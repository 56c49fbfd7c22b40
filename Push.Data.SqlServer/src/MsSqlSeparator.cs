/*
 * Supplies SQL Server spacing tokens: a comma and space between list items, single spaces, a
 * four-space indent and the platform newline.
 */
#region

using Push.Data.Query;

#endregion

namespace Push.Data.SqlServer
{
    public class MsSqlSeparator : ISqlSeparator
    {
        public string Element => ", ";

        public string Space => " ";

        public string Table_Column => ".";

        public string Table_Alias => " ";

        public string Column_Alias => " ";

        public string Indent => "    ";

        public string NewLine => System.Environment.NewLine;
    }
}
