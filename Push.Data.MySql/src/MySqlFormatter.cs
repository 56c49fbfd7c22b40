/*
 * Turns query-model pieces into MySQL SQL text. Identifiers are wrapped in backquotes when they
 * fail the word pattern or match an entry in SQLKEYS. Values become either @P-numbered parameters,
 * added to a collection the caller supplies, or inline literals. Portable function names are
 * rewritten into MySQL forms such as DATE_ADD, TIMESTAMPDIFF and CAST. ISqlComponent values render
 * themselves through ToSqlString with this formatter, so nested expressions come back through
 * ToValueSql and Keys and share one parameter counter. Table-valued functions queue statements in
 * Additional's Prefix and Suffix lists, which the caller emits around the main statement.
 */
using Push.Core;
using Push.Data.Query;
using System;
using System.Collections.Generic;
using System.Text;

namespace Push.Data.MySql
{
    /// <summary>
    /// Holds state that changes while it formats: ParameterIndex, the Additional lists and Naming.
    /// What one instance produces therefore depends on what that same instance formatted before.
    /// </summary>
    public class MySqlFormatter : ISqlFormatter
    {
        public MySqlFormatter()
        {
            // Separator supplies the Space and Element strings that every joining helper below
            // uses, so changing it changes spacing and argument lists everywhere.
            Separator = new MySqlSeparator();
            Query = new MySqlQueryFormatter();
            KeysFormatter = new MySqlKeysFormatter();
            // Each formatter gets its own SqlAdditional, so statements queued by
            // ToTableFunctionSql on one instance never reach another instance.
            Additional = new SqlAdditional();
            // Parameterized defaults to true: ToValueSql binds plain values as parameters unless a
            // caller turns it off.
            IgnoreInvalid = true;
            Parameterized = true;
            // Numbering starts at zero, so the first value bound by a new formatter is named @P0.
            ParameterIndex = 0;
            // The backing field is set directly, so the TableRenamed setter does not run here; the
            // next line sets the matching non-renaming Naming by hand.
            tableRenamed = false;
            Naming = new MySqlNaming();
        }

        public ISqlKeysFormatter KeysFormatter { get; }
        public ISqlSeparator Separator { get; }
        public ISqlNaming Naming { get; private set; }
        public ISqlQueryFormatter Query { get; }

        public SqlAdditional Additional { get; }

        public string Concat(params string[] multiSqls)
        {
            // String.Concat treats null entries as empty, so Concat("a", null, "b") gives "ab".
            return String.Concat(multiSqls);
        }

        public string ValueFormat(object value)
        {
            // A null value yields the NULL keyword text from the keys formatter instead of a
            // quoted literal.
            if (value.IsNotNull())
            {
                if (value is ISqlComponent)
                {
                    // Components render only through ToSqlString with a parameter collection, as
                    // ToValueSql below does. This parameterless path rejects them with a
                    // WarnException that carries the component's type name.
                    throw new WarnException(1060003, string.Format(R.G(106002002, ""), value.GetType().Name));
                }

                // This path always produces an inline literal, whatever Parameterized is set to.
                return ToValueSql(value);
            }

            return Keys(SqlKeys.DQL.NULL);
        }

        public string ParameterFormat(string name)
        {
            // Produces the same shape as the names made by ToValueParameterSql, so "P3" becomes
            // "@P3".
            return "@" + name;
        }

        public string Parentheses(params string[] multiSqls)
        {
            // Joins the pieces with no separator before wrapping them, so Parentheses("a", ", ",
            // "b") gives "(a, b)".
            return "(" + Concat(multiSqls) + ")";
        }

        public string SpaceLR(string sql)
        {
            // Pads the fragment with Separator.Space on both sides so it can sit between two other
            // tokens.
            return Concat(Separator.Space, sql, Separator.Space);
        }

        public int Indent { get; set; }
        public bool IgnoreInvalid { get; set; }
        public bool Parameterized { get; set; }
        /// <summary>
        /// Next parameter number. This class only increments it and never resets it, so a second
        /// statement built by the same instance continues the numbering.
        /// </summary>
        protected int ParameterIndex { get; set; }

        private bool tableRenamed;
        /// <summary>
        /// Setting true swaps Naming to a MySqlRenaming and setting false swaps it back to a
        /// MySqlNaming. Every assignment creates a new Naming object, even when the value does not
        /// change.
        /// </summary>
        public bool TableRenamed
        {
            get { return tableRenamed; }
            set
            {
                tableRenamed = value;

                if (tableRenamed)
                    Naming = new MySqlRenaming();
                else
                    Naming = new MySqlNaming();
            }
        }

        public string TableFormat(string table)
        {
            if (table.StartsWith("#"))
            {
                // Only a leading "#" is rewritten. "#orders" becomes "Tmp_orders", which then
                // passes through IdFormat like any other table name.
                table = "Tmp_" + table.Substring(1);
            }
            return IdFormat(table);
        }
        public string IdFormat(string name)
        {
            // The keyword lookup lowercases the name first, so it ignores case. This works only
            // because every entry in SQLKEYS is lowercase.
            if (name.IsMatch("[a-zA-Z]+[a-zA-Z0-9_]*"))
            {
                string lower = name.ToLower();
                // Array.BinarySearch returns a negative index when the word is absent, which is
                // the case that leaves the name unquoted.
                int index = Array.BinarySearch(SQLKEYS, lower);
                // A name that matches the pattern and is not a keyword is returned as given:
                // "Orders" stays Orders.
                if (index < 0) return name == null ? "" : name;
            }
            // All other names are wrapped in backquotes with their original case, so a keyword
            // such as "Order" becomes `Order`.
            return "`" + name + "`";
        }

