/*
 * Describes one ORDER BY item: a value rendered through the formatter, with an optional direction
 * keyword after it. The Asc, Desc and Parse factories are the short ways to build one.
 */
using System;
using System.Linq;
using Push;

namespace Push.Data.Query
{
    /// <summary>
    /// Order By class
    /// </summary>
    [Serializable]
    public class Order : ISqlComponent
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="value"></param>
        /// <param name="direction"></param>
        public Order(object value, SqlKeys.Direction direction)
        {
            this.Value = value;
            this.Direction = direction;
        }
        /// <summary>
        /// Order value column
        /// </summary>
        public object Value { get; }
        /// <summary>
        /// Sort Direction
        /// </summary>
        public SqlKeys.Direction Direction { get; }

        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // Undefined means no keyword at all, which leaves the database's default order, and
            // Parse builds that case. Otherwise the direction keyword follows with one leading
            // space, as in col DESC.
            if (this.Direction != SqlKeys.Direction.Undefined)
            {
                return fmt.Concat(fmt.ToValueSql(parameters, this.Value), fmt.KeysSpaceL(this.Direction));
            }
            else
                return fmt.ToValueSql(parameters, this.Value);
        }

        public static Order Asc(object value)
        {
            return new Order(value, SqlKeys.Direction.Asc);
        }
        public static Order Desc(object value)
        {
            return new Order(value, SqlKeys.Direction.Desc);
        }
        public static Order Parse(object value)
        {
            return new Order(value, SqlKeys.Direction.Undefined);
        }
    }
}
