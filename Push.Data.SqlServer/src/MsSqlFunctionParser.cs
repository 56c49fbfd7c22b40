/*
 * Turns a function name and its raw argument text into a query column. Names found in the
 * Functions enum, compared case-insensitively, become typed objects. Aggregates read an optional
 * ALL or DISTINCT keyword, then either "*" or a single parsed expression. CAST splits its text at
 * "as" into a value and a SqlType. Other built-ins split their arguments with
 * MsSqlParser.ReadElements and parse each one through Analy.ToElement, except where the first
 * argument is a type or raw text. Unknown names become a CustFunction whose arguments are all
 * parsed, and ToSqlType turns type text into a DType with up to two integer sizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Push.Data.SqlServer;
using Push.Data.Query;
using static Push.Data.Query.SqlKeys;
using Functions = Push.Data.Query.SqlKeys.Functions;

namespace Push.Data.SqlServer
{
    /// <summary>
    /// Maps built-in function names to typed Function objects and anything else to a custom
    /// function that keeps its name.
    /// </summary>
    public class MsSqlFunctionParser : BaseMsSqlParser
    {
        static List<string> listSysFuncs = new List<string>();

        /// <summary>
        /// Names are stored lower-case so the lookup ignores case.
        /// </summary>
        static MsSqlFunctionParser()
        {
            // Filled once in the static constructor from every enum name, so a name that passes
            // IsSysFunc also succeeds in the case-ignoring Enum.Parse in Convert.
            foreach (string funcName in Enum.GetNames(typeof(Functions)))
            {
                listSysFuncs.Add(funcName.ToLower());
            }  
        }

        public MsSqlFunctionParser(SqlParserInput input, SqlParserOutput output) : base(input, output)
        {

        }

        static bool IsSysFunc(string funcName)
        {
            // Both sides are lower-cased, so "COUNT", "Count" and "count" all match the stored
            // "count".
            return listSysFuncs.Contains(funcName.ToLower());
        }

        public IColumn Convert(string funcName,string funcParamsSql)
        {
            if (IsSysFunc(funcName))
            {
                // The true argument ignores case, matching how IsSysFunc compared the name.
                var kFunc = (Functions)Enum.Parse(typeof(Functions), funcName, true);
                // Aggregates may start with ALL or DISTINCT and may take "*", which is kept raw
                // instead of parsed.
                if (kFunc == Functions.Avg ||
                    kFunc == Functions.Min ||
                    kFunc == Functions.Max ||
                    kFunc == Functions.Sum ||
                    kFunc == Functions.Count ||
                    kFunc == Functions.StDev ||
                    kFunc == Functions.StDevp ||
                    kFunc == Functions.Var ||
                    kFunc == Functions.Varp)
                {
                    // Stays None when neither keyword leads the argument text.
                    var distinctKey = Distinct.None;
                    var reader = new MsSqlReader(funcParamsSql);
                    if (reader.KeyEquals("All"))
                    {
                        reader.WipeWords(1);
                        distinctKey = Distinct.All;
                    }
                    else if (reader.KeyEquals("Distinct"))
                    {
                        reader.WipeWords(1);
                        distinctKey = Distinct.Distinct;
                    }

                    // For "Distinct a.Id" the keyword has already been wiped, so this holds the
                    // remaining text with a.Id.
                    var paramSql = reader.ReadToEnd();
                    if (paramSql != "*")
                    {
                        // The whole remainder is parsed as one expression, because aggregate text
                        // is not split at commas the way other functions' arguments are.
                        var element = this.Analy.ToElement(paramSql);
                        return new AggFunction(kFunc, distinctKey, element);
                    }
                    else
                    {
                        return new AggFunction(kFunc, distinctKey, new SqlRawString("*"));
                    }
                }
                else
                {
                    var funcParams = new List<object>();
                    if (kFunc == Functions.Cast)
                    {
                        var reader = new MsSqlReader(funcParamsSql);

                        var paramSql = string.Empty;
                        // CAST text is split at "as": the left part is the value, the rest the
                        // target type.
                        while (!reader.IsEnd && !reader.KeyEquals("as"))
                        {
                            // Each word is joined with a leading space, so for "a.Price as int"
                            // paramSql becomes " a.Price" before the loop stops at "as".
                            paramSql = paramSql + " " + reader.ReadWord();
                        }

                        var element = this.Analy.ToElement(paramSql);
                        funcParams.Add(element);
                        if (reader.KeyEquals("as"))
                            reader.WipeWords(1);
                        // Whatever follows "as" is taken to the end, brackets included, so the
                        // sizes in "decimal(18,2)" reach ToSqlType.
                        funcParams.Add(this.ToSqlType(reader.ReadToEnd()));
                    }
                    else
                    {
                        bool isInButCast = kFunc == Functions.Convert;
                        // For these functions the first argument is kept as raw text, not resolved
                        // as a column.
                        bool isObjPropName = kFunc == Functions.CherkObject || kFunc == Functions.Property || kFunc == Functions.Identity || kFunc == Functions.ObjectId;
                        // Only the argument counted as zero gets the special handling; the
                        // post-increment makes that test true exactly once.
                        int indexBut = 0;
                        foreach (var paramSql in MsSqlParser.ReadElements(funcParamsSql))
                        {
                            if (indexBut++ == 0)
                            {
                                // CONVERT takes the target type as its first argument, unlike
                                // CAST.
                                if (isInButCast)// Convert first param is SqlType
                                {
                                    funcParams.Add(this.ToSqlType(paramSql));
                                }
                                else if (isObjPropName)
                                {
                                    funcParams.Add(new SqlRawString(paramSql));
                                }
                                else
                                {
                                    var element = this.Analy.ToElement(paramSql);
                                    funcParams.Add(element);
                                }
                            }
                            else
                            {
                                var element = this.Analy.ToElement(paramSql);
                                funcParams.Add(element);
                            }
                        }
                    }
                    // Arguments stay in source order, so CONVERT's type is at index 0 and CAST's
                    // type is at index 1.
                    return new Function(kFunc, funcParams.ToArray());
                }
            }
            else
            {
                var funcParams = new List<object>();
                // Unlike built-ins, no argument of an unknown function is kept raw or read as a
                // type; each one is parsed as an expression.
                foreach (var paramSql in MsSqlParser.ReadElements(funcParamsSql))
                {
                    var element = this.Analy.ToElement(paramSql);
                    funcParams.Add(element);
                }

                return new CustFunction(funcName, funcParams.ToArray());
            }

        }

        /// <summary>
        /// Unknown or unparseable type names give Double; "Numeric" maps to Decimal. Sizes are
        /// optional, e.g. "decimal(18,2)" gives 18 and 2.
        /// </summary>
        protected SqlType ToSqlType(string sqlType)
        {
            var type = DType.Double;
            int? lvalue = null;
            int? rvalue = null;
            // Any exception from splitting or Enum.Parse is swallowed and keeps only what was
            // already set, so an unknown name such as "money2(10)" stays Double and its size is
            // never read.
            try
            {
                var values = StringExternsions.SplitBy(sqlType, "(", ")", ",", " ");
                if (values.Length > 0)
                {
                    // Numeric is checked before Enum.Parse, so that name never reaches the DType
                    // lookup.
                    if (!values[0].IsEqual("Numeric"))
                    {
                        type = (DType)Enum.Parse(typeof(DType), values[0], true);
                    }
                    else
                    {
                        type = DType.Decimal;
                    }
                }

                // A size that is not an integer stays null; for "varchar(max)", "max" fails IsInt
                // and lvalue is left unset.
                if (values.Length > 1 && MsSqlRegex.IsInt(values[1]))
                {
                    lvalue = int.Parse(values[1]);
                }

                // The third piece is the scale; in "decimal(18,2)" it gives rvalue 2, while a
                // single size leaves rvalue null.
                if (values.Length > 2 && MsSqlRegex.IsInt(values[2]))
                {
                    rvalue = int.Parse(values[2]);
                }
            }
            catch
            {
            }
            return new SqlType(type, lvalue, rvalue);
        }

    }
}
