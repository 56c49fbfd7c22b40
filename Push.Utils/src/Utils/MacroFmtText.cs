/*
 * Turns a macro value into display text: null becomes an empty string, and a byte array becomes
 * "0x" followed by its hex.
 */
using System;

namespace Push.Utils
{
    public class MacroFmtText : IMacroFormatter
    {
        public virtual string Format(object value, string format)
        {
            if (value.IsNotNull())
            {
                if (value is byte[])
                {
                    return "0x" + ((byte[])value).ToHexString();
                }

                if (format.IsNotEmpty())
                {
                    // A format such as "N2" is wrapped as "{0:N2}"; a format already starting with
                    // "{0" is used as given.
                    return string.Format(format.StartsWith("{0") ? format : "{0:" + format + "}", value);
                }
                else
                {
                    format = "{0}";
                    if (value is DateTime)
                    {
                        DateTime dt = (DateTime)value;
                        // A DateTime at exactly midnight prints the date only; any other time also
                        // prints the time.
                        if (dt.Date == dt)
                        {
                            format = "{0:yyyy-MM-dd}";
                        }
                        else
                            format = "{0:yyyy-MM-dd HH:mm:ss}";
                    }
                    else if (value is decimal || value is double || value is float)
                    {
                        // Adds group separators and up to nine decimals, dropping trailing zeros;
                        // 1234.50m prints as "1,234.5" under a culture with comma grouping.
                        format = "{0:#,##0.#########}";
                    }
                    return string.Format(format, value);
                }
               

            }
            return string.Empty;
        }
    }
}
