/*
 * Fixed MySQL separator strings: comma-space between list elements, a space before aliases, a
 * four-space indent unit and the platform newline.
 */
using System;
using Push.Data.Query;

namespace Push.Data.MySql
{
    public class MySqlSeparator : ISqlSeparator
    {
        public string Element => ", ";
        public string Space => " ";
        public string Table_Column => ".";
        public string Table_Alias => " ";
        public string Column_Alias => " ";
        public string Indent => "    ";
        public string NewLine => Environment.NewLine;
    }
}
