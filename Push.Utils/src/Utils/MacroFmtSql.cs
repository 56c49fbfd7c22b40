/*
 * Writes a value as a SQL literal. A null value becomes null, byte arrays become 0x hex, and dates
 * and Guids go in single quotes. Strings become N'...' with single quotes doubled, and decimals,
 * doubles and floats are written with at most nine decimal places.
 */
using System;

namespace Push.Utils
{
    /// <summary>宏格式化类</summary>
    public class MacroFmtSql : IMacroFormatter
    {
        /// <summary>格式化</summary>
        /// <param name="value">值</param>
        /// <param name="format">格式串</param>
        /// <returns>返回字符串</returns>
        public string Format(object? value, string? format)
        {
            if (value.IsNotNull())
            {
                if (value is byte[])
                {
                    return "0x" + (value as byte[])?.ToHexString();
                }
                else
                {
                    format = "{0}";

                    if (value is DateTime)
                    {
                        var date = (DateTime)value;

                        if (date.Date == date)
                        {
                            // A value at exactly midnight is written as a quoted date only; any
                            // other time includes HH:mm:ss.
                            format = "'{0:yyyy-MM-dd}'";
                        }
                        else
                            format = "'{0:yyyy-MM-dd HH:mm:ss}'";
                    }
                    else if (value is string)
                    {
                        format = "N'{0}'";
                        // Doubling single quotes keeps the text inside the literal: O'Brien
                        // becomes N'O''Brien'.
                        value = string.Format("{0}", value).Replace("'", "''");
                    }
                    else if (value is Guid)
                    {
                        format = "'{0}'";
                    }
                    else if (value is decimal || value is double || value is float)
                    {
                        format = "{0:0.#########}";
                    }

                    return string.Format(format, value);
                }
            }
            else
                return "null";
        }
    }
}
