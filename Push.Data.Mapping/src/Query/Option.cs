/*
 * Holds a query hint text, such as the RECOMPILE or OPTIMIZE FOR UNKNOWN constants, and renders it
 * as OPTION(text) without using the parameters or the formatter.
 */
using System;
using Push;

namespace Push.Data.Query
{
    [Serializable]
    public class Option : ISqlComponent
    {
        public const string RECOMPILE = "RECOMPILE";
        public const string OPTIMIZE_FOR_UNKNOWN = "OPTIMIZE FOR UNKNOWN";

        public Option(string sql)
        {
            SqlString = sql;    
        }
        public string SqlString { get;  }

        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            return ("OPTION(" + this.SqlString + ")");
        }
    }
}