        public string Keys(object sqlKey)
        {
            // Dispatches on the runtime enum type to pick the typed ToSqlString overload. Any
            // other object, including a string, goes out as its ToString text, and null yields an
            // empty string.
            if (sqlKey is SqlKeys.Direction)
                return KeysFormatter.ToSqlString((SqlKeys.Direction)sqlKey);

            else if (sqlKey is SqlKeys.Distinct)
                return KeysFormatter.ToSqlString((SqlKeys.Distinct)sqlKey);

            else if (sqlKey is SqlKeys.DQL)
                return KeysFormatter.ToSqlString((SqlKeys.DQL)sqlKey);

            else if (sqlKey is SqlKeys.Functions)
                return KeysFormatter.ToSqlString((SqlKeys.Functions)sqlKey);

            else if (sqlKey is SqlKeys.Junction)
                return KeysFormatter.ToSqlString((SqlKeys.Junction)sqlKey);

            else if (sqlKey is SqlKeys.Join)
                return KeysFormatter.ToSqlString((SqlKeys.Join)sqlKey);

            else if (sqlKey is SqlKeys.Union)
                return KeysFormatter.ToSqlString((SqlKeys.Union)sqlKey);

            else if (sqlKey is BinaryOperator)
                return KeysFormatter.ToSqlString((BinaryOperator)sqlKey);

            else if (sqlKey is UnaryOperator)
                return KeysFormatter.ToSqlString((UnaryOperator)sqlKey);

            else if (sqlKey is BinaryCompare)
                return KeysFormatter.ToSqlString((BinaryCompare)sqlKey);

            else
                return string.Format("{0}", sqlKey);
        }

        /// <summary>
        /// Adds a leading space so the keyword can follow an earlier token directly.
        /// </summary>
        public string KeysSpaceL(object sqlKey)
        {
            return Concat(Separator.Space, Keys(sqlKey));
        }

        /// <summary>
        /// Adds a space on both sides, as binary operators and junctions need when they sit between
        /// two operands.
        /// </summary>
        public string KeysSpaceLR(object sqlKey)
        {
            return Concat(Separator.Space, Keys(sqlKey), Separator.Space);
        }

        /// <summary>
        /// Adds a trailing space; ToAggregateSql uses this so the DISTINCT word sits right before
        /// the arguments.
        /// </summary>
        public string KeysSpaceR(object sqlKey)
        {
            return Concat(Keys(sqlKey), Separator.Space);
        }

        public string StrConcat(string sqlValue1, string sqlValue2)
        {
            // Both arguments must already be SQL fragments; they are inserted as given and are not
            // passed through ToValueSql.
            return string.Format("Concat({0}, {1})", sqlValue1, sqlValue2);
        }

