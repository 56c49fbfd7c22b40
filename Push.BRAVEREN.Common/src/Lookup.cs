/*
 * An in-memory lookup: a DataTable with a value column and a text column, searched by value to
 * fetch a field of the first matching row, and deep-copyable through Clone.
 */
using System;
using Push.Data.Query;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class Lookup : ICloneable
    {
        public string ValueColumn { get; set; }

        public string TextColumn { get; set; }

        public string[] Columns { get; set; }

        public System.Data.DataTable Data { get; set; }

        /// <summary>
        /// DataTable.Copy copies both schema and rows, so the clone can change without touching
        /// this one.
        /// </summary>
        public object Clone()
        {
            return new Lookup
            {
                ValueColumn = this.ValueColumn,
                TextColumn = this.TextColumn,
                Columns = (string[])this.Columns.Clone(),
                Data = this.Data.Copy()
            };
        }

        public string GetTextByValue(object value)
        {
            return GetFieldValue<object>(value, this.TextColumn)?.ToString();
        }

        public T GetFieldValue<T>(object value, string field)
        {
            var valueColumn = this.ValueColumn;
            var valueType = this.Data.Columns[valueColumn].DataType;

            var fmt = "{0} = {1}";

            if (valueType == typeof(string) || valueType == typeof(DateTime))
            {
                fmt = "{0} = '{1}'";
            }

            if (!(value is null))
            {
                // Builds a DataTable.Select filter with single quotes doubled, so O'Brien on a
                // string column Code gives Code = 'O''Brien', while 5 on an int column gives Code
                // = 5.
                var drow = Data.Select(string.Format(fmt, valueColumn, value.ToString().Replace("'", "''")));

                if (!(drow.Length == 0) && Data.Columns.Contains(field))
                {
                    // A DBNull cell, a null value, no matching row or an unknown field all give
                    // default(T).
                    if (drow[0][field] == DBNull.Value)
                        return default(T);

                    return (T)drow[0][field];
                }
            }

            return default(T);
        }
    }
}
