/*
 * Translates the query builder's enum values into the keyword, function-name and operator text
 * used in MySQL statements. Each overload is a single switch. Most members map to fixed text, and
 * some function members are renamed to the MySQL function that takes their place. Values with no
 * case fall back differently per enum: DQL and Functions use the enum member's name, Distinct and
 * Direction become empty, and the rest default to And, Left Join, Union All, + or =.
 */
using Push.Data.Query;

namespace Push.Data.MySql
{
    public class MySqlKeysFormatter : ISqlKeysFormatter
    {
        /// <summary>
        /// Only the multi-word keys and the 1 = 1 predicate need explicit text. The underscores in
        /// those member names become spaces, e.g. Not_Between gives "Not Between" and IsNot_Null
        /// gives "Is Not NULL".
        /// </summary>
        public string ToSqlString(SqlKeys.DQL qKey)
        {
            switch (qKey)
            {
                case SqlKeys.DQL.Not_Between: return "Not Between";
                case SqlKeys.DQL.Not_In: return "Not In";
                case SqlKeys.DQL.Not_Like: return "Not Like";
                case SqlKeys.DQL.Not_Exists: return "Not Exists";
                case SqlKeys.DQL.Is_Null: return "Is NULL";
                case SqlKeys.DQL.IsNot_Null: return "Is Not NULL";
                // Equal1 yields an always-true predicate, so it can sit in a condition list
                // without changing which rows match.
                case SqlKeys.DQL.Equal1: return "1 = 1";

                // Every other member, such as the And key used by the query formatter, is written
                // as its C# name, so renaming an enum member changes the emitted SQL.
                default: return qKey.ToString();
            }
        }

        /// <summary>
        /// Members whose names match MySQL pass through unchanged, and the rest are renamed. The
        /// emitted name can therefore differ from the member, e.g. LEN gives CHAR_LENGTH, STUFF
        /// gives INSERT and ISNULL gives IFNULL.
        /// </summary>
        public string ToSqlString(SqlKeys.Functions func)
        {
            switch (func)
            {
                // Aggregate
                case SqlKeys.Functions.MAX: return "MAX";
                case SqlKeys.Functions.MIN: return "MIN";
                case SqlKeys.Functions.AVG: return "AVG";
                case SqlKeys.Functions.SUM: return "SUM";
                case SqlKeys.Functions.COUNT: return "COUNT";
                case SqlKeys.Functions.ASCII: return "ASCII";
                case SqlKeys.Functions.CHAR: return "CHAR";
                // CHARINDEX becomes LOCATE; only the function name is swapped here, and the
                // arguments are written elsewhere.
                case SqlKeys.Functions.CHARINDEX: return "LOCATE";
                case SqlKeys.Functions.LEFT: return "LEFT";
                case SqlKeys.Functions.LEN: return "CHAR_LENGTH";
                case SqlKeys.Functions.LOWER: return "LOWER";
                case SqlKeys.Functions.UPPER: return "UPPER";
                case SqlKeys.Functions.LTRIM: return "LTRIM";
                case SqlKeys.Functions.RTRIM: return "RTRIM";
                // NCHAR shares CHAR's output, and UNICODE below shares ASCII's, so two members can
                // render identically.
                case SqlKeys.Functions.NCHAR: return "CHAR";
                case SqlKeys.Functions.REPLACE: return "REPLACE";
                case SqlKeys.Functions.REPEAT: return "REPEAT";
                case SqlKeys.Functions.REVERSE: return "REVERSE";
                case SqlKeys.Functions.RIGHT: return "RIGHT";
                case SqlKeys.Functions.SPACE: return "SPACE";
                case SqlKeys.Functions.STUFF: return "INSERT";
                case SqlKeys.Functions.SUBSTRING: return "SUBSTRING";
                case SqlKeys.Functions.UNICODE: return "ASCII";
                case SqlKeys.Functions.ABS: return "ABS";
                case SqlKeys.Functions.CEILING: return "CEILING";
                case SqlKeys.Functions.FLOOR: return "FLOOR";
                case SqlKeys.Functions.SIGN: return "SIGN";
                // STDDEV and STDEV both render as the sample standard deviation, while
                // STATISTIC_SAMP and STATISTIC_POP give sample and population variance.
                case SqlKeys.Functions.STDDEV: return "STDDEV_SAMP";
                case SqlKeys.Functions.STDEV: return "STDDEV_SAMP";
                case SqlKeys.Functions.STATISTIC_SAMP: return "VAR_SAMP";
                case SqlKeys.Functions.STATISTIC_POP: return "VAR_POP";
                // CURRENT becomes SYSDATE, and GETUTCDATE becomes UTC_TIMESTAMP.
                case SqlKeys.Functions.CURRENT: return "SYSDATE";
                case SqlKeys.Functions.GETUTCDATE: return "UTC_TIMESTAMP";
                case SqlKeys.Functions.DAY: return "DAY";
                case SqlKeys.Functions.MONTH: return "MONTH";
                case SqlKeys.Functions.YEAR: return "YEAR";
                case SqlKeys.Functions.ISNULL: return "IFNULL";
                case SqlKeys.Functions.NEWID: return "UUID";
                // ISNUMERIC and PATINDEX keep their own names, written in mixed case.
                case SqlKeys.Functions.ISNUMERIC: return "IsNumeric";
                case SqlKeys.Functions.PATINDEX: return "Patindex";
                // Unlisted functions are written as the enum member's name.
                default: return func.ToString();
            }
        }

