/*
 * Renders a TOP clause through the formatter with an optional PERCENT flag; the one-argument
 * constructor sets Percent to false.
 */
using System;
using Push;

namespace Push.Data.Query
{
    /// <summary>
    /// TOP class
    /// </summary>
    [Serializable]
    public class Top : ISqlComponent
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="value"></param>
        public Top(object value) : this(value, false)
        {
            
        }
        public Top(object value, bool percent)
        {
            this.Value = value;
            this.Percent = percent;
        }

        /// <summary>
        /// Top value/parameter
        /// </summary>
        public object Value { get;  }

        /// <summary>
        /// true if select percent rows
        /// </summary>
        public bool Percent { get;  }

        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            object top = this.Value;
            // A parameter other than ExternParameter is replaced by its current value, so the
            // formatter receives the value itself; an ExternParameter is passed on as the
            // parameter object.
            if (this.Value is IParameter && !(Value is ExternParameter))
            {
                top = (this.Value as IParameter).Value;
            }
            return fmt.ToTopSql(parameters, top, this.Percent);
        }
    }
}