        public string ToFunctionSql(DbParameterCollection parameters, SqlKeys.Functions func, params object[] funcParams)
        {
            // The list is filled only in the final generic branch.
            List<string> partsList = new List<string>();
            if (func == SqlKeys.Functions.Str)
            {
                // With one argument the length defaults to 10 and decimals to 0. With two, the
                // second is the length. With three or more, the second and third are used and any
                // further arguments are ignored. The length and decimals are inserted as their
                // plain text, never bound as parameters.
                if (funcParams.Length == 1)
                {
                    return string.Format("STR({0}, 10, 0)", ToValueSql(parameters, funcParams[0]));
                }
                else if (funcParams.Length == 2)
                {
                    return string.Format("STR({0}, {1}, 0)", ToValueSql(parameters, funcParams[0]), funcParams[1]);
                }
                else
                {
                    return string.Format("STR({0}, {1}, {2})", ToValueSql(parameters, funcParams[0]), funcParams[1], funcParams[2]);
                }
            }
            else if (func == SqlKeys.Functions.IsDate)
            {
                // Returns 1 when MySQL can produce a day name for the value, meaning it reads as a
                // date, and 0 when DAYNAME yields NULL.
                return string.Format("IF(ISNULL(DAYNAME({0})), 0, 1)", ToValueSql(parameters, funcParams[0]));
            }
            else if (func == SqlKeys.Functions.Cast)
            {
                // Cast takes the value first and the type second, while Convert below takes the
                // type first and the value second.
                return ToCast(parameters, funcParams);
            }
            else if (func == SqlKeys.Functions.Convert)
            {
                // The three-argument form ignores the type argument entirely and formats the value
                // with the MySQL pattern that DatePartParser.GetFormat derives from the third
                // argument.
                if (funcParams.Length == 3)
                {
                    string format = VHelper.ToString(funcParams[2]);
                    string mysqlformat = DatePartParser.GetFormat(format);
                    return string.Format("DATE_FORMAT({0},'{1}')", ToValueSql(parameters, funcParams[1]), mysqlformat);
                }
                else
                {
                    // The two-argument form maps the SqlType to the same four casts as ToCast.
                    // Int32 becomes SIGNED, Decimal and Numeric become DECIMAL, DateTime becomes
                    // DATETIME, and every other type becomes CHAR.
                    SqlType stype = funcParams[0] as SqlType;
                    if (stype.Type == DType.Int32)
                    {
                        return string.Format("CAST({0} AS SIGNED)", ToValueSql(parameters, funcParams[1])); 
                    }
                    else if (stype.Type == DType.Decimal || stype.Type == DType.Numeric)
                    {
                        // The type's Size and Scale give the precision, so Size 10 and Scale 2
                        // produce DECIMAL(10, 2).
                        return string.Format("CAST({0} AS DECIMAL({1}, {2}))", ToValueSql(parameters, funcParams[1]), stype.Size, stype.Scale); 
                    }
                    else if (stype.Type == DType.DateTime)
                    {
                        return string.Format("CAST({0} AS DATETIME)", ToValueSql(parameters, funcParams[1])); 
                    }
                    else
                    {
                        return string.Format("CAST({0} AS CHAR)", ToValueSql(parameters, funcParams[1])); 
                    }
                }
            }
            else if (func == SqlKeys.Functions.DateAdd)
            {
                // The date part arrives as raw SQL text, and DatePartParser.Get maps it to a MySQL
                // unit name.
                SqlRawString keyString = funcParams[0] as SqlRawString;
                string datepart = DatePartParser.Get(keyString.Sql);

                // The argument order is swapped: funcParams[2] is the date and funcParams[1] is
                // the amount. A date d with amount 3 and part DAY gives DATE_ADD(d, interval 3
                // DAY).
                return string.Format("DATE_ADD({0}, interval {1} {2})", ToValueSql(parameters, funcParams[2]), ToValueSql(parameters, funcParams[1]), datepart);
            }
            else if (func == SqlKeys.Functions.DateDiff)
            {
                SqlRawString keyString = funcParams[0] as SqlRawString;
                string datepart = DatePartParser.Get(keyString.Sql);

                // MySQL interval units have no millisecond, so the difference is taken in
                // microseconds, divided by 1000 and truncated; 2500 microseconds gives 2.
                if (datepart == "MILLISECOND")
                {
                    return string.Format("TRUNCATE(TIMESTAMPDIFF(MICROSECOND, {0}, {1})/1000, 0)", ToValueSql(parameters, funcParams[1]), ToValueSql(parameters, funcParams[2]));
                }
                else
                {
                    // funcParams[1] is the start and funcParams[2] the end, so the result counts
                    // units from start to end.
                    return string.Format("TIMESTAMPDIFF({0}, {1}, {2})", datepart, ToValueSql(parameters, funcParams[1]), ToValueSql(parameters, funcParams[2]));
                }
            }
            else if (func == SqlKeys.Functions.DatePart)
            {
                SqlRawString keyString = funcParams[0] as SqlRawString;
                string datepart = DatePartParser.Get(keyString.Sql);

                // Day of year and weekday are handled by dedicated MySQL functions rather than by
                // EXTRACT.
                if (datepart == "DAYOFYEAR")
                {
                    return string.Format("DAYOFYEAR({0})", ToValueSql(parameters, funcParams[1]));
                }
                else if (datepart == "WEEKDAY")
                {
                    // MySQL's DAYOFWEEK numbers days from 1 for Sunday to 7 for Saturday.
                    return string.Format("DAYOFWEEK({0})", ToValueSql(parameters, funcParams[1]));
                }
                else if (datepart == "MILLISECOND")
                {
                    // Milliseconds come from the microsecond field divided by 1000 and truncated,
                    // so 999999 microseconds gives 999.
                    return string.Format("TRUNCATE(EXTRACT(MICROSECOND from {0})/1000, 0)", ToValueSql(parameters, funcParams[1]));
                }
                else
                {
                    return string.Format("EXTRACT({0} from {1})", datepart, ToValueSql(parameters, funcParams[1]));
                }
            }
            else if (func == SqlKeys.Functions.DateName)
            {
                SqlRawString keyString = funcParams[0] as SqlRawString;
                string datepart = DatePartParser.Get(keyString.Sql);

                // The named parts return DATE_FORMAT text with zero padding, so March gives '03'
                // rather than a month name. WEEKDAY returns the day's name, and any other part
                // falls back to EXTRACT.
                if (datepart == "YEAR") //yyyy
                {
                    return string.Format("DATE_FORMAT({0},'%Y')", ToValueSql(parameters, funcParams[1]));
                }
                else if (datepart == "MONTH") //mm
                {
                    return string.Format("DATE_FORMAT({0},'%m')", ToValueSql(parameters, funcParams[1]));
                }
                else if (datepart == "DAY") //dd
                {
                    return string.Format("DATE_FORMAT({0},'%d')", ToValueSql(parameters, funcParams[1]));
                }
                else if (datepart == "HOUR") //hh
                {
                    return string.Format("DATE_FORMAT({0},'%H')", ToValueSql(parameters, funcParams[1]));
                }
                else if (datepart == "MINUTE") //MINUTE
                {
                    // In MySQL date formats %i is minutes; %m, used above, is the month.
                    return string.Format("DATE_FORMAT({0},'%i')", ToValueSql(parameters, funcParams[1]));
                }
                else if (datepart == "SECOND") // second
                {
                    return string.Format("DATE_FORMAT({0},'%s')", ToValueSql(parameters, funcParams[1]));
                }
                else if (datepart == "WEEKDAY")
                {
                    return string.Format("DAYNAME({0})", ToValueSql(parameters, funcParams[1]));
                }
                else if (datepart == "MILLISECOND")
                {
                    return string.Format("TRUNCATE(EXTRACT(MICROSECOND from {0})/1000, 0)", ToValueSql(parameters, funcParams[1]));
                }
                else
                {
                    return string.Format("EXTRACT({0} from {1})", datepart, ToValueSql(parameters, funcParams[1]));
                }
            }
            else if (func == SqlKeys.Functions.Round)
            {
                // A non-zero third argument truncates and anything else rounds. With 2.567 and 1
                // decimal place, ROUND gives 2.6 and TRUNCATE gives 2.5.
                if (funcParams.Length == 3 && VHelper.ToInt(funcParams[2]) != 0)
                {
                    return string.Format("TRUNCATE({0}, {1})", ToValueSql(parameters, funcParams[0]), ToValueSql(parameters, funcParams[1]));
                }
                else
                {
                    return string.Format("ROUND({0}, {1})", ToValueSql(parameters, funcParams[0]), ToValueSql(parameters, funcParams[1]));
                }
            }
            else
            {
                // All other functions render every argument through ToValueSql, join them with
                // Separator.Element and place them after the function keyword from Keys.
                foreach (object p in funcParams)
                {
                    partsList.Add(ToValueSql(parameters, p));
                }
                string parts = string.Join(Separator.Element, partsList.ToArray());
                return Keys(func) + Parentheses(parts);
            }
        }