        public string ToSqlString(SqlKeys.Distinct distinct)
        {
            switch (distinct)
            {
                case SqlKeys.Distinct.All: return "All";
                case SqlKeys.Distinct.Distinct: return "Distinct";
                // Any value other than All or Distinct yields an empty string rather than a
                // keyword.
                default: return string.Empty;
            }
        }

        public string ToSqlString(SqlKeys.Junction junction)
        {
            switch (junction)
            {
                case SqlKeys.Junction.And: return "And";
                case SqlKeys.Junction.Or: return "Or";
                // Unrecognised junctions fall back to And.
                default: return "And";
            }
        }

        public string ToSqlString(SqlKeys.Direction direction)
        {
            switch (direction)
            {
                case SqlKeys.Direction.Asc: return "Asc";
                case SqlKeys.Direction.Desc: return "Desc";
                default: return string.Empty;
            }
        }

        public string ToSqlString(SqlKeys.Join join)
        {
            switch (join)
            {
                case SqlKeys.Join.Left: return "Left Join";
                case SqlKeys.Join.Right: return "Right Join";
                // OuterJoin renders as Full Join.
                case SqlKeys.Join.OuterJoin: return "Full Join";
                case SqlKeys.Join.InnerJoin: return "Inner Join";

                // Unknown join kinds default to a left join.
                default: return "Left Join";
            }
        }

        public string ToSqlString(SqlKeys.Union union)
        {
            switch (union)
            {
                // Union.Distinct is the plain Union keyword, which removes duplicate rows. All
                // keeps duplicates and is also the fallback.
                case SqlKeys.Union.Distinct: return "Union";
                case SqlKeys.Union.All: return "Union All";

                default: return "Union All";
            }
        }

        public string ToSqlString(UnaryOperator op)
        {
            switch (op)
            {
                case UnaryOperator.Plus: return "+";
                case UnaryOperator.Minus: return "-";

                default: return "+";
            }
        }

        public string ToSqlString(BinaryOperator op)
        {
            switch (op)
            {
                case BinaryOperator.Plus: return "+";
                case BinaryOperator.Minus: return "-";
                case BinaryOperator.Multiply: return "*";
                case BinaryOperator.Divide: return "/";
                case BinaryOperator.Modulo: return "%";

                default: return "+";
            }
        }

        public string ToSqlString(BinaryCompare op)
        {
            switch (op)
            {
                case BinaryCompare.Equal: return "=";
                // Not-equal is written in the <> form.
                case BinaryCompare.NotEqual: return "<>";
                case BinaryCompare.GreaterThan: return ">";
                case BinaryCompare.GreaterOrEqual: return ">=";
                case BinaryCompare.LessThan: return "<";
                case BinaryCompare.LessOrEqual: return "<=";

                // Unknown comparisons default to equality.
                default: return "=";
            }
        }
    }
}
