using Push.Core;
using Push.Data.Query;
using System;
using System.Collections.Generic;
using System.Text;

namespace Push.Data.SqlServer
{
    /// <summary>
    /// T-SQL formatter: the query model's function names are T-SQL's own, so functions are written
    /// as called; identifiers in brackets, values as @Pn parameters.
    /// </summary>
    public class MsSqlFormatter : ISqlFormatter
    {
        public MsSqlFormatter()
        {
            Separator = new MsSqlSeparator();
            Query = new MsSqlQueryFormatter();
            KeysFormatter = new MsSqlKeysFormatter();
            Additional = new SqlAdditional();
            IgnoreInvalid = true;
            Parameterized = true;
            ParameterIndex = 0;
            tableRenamed = false;
            Naming = new MsSqlNaming();
        }

        public ISqlKeysFormatter KeysFormatter { get; }
        public ISqlSeparator Separator { get; }
        public ISqlNaming Naming { get; private set; }
        public ISqlQueryFormatter Query { get; }

        public SqlAdditional Additional { get; }

        public string Concat(params string[] multiSqls)
        {
            return String.Concat(multiSqls);
        }

        public string ValueFormat(object value)
        {
            if (value.IsNotNull())
            {
                if (value is ISqlComponent)
                {
                    throw new WarnException(1060003, string.Format(R.G(106002002, ""), value.GetType().Name));
                }

                return ToValueSql(value);
            }

            return Keys(SqlKeys.DQL.NULL);
        }

        public string ParameterFormat(string name)
        {
            return "@" + name;
        }

        public string Parentheses(params string[] multiSqls)
        {
            return "(" + Concat(multiSqls) + ")";
        }

        public string SpaceLR(string sql)
        {
            return Concat(Separator.Space, sql, Separator.Space);
        }

        public int Indent { get; set; }
        public bool IgnoreInvalid { get; set; }
        public bool Parameterized { get; set; }
        protected int ParameterIndex { get; set; }

        private bool tableRenamed;
        public bool TableRenamed
        {
            get { return tableRenamed; }
            set
            {
                tableRenamed = value;

                if (tableRenamed)
                    Naming = new MsSqlRenaming();
                else
                    Naming = new MsSqlNaming();
            }
        }

        public string TableFormat(string table)
        {
            return IdFormat(table);
        }

        public string IdFormat(string name)
        {
            if (name == null) return "";
            if (name.StartsWith("[") && name.EndsWith("]")) return name;
            return "[" + name + "]";
        }

        public string Keys(object sqlKey)
        {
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

        public string KeysSpaceL(object sqlKey)
        {
            return Concat(Separator.Space, Keys(sqlKey));
        }

        public string KeysSpaceLR(object sqlKey)
        {
            return Concat(Separator.Space, Keys(sqlKey), Separator.Space);
        }

        public string KeysSpaceR(object sqlKey)
        {
            return Concat(Keys(sqlKey), Separator.Space);
        }

        public string StrConcat(string sqlValue1, string sqlValue2)
        {
            return string.Format("{0} + {1}", sqlValue1, sqlValue2);
        }

        public string ToFunctionSql(DbParameterCollection parameters, SqlKeys.Functions func, params object[] funcParams)
        {
            if (func == SqlKeys.Functions.Cast)
            {
                return string.Format("Cast({0} As {1})", ToValueSql(parameters, funcParams[0]), ToValueSql(parameters, funcParams[1]));
            }

            List<string> partsList = new List<string>();
            foreach (object p in funcParams)
            {
                partsList.Add(ToValueSql(parameters, p));
            }
            string parts = string.Join(Separator.Element, partsList.ToArray());
            return Keys(func) + Parentheses(parts);
        }

        public string ToTableFunctionSql(DbParameterCollection parameters, string funcName, params object[] funcParams)
        {
            return ToValueFunctionSql(parameters, funcName, funcParams);
        }

        public string ToValueFunctionSql(DbParameterCollection parameters, string funcName, params object[] funcParams)
        {
            List<string> partsList = new List<string>();
            foreach (object p in funcParams)
            {
                partsList.Add(ToValueSql(parameters, p));
            }
            string parts = string.Join(Separator.Element, partsList.ToArray());

            return funcName + Parentheses(parts);
        }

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

        public string ToTopSql(DbParameterCollection parameters, object topValue, bool percent)
        {
            if (topValue.IsNotNull())
            {
                return string.Format(percent ? "Top {0} Percent" : "Top {0}", ToValueSql(topValue));
            }
            return string.Empty;
        }

        public string ToTypeSql(DbParameterCollection parameters, SqlType type)
        {
            string typeString = type.Type.ToString();
            if (type.Type == DType.StringAnsi) typeString = "Char";
            else if (type.Type == DType.StringUnicode) typeString = "NChar";
            else if (type.Type == DType.StringVarAnsi) typeString = "VarChar";
            else if (type.Type == DType.StringVarUnicode) typeString = "NVarChar";
            else if (type.Type == DType.StringClobAnsi) return "VarChar(MAX)";
            else if (type.Type == DType.StringClobUnicode) return "NVarChar(MAX)";
            else if (type.Type == DType.BytesVarBinary) typeString = "VarBinary";
            else if (type.Type == DType.BytesLongVarBinary) return "VarBinary(MAX)";

            if (type.Size != null && type.Scale != null)
                return string.Format("{0}({1}, {2})", typeString, type.Size, type.Scale);
            else if (type.Size != null)
                return string.Format("{0}({1})", typeString, type.Size);
            return typeString;
        }

        public string ToValueSql(DbParameterCollection parameters, object value)
        {
            if (value.IsNotNull())
            {
                if (value is ISqlComponent)
                {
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
            string parameterName = string.Format("@P{0}", ParameterIndex++);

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
            else if (value is Byte[])
            {
                Int32 length = ((Byte[])value).Length;
                if (length <= 8000)
                    parameters.Add(new DbParameter(parameterName, DType.BytesVarBinary, value));
                else
                    parameters.Add(new DbParameter(parameterName, DType.BytesLongVarBinary, value));
            }
            else if (value is string)
            {
                Int32 length = ((String)value).Length;
                if (length <= 4000)
                    parameters.Add(new DbParameter(parameterName, DType.StringVarUnicode, value));
                else
                    parameters.Add(new DbParameter(parameterName, DType.StringClobUnicode, value));
            }
            else
            {
                string defstr = Convert.ToString(value);
                parameters.Add(new DbParameter(parameterName, DType.StringVarUnicode, defstr));
            }

            return parameterName;
        }

        protected string ToValueSql(object value)
        {
            if (value is DateTime)
            {
                DateTime dt = (DateTime)value;
                if (dt.Date == dt)
                {
                    return String.Format("'{0:yyyy-MM-dd}'", dt);
                }

                return String.Format("'{0:yyyy-MM-dd HH:mm:ss.fff}'", dt);
            }
            else if (value is string)
            {
                string str = (string)value;
                return String.Format("N'{0}'", str.Replace("'", "''"));
            }
            else if (value is Single || value is Double || value is decimal)
            {
                return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.#########}", value);
            }
            else if (value is byte[])
            {
                byte[] bytes = value as byte[];

                if (bytes.IsNotEmpty())
                {
                    StringBuilder str = new StringBuilder();
                    str.Append("0x");
                    foreach (byte b in bytes)
                    {
                        str.Append(b.ToString("X2"));
                    }
                    return str.ToString();
                }
                else
                {
                    return "0x";
                }
            }

            return Convert.ToString(value);
        }
    }
}
