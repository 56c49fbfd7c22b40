using System;
using System.Collections.Generic;
using Push.Data;
using Push.Data.Query;

namespace Push.Tests
{
    /// <summary>
    /// Test-only ISqlFormatter: no dialect (043/044) is in the build yet, so this one joins the text
    /// the query classes produce with plain ANSI keywords and "@Pn" parameters.
    /// </summary>
    public class TextSqlFormatter : ISqlFormatter, ISqlKeysFormatter, ISqlSeparator, ISqlNaming, ISqlQueryFormatter
    {
        private int parameterIndex;

        public TextSqlFormatter() { IgnoreInvalid = true; Parameterized = true; Additional = new SqlAdditional(); }

        public string TableFormat(string table) => table;
        public string IdFormat(string name) => name;
        public string ParameterFormat(string name) => "@" + name;
        public string ValueFormat(object value) => value is string s ? "'" + s.Replace("'", "''") + "'" : string.Format("{0}", value);
        public string Parentheses(params string[] multiSqls) => "(" + Concat(multiSqls) + ")";
        public string Concat(params string[] multiSqls) => string.Concat(multiSqls);
        public string SpaceLR(string sql) => " " + sql + " ";
        public int Indent { get; set; }
        public bool TableRenamed { get; set; }
        public bool Parameterized { get; set; }
        public bool IgnoreInvalid { get; set; }
        public ISqlKeysFormatter KeysFormatter => this;
        public ISqlSeparator Separator => this;
        public ISqlNaming Naming => this;
        public ISqlQueryFormatter Query => this;
        public SqlAdditional Additional { get; }

        public string Keys(object sqlKey)
        {
            switch (sqlKey)
            {
                case SqlKeys.DQL k: return ToSqlString(k);
                case SqlKeys.Junction k: return ToSqlString(k);
                case SqlKeys.Direction k: return ToSqlString(k);
                case SqlKeys.Distinct k: return ToSqlString(k);
                case BinaryCompare k: return ToSqlString(k);
                default: return string.Format("{0}", sqlKey);
            }
        }
        public string KeysSpaceL(object sqlKey) => " " + Keys(sqlKey);
        public string KeysSpaceR(object sqlKey) => Keys(sqlKey) + " ";
        public string KeysSpaceLR(object sqlKey) => " " + Keys(sqlKey) + " ";

        public string ToValueSql(DbParameterCollection parameters, object value)
        {
            if (value == null) return "NULL";
            if (value is ISqlComponent c) return c.ToSqlString(parameters, this);
            if (!Parameterized) return ValueFormat(value);
            string name = "@P" + parameterIndex++;
            parameters.Add(new DbParameter(name, value is int ? DType.Int : DType.NVarChar, value));
            return name;
        }

        public string ToSqlString(SqlKeys.DQL qKey)
        {
            switch (qKey)
            {
                case SqlKeys.DQL.NotBetween: return "Not Between";
                case SqlKeys.DQL.NotIn: return "Not In";
                case SqlKeys.DQL.NotLike: return "Not Like";
                case SqlKeys.DQL.IsNull: return "Is NULL";
                case SqlKeys.DQL.IsNotNull: return "Is Not NULL";
                case SqlKeys.DQL.ConstEqual: return "1 = 1";
                default: return qKey.ToString();
            }
        }
        public string ToSqlString(SqlKeys.Junction junction) => junction == SqlKeys.Junction.Or ? "Or" : "And";
        public string ToSqlString(SqlKeys.Direction direction) => direction == SqlKeys.Direction.Desc ? "Desc" : direction == SqlKeys.Direction.Asc ? "Asc" : "";
        public string ToSqlString(SqlKeys.Distinct distinct) => distinct == SqlKeys.Distinct.Distinct ? "Distinct" : "";
        public string ToSqlString(BinaryCompare op)
        {
            switch (op)
            {
                case BinaryCompare.NotEqual: return "<>";
                case BinaryCompare.Greater: return ">";
                case BinaryCompare.GreaterEqual: return ">=";
                case BinaryCompare.Less: return "<";
                case BinaryCompare.LessEqual: return "<=";
                default: return "=";
            }
        }

        public string Element => ", ";
        public string Space => " ";
        public string Table_Column => ".";
        public string Table_Alias => " ";
        public string Column_Alias => " ";
        string ISqlSeparator.Indent => "    ";
        public string NewLine => " ";

        public string GetAlias(ITable table) => table.Alias;
        public string GetAlias(IParameter parameter) => parameter.Name ?? "";
        public string GetAlias(IParameter parameter, int index) => parameter.Name + index;

        public string CalcIndent(ISqlFormatter fmt) => "";
        public string ToSqlString(ISqlFormatter fmt, SqlSelectQuery sql)
        {
            var parts = new List<string> { "Select", string.Join(", ", sql.Select), "From", string.Join(", ", sql.From) };
            if (sql.Where.Length > 0) parts.Add("Where " + string.Join(" And ", sql.Where));
            if (sql.OrderBy.Length > 0) parts.Add("Order By " + string.Join(", ", sql.OrderBy));
            return string.Join(" ", parts);
        }

        public string ToSqlString(SqlKeys.Functions func) => throw new NotSupportedException();
        public string ToSqlString(SqlKeys.Join join) => throw new NotSupportedException();
        public string ToSqlString(SqlKeys.Union union) => throw new NotSupportedException();
        public string ToSqlString(UnaryOperator op) => throw new NotSupportedException();
        public string ToSqlString(BinaryOperator op) => throw new NotSupportedException();
        public string StrConcat(string sqlValue1, string sqlValue2) => throw new NotSupportedException();
        public string ToTypeSql(DbParameterCollection parameters, SqlType type) => throw new NotSupportedException();
        public string ToFunctionSql(DbParameterCollection parameters, SqlKeys.Functions func, params object[] funcParams) => throw new NotSupportedException();
        public string ToTableFunctionSql(DbParameterCollection parameters, string funcName, params object[] funcParams) => throw new NotSupportedException();
        public string ToValueFunctionSql(DbParameterCollection parameters, string funcName, params object[] funcParams) => throw new NotSupportedException();
        public string ToAggregateSql(DbParameterCollection parameters, SqlKeys.Functions func, SqlKeys.Distinct distinct, params object[] funcParams) => throw new NotSupportedException();
        public string ToTopSql(DbParameterCollection parameters, object topValue, bool percent) => throw new NotSupportedException();
        public string ToSqlString(ISqlFormatter fmt, SqlDbInsert sql) => throw new NotSupportedException();
        public string ToSqlString(ISqlFormatter fmt, SqlDbUpdate sql) => throw new NotSupportedException();
        public string ToSqlString(ISqlFormatter fmt, SqlDbDelete sql) => throw new NotSupportedException();
        public string ToSqlString(ISqlFormatter fmt, SqlDbMultiInsert sql) => throw new NotSupportedException();
        public string ToSqlString(ISqlFormatter fmt, SqlDbMultiUpdate sql) => throw new NotSupportedException();
        public string ToSqlString(ISqlFormatter fmt, SqlDbMultiDelete sql) => throw new NotSupportedException();
        public string ToSqlString(ISqlFormatter fmt, SqlInsertQuery sql) => throw new NotSupportedException();
        public string ToSqlString(ISqlFormatter fmt, SqlUpdateQuery sql) => throw new NotSupportedException();
        public string ToSqlString(ISqlFormatter fmt, SqlDeleteQuery sql) => throw new NotSupportedException();
    }
}