        /// <summary>
        /// The value is funcParams[0] and the target SqlType is funcParams[1]. The type mapping
        /// matches the two-argument Convert branch above.
        /// </summary>
        private string ToCast(DbParameterCollection parameters, object[] funcParams)
        {
            SqlType stype = funcParams[1] as SqlType;
            if (stype.Type == DType.Int32)
            {
                return string.Format("CAST({0} AS SIGNED)", ToValueSql(parameters, funcParams[0]));
            }
            else if (stype.Type == DType.Decimal || stype.Type == DType.Numeric)
            {
                return string.Format("CAST({0} AS DECIMAL({1}, {2}))", ToValueSql(parameters, funcParams[0]), stype.Size, stype.Scale);
            }
            else if (stype.Type == DType.DateTime)
            {
                return string.Format("CAST({0} AS DATETIME)", ToValueSql(parameters, funcParams[0]));
            }
            else
            {
                return string.Format("CAST({0} AS CHAR)", ToValueSql(parameters, funcParams[0]));
            }
        }

        /// <summary>
        /// Renders the arguments, then queues a CALL of the routine before the main statement and a
        /// temporary-table drop after it. The bare name it returns stands where a table goes, so
        /// the main statement reads the temporary table of that name, which the suffix then drops.
        /// </summary>
        public string ToTableFunctionSql(DbParameterCollection parameters, string funcName, params object[] funcParams)
        {
            List<string> partsList = new List<string>();
            foreach (object p in funcParams)
            {
                partsList.Add(ToValueSql(parameters, p));
            }
            string parts = string.Join(Separator.Element, partsList.ToArray());
            // The "dbo." prefix is stripped without regard to case, so "DBO.GetRows" becomes
            // "GetRows" in the CALL, the drop and the returned name.
            if (funcName.ToLower().StartsWith("dbo.")) funcName = funcName.Substring(4);

            // Each call appends to the lists, so using the function twice on one formatter queues
            // two CALL lines and two drops.
            Additional.Prefix.Add("Call " + funcName + Parentheses(parts));
            Additional.Suffix.Add("Drop Temporary Table If Exists " + funcName);
            return funcName;
        }

        public string ToValueFunctionSql(DbParameterCollection parameters, string funcName, params object[] funcParams)
        {
            // The same "dbo." stripping is applied here. The result is an ordinary call expression
            // such as GetTotal(@P0, @P1), with nothing queued in Additional.
            if (funcName.ToLower().StartsWith("dbo.")) funcName = funcName.Substring(4);

            List<string> partsList = new List<string>();
            foreach (object p in funcParams)
            {
                partsList.Add(ToValueSql(parameters, p));
            }
            string parts = string.Join(Separator.Element, partsList.ToArray());

            return funcName + Parentheses(parts);
        }

