/*
 * Turns a function name and its argument text into a column object. Names found in the
 * SqlKeys.Functions enum, ignoring case, are system functions. Aggregates become AggFunction with
 * an optional ALL or DISTINCT. CAST and CONVERT take a SqlType argument, and the JSON functions
 * keep their first argument as raw text. Other system functions parse each argument as an element.
 * Any other name becomes a CustFunction whose arguments are parsed as elements.
 */
using Push.Data.Query;
using Push.Utils;
using System;
using System.Collections.Generic;
using Push.Data.Mapping;

namespace Push.Data.MySql
{
    public class MySqlFunctionParser : BaseMySqlParser
    {
        #region Fields
        /// <summary>
        /// Lower-cased enum names, filled once by the static constructor and read by IsSysFunc.
        /// </summary>
        static List<string> listSysFuncs = new List<string>();
        #endregion

        #region Methods
        static MySqlFunctionParser()
        {
            foreach (var name in Enum.GetNames(typeof(SqlKeys.Functions)))
            {
                listSysFuncs.Add(name.ToLower());
            }
        }

        public MySqlFunctionParser(SqlParserInput input, SqlParserOutput output) : base(input, output)
        {
        }

        public IColumn Convert(string funcName, string funcParamsSql)
        {
            var isSysFunc = IsSysFunc(funcName);
            if (isSysFunc)
            {
                var paramReader = new MySqlReader(funcParamsSql);
                // IsSysFunc has already matched the name ignoring case, so this case-insensitive
                // parse finds the same member.
                var func = (SqlKeys.Functions)Enum.Parse(typeof(SqlKeys.Functions), funcName,true);
                if (func == SqlKeys.Functions.Avg ||
                    func == SqlKeys.Functions.Count ||
                    func == SqlKeys.Functions.Max ||
                    func == SqlKeys.Functions.Min ||
                    func == SqlKeys.Functions.Sum ||
                    func == SqlKeys.Functions.Var ||
                    func == SqlKeys.Functions.VarP ||
                    func == SqlKeys.Functions.Stdev ||
                    func == SqlKeys.Functions.GroupConcat)
                {
                    var ditinct = SqlKeys.Distinct.None; 
                    // Only ALL or DISTINCT as the first word sets the mode; otherwise it stays
                    // None.
                    if (paramReader.KeyEquals("All"))
                    {
                        paramReader.WipeWords(1);
                        ditinct = SqlKeys.Distinct.All;
                    }
                    else if (paramReader.KeyEquals("Distinct"))
                    {
                        paramReader.WipeWords(1);
                        ditinct = SqlKeys.Distinct.Distinct;
                    }
                    var funcParam = paramReader.ReadToEnd();
                    // A bare * is not an element, so it is kept as raw text, e.g. COUNT(*).
                    if (funcParam != "*")
                    {
                        var ele = Analy.ToElement(funcParam);
                        return new AggFunction(func, ditinct, ele);
                    }
                    else
                        return new AggFunction(func, ditinct, new SqlRawString("*"));
                }
                else
                {
                    var listParams = new List<object>();
                    if (func == SqlKeys.Functions.Cast)
                    {
                        var elestr = string.Empty;
                        // For CAST, the words before AS form the value, which may span several
                        // words, and the rest of the text is the type.
                        while (!paramReader.IsEnd && !paramReader.KeyEquals("as"))
                        {
                            elestr = elestr + " " + paramReader.ReadWord();
                        }
                        var sqlele = Analy.ToElement(elestr);
                        listParams.Add(sqlele);
                        if(paramReader.KeyEquals("as")) paramReader.WipeWords(1);
                        listParams.Add(this.ToSqlType(paramReader.ReadToEnd()));
                    }
                    else
                    {
                        // For CONVERT the first argument is read as a type; for the JSON functions
                        // the first argument is kept as SqlRawString. Later arguments are parsed
                        // as elements in every case.
                        var isSqlType = func == SqlKeys.Functions.Convert;
                        var isRawStr = (func == SqlKeys.Functions.JsonArray ||
                            func == SqlKeys.Functions.JsonObject ||
                            func == SqlKeys.Functions.JsonExtract ||
                            func == SqlKeys.Functions.JsonContains);
                        var index = 0;
                        foreach (var ele in MySqlParser.ReadElements(funcParamsSql))
                        {
                            if (index++ == 0)
                            {
                                if (isSqlType)
                                    listParams.Add(ToSqlType(ele));
                                else if(isRawStr)
                                    listParams.Add(new SqlRawString(ele));
                                else
                                {
                                    var sqlele = Analy.ToElement(ele);
                                    listParams.Add(sqlele);
                                }
                            }
                            else
                            {
                                var sqlele = Analy.ToElement(ele);
                                listParams.Add(sqlele);
                            }
                        }
                    }
                    return new Function(func, listParams.ToArray());
                }
            }
            else
            {
                var listParams = new List<object>();
                foreach (var ele in MySqlParser.ReadElements(funcParamsSql))
                {
                    var sqlele = Analy.ToElement(ele);
                    listParams.Add(sqlele);
                }
                return new CustFunction(funcName, listParams.ToArray());
            }
        }

        /// <summary>
        /// Splits text such as decimal(10,2) on brackets, commas and spaces. The first part names
        /// the DType, with Numeric mapped to Decimal; the second part is the length and the third
        /// the scale. So decimal(10,2) gives Decimal, 10, 2. A part that is not an integer leaves
        /// its value null.
        /// </summary>
        protected SqlType ToSqlType(string sqlType) { 
            var type = DType.Char;
            int? length = null;
            int? sacle = null;
            // Any exception, such as a name missing from DType, is swallowed; type then stays Char
            // and length and scale keep whatever was read so far.
            try
            {
                var sqls = sqlType.SplitBy("(", ")", ",", " ");
                if (sqls.Length > 0)
                {
                    if(!sqls[0].IsEqual("Numeric"))
                        type = (DType)Enum.Parse(typeof(DType), sqls[0], true);
                    else
                        type = DType.Decimal;
                }
                if (sqls.Length > 1 && MySqlRegex.IsInt(sqls[1]))
                    length = int.Parse(sqls[1]);
                if (sqls.Length > 2 && MySqlRegex.IsInt(sqls[2]))
                    sacle = int.Parse(sqls[2]);
            }
            catch
            { 
            }
            return new SqlType(type, length,sacle);
        }
        #endregion

        #region Members
        /// <summary>
        /// Case-insensitive, since both the stored names and the argument are lower-cased.
        /// </summary>
        static bool IsSysFunc(string funcName)
        {
            return listSysFuncs.Contains(funcName.ToLower());
        }
        #endregion
    }
}
