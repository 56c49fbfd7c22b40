/*
 * Maps the query model's keyword and operator enums to the SQL Server text written into
 * statements. Each method is a plain switch. A value with no case falls back to a fixed keyword or
 * to an empty string. For DQL and Functions, an unlisted value is written as the enum member's own
 * name.
 */
using Push.Data.Query;

namespace Push.Data.SqlServer
{
	public class MsSqlKeysFormatter : ISqlKeysFormatter
	{
		public string ToSqlString(SqlKeys.DQL qKey)
		{
			switch (qKey){
			case SqlKeys.DQL.NOT_BETWEEN: return "Not Between";
			case SqlKeys.DQL.NOT_IN: return "Not In";
			case SqlKeys.DQL.NOT_LIKE: return "Not Like";
			case SqlKeys.DQL.NOT_EXISTS: return "Not Exists";
			case SqlKeys.DQL.IS_NULL: return "Is NULL";
			case SqlKeys.DQL.IS_NOT_NULL: return "Is Not NULL";
			// ALL_TRUE becomes a predicate that is always true, for places where a condition is
			// required but none applies.
			case SqlKeys.DQL.ALL_TRUE: return "1 = 1";
			// Any other DQL member is written exactly as its enum name is declared.
			default: return qKey.ToString();
			}
		}

		public string ToSqlString(SqlKeys.Functions func)
		{
			return func.ToString();
		}

		public string ToSqlString(SqlKeys.Distinct distinct)
		{
			switch (distinct) {
			case SqlKeys.Distinct.ALL: return "All";
			case SqlKeys.Distinct.DISTINCT: return "Distinct";
			// An unknown value yields an empty string, so no keyword is emitted.
			default: return string.Empty;
			}
		}

		public string ToSqlString(SqlKeys.Junction junction)
		{
			switch (junction) {
			case SqlKeys.Junction.AND: return "And";
			case SqlKeys.Junction.OR: return "Or";
			// An unknown junction falls back to And.
			default: return "And";
			}
		}

		public string ToSqlString(SqlKeys.Direction direction)
		{
			switch (direction) {
			case SqlKeys.Direction.ASC: return "Asc";
			case SqlKeys.Direction.DESC: return "Desc";
			// An empty result emits no direction, which leaves SQL Server's default ascending
			// order.
			default: return string.Empty;
			}
		}

		public string ToSqlString(SqlKeys.Join join)
		{
			switch (join) {
			case SqlKeys.Join.Left: return "Left Join";
			case SqlKeys.Join.Right: return "Right Join";
			case SqlKeys.Join.Full: return "Full Join";
			case SqlKeys.Join.Inner: return "Inner Join";
			// An unknown join kind falls back to Left Join. Likewise, an unknown union below falls
			// back to Union All, which keeps duplicate rows.
			default: return "Left Join";
			}
		}

		public string ToSqlString(SqlKeys.Union union)
		{
			switch (union) {
			case SqlKeys.Union.Union: return "Union";
			case SqlKeys.Union.UnionAll: return "Union All";
			default: return "Union All";
			}
		}

		public string ToSqlString(UnaryOperator op)
		{
			switch (op){
			case UnaryOperator.Plus: return "+";
			case UnaryOperator.Minus: return "-";
			default: return "+";
			}
		}

		public string ToSqlString(BinaryOperator op)
		{
			switch (op){
			case BinaryOperator.Plus: return "+";
			case BinaryOperator.Minus: return "-";
			case BinaryOperator.Multiply: return "*";
			case BinaryOperator.Divide: return "/";
			// Module maps to SQL Server's modulo sign.
			case BinaryOperator.Module: return "%";
			default: return "+";
			}
		}

		public string ToSqlString(BinaryCompare op)
		{
			switch (op){
			case BinaryCompare.Equals: return "=";
			// This uses SQL Server's standard not-equal sign rather than "!=".
			case BinaryCompare.NotEquals: return "<>";
			case BinaryCompare.GreaterThan: return ">";
			case BinaryCompare.GreaterThanOrEquals: return ">=";
			case BinaryCompare.LessThan: return "<";
			case BinaryCompare.LessThanOrEquals: return "<=";
			default: return "=";
			}
		}
	}
}