        /// <summary>
        /// Any Distinct value other than None puts the distinct keyword and a space before the
        /// arguments, giving text such as COUNT(DISTINCT x) with the words the keys formatter
        /// supplies.
        /// </summary>
        public string ToAggregateSql(DbParameterCollection parameters, SqlKeys.Functions func, SqlKeys.Distinct distinct, params object[] funcParams)
        {
            List<string> partsList = new List<string>();
            foreach (object p in funcParams)
            {
                partsList.Add(ToValueSql(parameters, p));
            }
            string parts = string.Join(Separator.Element, partsList.ToArray());

            if (distinct != SqlKeys.Distinct.None)
            {
                parts = KeysSpaceR(SqlKeys.Distinct.Distinct) + parts;
            }
            return Keys(func) + Parentheses(parts);
        }

        /// <summary>
        /// MySQL expresses a row limit with LIMIT rather than TOP. A percentage limit raises a
        /// WarnException. The count is always written as an inline literal, so parameters is left
        /// untouched even when Parameterized is true. A null value yields an empty string.
        /// </summary>
        public string ToTopSql(DbParameterCollection parameters, object topValue, bool percent)
        {
            if (topValue.IsNotNull())
            {
                if (percent) throw new WarnException(1350002, R.G(135002001, ""));
                return string.Format("Limit {0}", ToValueSql(topValue));
            }
            return string.Empty;
        }

        /// <summary>
        /// Decimal and Numeric with both Size and Scale give "Decimal(10, 2)", with only Size
        /// "Decimal(10)", and with neither they fall through to the bare enum name. Ansi and
        /// Unicode strings map to the same Char and VarChar types. Every type not listed is written
        /// as its DType enum name.
        /// </summary>
        public string ToTypeSql(DbParameterCollection parameters, SqlType type)
        {
            string typeString = type.Type.ToString();
            if (type.Type == DType.Decimal || type.Type == DType.Numeric)
            {
                if (type.Size != null && type.Scale != null)
                    return string.Format("{0}({1}, {2})", typeString, type.Size, type.Scale);
                else if (type.Size != null)
                    return string.Format("{0}({1})", typeString, type.Size);
            }
            else if (type.Type == DType.StringAnsi || type.Type == DType.StringUnicode)
            {
                if (type.Size != null)
                    return string.Format("Char({0})", type.Size);
                else
                    return "Char";
            }
            else if (type.Type == DType.StringVarAnsi || type.Type == DType.StringVarUnicode)
            {
                if (type.Size != null)
                    return string.Format("VarChar({0})", type.Size);
                else
                    return "VarChar";
            }
            else if (type.Type == DType.StringClobAnsi || type.Type == DType.StringClobUnicode)
            {
                // Both long string kinds become LongText, and any Size is ignored.
                return "LongText";
            }
            else if (type.Type == DType.BytesVarBinary)
            {
                // Variable binary keeps its Size, so 16 gives Blob(16); long binary below always
                // becomes LongBlob.
                if (type.Size != null)
                    return string.Format("Blob({0})", type.Size);
                else
                    return "Blob";
            }
            else if (type.Type == DType.BytesLongVarBinary)
            {
                return "LongBlob";
            }
            return typeString;

        }

        /// <summary>
        /// Has three routes: a component renders itself, a plain value becomes a parameter when
        /// Parameterized is true, and otherwise the value becomes an inline literal. Null becomes
        /// the NULL keyword on every route.
        /// </summary>
        public string ToValueSql(DbParameterCollection parameters, object value)
        {
            if (value.IsNotNull())
            {
                if (value is ISqlComponent)
                {
                    // Passing this lets nested pieces reuse the same ParameterIndex and Additional
                    // lists, so their parameter names do not clash.
                    return (value as ISqlComponent).ToSqlString(parameters, this);
                }
                else if (Parameterized)
                {
                    return ToValueParameterSql(parameters, value);
                }

                return ToValueSql(value);
            }

            return Keys(SqlKeys.DQL.NULL);
        }

        protected string ToValueParameterSql(DbParameterCollection parameters, object value)
        {
            // The post-increment means the first call names @P0, the next @P1, and so on for the
            // life of this instance.
            string parameterName = string.Format("@P{0}", ParameterIndex++);

            // Single, Double and Decimal are all bound as DType.Decimal, and Byte is bound as
            // DType.UInt8.
            if (value is Int32)
                parameters.Add(new DbParameter(parameterName, DType.Int32, value));
            else if (value is Byte)
                parameters.Add(new DbParameter(parameterName, DType.UInt8, value));
            else if (value is Int16)
                parameters.Add(new DbParameter(parameterName, DType.Int16, value));
            else if (value is Int64)
                parameters.Add(new DbParameter(parameterName, DType.Int64, value));
            else if (value is Single || value is Double || value is Decimal)
                parameters.Add(new DbParameter(parameterName, DType.Decimal, value));
            else if (value is DateTime)
                parameters.Add(new DbParameter(parameterName, DType.DateTime, value));
            else if (value is Boolean)
                parameters.Add(new DbParameter(parameterName, DType.Bool, value));
            else if (value is Byte[])
            {
                Int32 length = ((Byte[])value).Length;
                // Arrays of up to 8000 bytes bind as VarBinary; 8001 bytes or more bind as
                // LongVarBinary.
                if (length <= 8000)
                    parameters.Add(new DbParameter(parameterName, DType.BytesVarBinary, value));
                else
                    parameters.Add(new DbParameter(parameterName, DType.BytesLongVarBinary, value));
            }
            else if (value is string)
            {
                Int32 length = ((String)value).Length;
                // Length is counted in .NET chars. A string of 4000 chars binds as
                // StringVarUnicode and one of 4001 binds as StringClobUnicode.
                if (length <= 4000)
                    parameters.Add(new DbParameter(parameterName, DType.StringVarUnicode, value));
                else
                    parameters.Add(new DbParameter(parameterName, DType.StringClobUnicode, value));
            }
            else
            {
                // Any other type, such as a Guid or a char, is bound as the string
                // Convert.ToString gives for it.
                string defstr = Convert.ToString(value);
                parameters.Add(new DbParameter(parameterName, DType.StringVarUnicode, defstr));
            }

            return parameterName;
        }

