/*
 * Pairs a column with either one value (DbColumnValue, used by single-row statements) or an array
 * of values (DbColumnValues, used by the multi-row statements), so the statement builders can keep
 * a list of column/value settings.
 */
using Push.Data.Mapping;
using System;

namespace Push.Data.Query
{
    /// <summary>
    /// DbColumnValue
    /// </summary>
    [Serializable]
    public class DbColumnValue
    {
        public DbColumnValue(DbColumn column, object value)
        {
            this.Column = column;
            this.Value = value;
        }

        public DbColumn Column { get; }

        /// <summary>
        /// Column is fixed at construction, but Value can be replaced later.
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// DbColumnValues
    /// </summary>
    public class DbColumnValues
    {
        public DbColumnValues(DbColumn column, object[] values)
        {
            this.Column = column;
            this.Values = values;
        }

        public DbColumn Column { get; }

        /// <summary>
        /// One entry per value, used by the multi-row statements together with their Rows count.
        /// </summary>
        public object[] Values { get; set; }
    }
}