        /// <summary>
        /// Produces inline SQL literals for values that are not parameterized, and is also used by
        /// ValueFormat and ToTopSql.
        /// </summary>
        protected string ToValueSql(object value)
        {
            if (value is DateTime)
            {
                DateTime dt = (DateTime)value;
                // A value whose time part is exactly midnight is written as a date only, in the
                // yyyy-MM-dd pattern.
                if (dt.Date == dt)
                {
                    return String.Format("'{0:yyyy-MM-dd}'", dt);
                }

                // Any other time keeps hours, minutes, seconds and milliseconds.
                return String.Format("'{0:yyyy-MM-dd HH:mm:ss.fff}'", dt);
            }
            else if (value is string)
            {
                string str = (string)value;
                // Single quotes are doubled first, then backslashes are doubled: it's becomes
                // 'it''s' and a\b becomes 'a\\b'. The first replacement adds no backslashes, so
                // the two steps do not interfere.
                return String.Format("'{0}'", str.Replace("'", "''").Replace("\\", "\\\\"));
            }
            else if (value is Single || value is Double || value is decimal)
            {
                // The invariant culture keeps '.' as the decimal point. Up to nine decimals are
                // kept, rounded, and trailing zeros are dropped: 2.50 gives 2.5 and 1/3 gives
                // 0.333333333.
                return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.#########}", value);
            }
            else if (value is byte[])
            {
                byte[] bytes = value as byte[];

                if (bytes.IsNotEmpty())
                {
                    StringBuilder str = new StringBuilder();
                    // Writes a MySQL hex literal with two uppercase digits per byte, so bytes 10
                    // and 255 give 0x0AFF.
                    str.Append("0x");
                    foreach (byte b in (value as byte[]))
                    {
                        str.Append(b.ToString("X2"));
                    }
                    return str.ToString();
                }
                else
                {
                    // An empty array still yields a valid hex literal, 0x0.
                    return "0x0";
                }
            }

            // Integers, booleans and any other type fall back to Convert.ToString, so 42 gives 42.
            return Convert.ToString(value);
        }

        /// <summary>
        /// IdFormat searches this list with Array.BinarySearch, so it must stay in the default
        /// string comparer's sorted order and hold only lowercase words. An entry out of place can
        /// make a lookup miss and leave that word unquoted.
        /// </summary>
        static string[] SQLKEYS = new string[] {
            //MySql reserved keywords: https://dev.mysql.com/doc/refman/8.0/en/keywords.html
            //MariaDB reserved keywords
            "accessible",
            "account",
            "action",
            "active",
            "add",
            "admin",
            "after",
            "against",
            "aggregate",
            "algorithm",
            "all",
            "alter",
            "always",
            "analyse",
            "analyze",
            "and",
            "any",
            "array",
            "as",
            "asc",
            "ascii",
            "asensitive",
            "at",
            "auto_increment",
            "autoextend_size",
            "avg",
            "avg_row_length",
            "backup",
            "before",
            "begin",
            "between",
            "bigint",
            "binary",
            "binlog",
            "bit",
            "blob",
            "block",
            "bool",
            "boolean",
            "both",
            "btree",
            "buckets",
            "by",
            "byte",
            "cache",
            "call",
            "cascade",
            "cascaded",
            "case",
            "catalog_name",
            "chain",
            "change",
            "changed",
            "channel",
            "char",
            "character",
            "charset",
            "check",
            "checksum",
            "cipher",
            "class_origin",
            "client",
            "clone",
            "close",
            "coalesce",
            "code",
            "collate",
            "collation",
            "column",
            "column_format",
            "column_name",
            "columns",
            "comment",
            "commit",
            "committed",
            "compact",
            "completion",
            "component",
            "compressed",
            "compression",
            "concurrent",
            "condition",
            "connection",
            "consistent",
            "constraint",
            "constraint_catalog",
            "constraint_name",
            "constraint_schema",
            "contains",
            "context",
            "continue",
            "convert",
            "cpu",
            "create",
            "cross",
            "cube",
            "cume_dist",
            "current",
            "current_date",
            "current_time",
            "current_timestamp",
            "current_user",
            "cursor",
            "cursor_name",
            "data",
            "database",
            "databases",
            "datafile",
            "date",
            "datetime",
            "day",
            "day_hour",
            "day_microsecond",
            "day_minute",
            "day_second",
            "deallocate",
            "dec",
            "decimal",
            "declare",
            "default",
            "default_auth",
            "definer",
            "definition",
            "delay_key_write",
            "delayed",
            "delete",
            "dense_rank",
            "des_key_file",
            "desc",
            "describe",
            "description",
            "deterministic",
            "diagnostics",
            "directory",
            "disable",
            "discard",
            "disk",
            "distinct",
            "distinctrow",
            "div",
            "do",
            "double",
            "drop",
            "dual",
            "dumpfile",
            "duplicate",
            "dynamic",
            "each",
            "else",
            "elseif",
            "empty",
            "enable",
            "enclosed",
            "encryption",
            "end",
            "ends",
            "enforced",
            "engine",
            "engines",
            "enum",
            "error",
            "errors",
            "escape",
            "escaped",
            "event",
            "events",
            "every",
            "except",
            "exchange",
            "exclude",
            "execute",
            "exists",
            "exit",
            "expansion",
            "expire",
            "explain",
            "export",
            "extended",
            "extent_size",
            "failed_login_attempts",
            "false",
            "fast",
            "faults",
            "fetch",
            "fields",
            "file",
            "file_block_size",
            "filter",
            "first",
            "first_value",
            "fixed",
            "float",
            "float4",
            "float8",
            "flush",
            "following",
            "follows",
            "for",
            "force",
            "foreign",
            "format",
            "found",
            "from",
            "full",
            "fulltext",
            "function",
            "general",
            "generated",
            "geomcollection",
            "geometry",
            "geometrycollection",
            "get",
            "get_format",
            "get_master_public_key",
            "global",
            "grant",
            "grants",
            "group",
            "group_replication",
            "grouping",
            "groups",
            "handler",
            "hash",
            "having",
            "help",
            "high_priority",
            "histogram",
            "history",
            "host",
            "hosts",
            "hour",
            "hour_microsecond",
            "hour_minute",
            "hour_second",
            "identified",
            "if",
            "ignore",
            "ignore_server_ids",
            "import",
            "in",
            "inactive",
            "index",
            "indexes",
            "infile",
            "initial_size",
            "inner",
            "inout",
            "insensitive",
            "insert",
            "insert_method",
            "install",
            "instance",
            "int",
            "int1",
            "int2",
            "int3",
            "int4",
            "int8",
            "integer",
            "interval",
            "into",
            "invisible",
            "invoker",
            "io",
            "io_after_gtids",
            "io_before_gtids",
            "io_thread",
            "ipc",
            "is",
            "isolation",
            "issuer",
            "iterate",
            "join",
            "json",
            "json_table",
            "key",
            "key_block_size",
            "keys",
            "kill",
            "lag",
            "language",
            "last",
            "last_value",
            "lateral",
            "lead",
            "leading",
            "leave",
            "leaves",
            "left",
            "less",
            "level",
            "like",
            "limit",
            "linear",
            "lines",
            "linestring",
            "list",
            "load",
            "local",
            "localtime",
            "localtimestamp",
            "lock",
            "locked",
            "locks",
            "logfile",
            "logs",
            "long",
            "longblob",
            "longtext",
            "loop",
            "low_priority",
            "master",
            "master_auto_position",
            "master_bind",
            "master_compression_algorithms",
            "master_connect_retry",
            "master_delay",
            "master_heartbeat_period",
            "master_host",
            "master_log_file",
            "master_log_pos",
            "master_password",
            "master_port",
            "master_public_key_path",
            "master_retry_count",
            "master_server_id",
            "master_ssl",
            "master_ssl_ca",
            "master_ssl_capath",
            "master_ssl_cert",
            "master_ssl_cipher",
            "master_ssl_crl",
            "master_ssl_crlpath",
            "master_ssl_key",
            "master_ssl_verify_server_cert",
            "master_tls_ciphersuites",
            "master_tls_version",
            "master_user",
            "master_zstd_compression_level",
            "match",
            "max_connections_per_hour",
            "max_queries_per_hour",
            "max_rows",
            "max_size",
            "max_updates_per_hour",
            "max_user_connections",
            "maxvalue",
            "medium",
            "mediumblob",
            "mediumint",
            "mediumtext",
            "member",
            "memory",
            "merge",
            "message_text",
            "microsecond",
            "middleint",
            "migrate",
            "min_rows",
            "minute",
            "minute_microsecond",
            "minute_second",
            "mod",
            "mode",
            "modifies",
            "modify",
            "month",
            "multilinestring",
            "multipoint",
            "multipolygon",
            "mutex",
            "mysql_errno",
            "name",
            "names",
            "national",
            "natural",
            "nchar",
            "ndb",
            "ndbcluster",
            "nested",
            "network_namespace",
            "never",
            "new",
            "next",
            "no",
            "no_wait",
            "no_write_to_binlog",
            "nodegroup",
            "none",
            "not",
            "nowait",
            "nth_value",
            "ntile",
            "null",
            "nulls",
            "number",
            "numeric",
            "nvarchar",
            "of",
            "offset",
            "oj",
            "old",
            "on",
            "one",
            "only",
            "open",
            "optimize",
            "optimizer_costs",
            "option",
            "optional",
            "optionally",
            "options",
            "or",
            "order",
            "ordinality",
            "organization",
            "others",
            "out",
            "outer",
            "outfile",
            "over",
            "owner",
            "pack_keys",
            "page",
            "parser",
            "partial",
            "partition",
            "partitioning",
            "partitions",
            "password",
            "password_lock_time",
            "path",
            "percent_rank",
            "persist",
            "persist_only",
            "phase",
            "plugin",
            "plugin_dir",
            "plugins",
            "point",
            "polygon",
            "port",
            "precedes",
            "preceding",
            "precision",
            "prepare",
            "preserve",
            "prev",
            "primary",
            "privilege_checks_user",
            "privileges",
            "procedure",
            "process",
            "processlist",
            "profile",
            "profiles",
            "proxy",
            "purge",
            "quarter",
            "query",
            "quick",
            "random",
            "range",
            "rank",
            "read",
            "read_only",
            "read_write",
            "reads",
            "real",
            "rebuild",
            "recover",
            "recursive",
            "redo_buffer_size",
            "redofile",
            "redundant",
            "reference",
            "references",
            "regexp",
            "relay",
            "relay_log_file",
            "relay_log_pos",
            "relay_thread",
            "relaylog",
            "release",
            "reload",
            "remote",
            "remove",
            "rename",
            "reorganize",
            "repair",
            "repeat",
            "repeatable",
            "replace",
            "replicate_do_db",
            "replicate_do_table",
            "replicate_ignore_db",
            "replicate_ignore_table",
            "replicate_rewrite_db",
            "replicate_wild_do_table",
            "replicate_wild_ignore_table",
            "replication",
            "require",
            "require_row_format",
            "reset",
            "resignal",
            "resource",
            "respect",
            "restart",
            "restore",
            "restrict",
            "resume",
            "retain",
            "return",
            "returned_sqlstate",
            "returns",
            "reuse",
            "reverse",
            "revoke",
            "right",
            "rlike",
            "role",
            "rollback",
            "rollup",
            "rotate",
            "routine",
            "row",
            "row_count",
            "row_format",
            "row_number",
            "rows",
            "rtree",
            "savepoint",
            "schedule",
            "schema",
            "schema_name",
            "schemas",
            "second",
            "second_microsecond",
            "secondary",
            "secondary_engine",
            "secondary_load",
            "secondary_unload",
            "security",
            "select",
            "sensitive",
            "separator",
            "serial",
            "serializable",
            "server",
            "session",
            "set",
            "share",
            "show",
            "shutdown",
            "signal",
            "signed",
            "simple",
            "skip",
            "slave",
            "slow",
            "smallint",
            "snapshot",
            "socket",
            "some",
            "soname",
            "sounds",
            "source",
            "spatial",
            "specific",
            "sql",
            "sql_after_gtids",
            "sql_after_mts_gaps",
            "sql_before_gtids",
            "sql_big_result",
            "sql_buffer_result",
            "sql_cache",
            "sql_calc_found_rows",
            "sql_no_cache",
            "sql_small_result",
            "sql_thread",
            "sql_tsi_day",
            "sql_tsi_hour",
            "sql_tsi_minute",
            "sql_tsi_month",
            "sql_tsi_quarter",
            "sql_tsi_second",
            "sql_tsi_week",
            "sql_tsi_year",
            "sqlexception",
            "sqlstate",
            "sqlwarning",
            "srid",
            "ssl",
            "stacked",
            "start",
            "starting",
            "starts",
            "stats_auto_recalc",
            "stats_persistent",
            "stats_sample_pages",
            "status",
            "stop",
            "storage",
            "stored",
            "straight_join",
            "string",
            "subclass_origin",
            "subject",
            "subpartition",
            "subpartitions",
            "super",
            "suspend",
            "swaps",
            "switches",
            "system",
            "table",
            "table_checksum",
            "table_name",
            "tables",
            "tablespace",
            "temporary",
            "temptable",
            "terminated",
            "text",
            "than",
            "then",
            "thread_priority",
            "ties",
            "time",
            "timestamp",
            "timestampadd",
            "timestampdiff",
            "tinyblob",
            "tinyint",
            "tinytext",
            "to",
            "trailing",
            "transaction",
            "trigger",
            "triggers",
            "true",
            "truncate",
            "type",
            "types",
            "unbounded",
            "uncommitted",
            "undefined",
            "undo",
            "undo_buffer_size",
            "undofile",
            "unicode",
            "uninstall",
            "union",
            "unique",
            "unknown",
            "unlock",
            "unsigned",
            "until",
            "update",
            "upgrade",
            "usage",
            "use",
            "use_frm",
            "user",
            "user_resources",
            "using",
            "utc_date",
            "utc_time",
            "utc_timestamp",
            "validation",
            "value",
            "values",
            "varbinary",
            "varchar",
            "varcharacter",
            "variables",
            "varying",
            "vcpu",
            "view",
            "virtual",
            "visible",
            "wait",
            "warnings",
            "week",
            "weight_string",
            "when",
            "where",
            "while",
            "window",
            "with",
            "without",
            "work",
            "wrapper",
            "write",
            "x509",
            "xa",
            "xid",
            "xml",
            "xor",
            "year",
            "year_month",
            "zerofill"
        };

    }
}
