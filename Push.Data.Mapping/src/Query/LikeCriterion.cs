/*
 * Renders a LIKE or NOT LIKE test of Value1 against Value2, adding % wildcards by LikeMode unless
 * the pattern already starts or ends with one. A parameter value other than ExternParameter is
 * read at render time and may be split on | or & into several tests joined inside parentheses. SQL
 * components are used as the pattern as given, and any other value is turned into text and
 * wildcarded.
 */
using System;
using System.Linq;
using Push;

namespace Push.Data.Query
{
    /// <summary>
    /// Like Criterion
    /// </summary>
    [Serializable]
    public class LikeCriterion : BaseCriterion
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="not"></param>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="mode"></param>
        public LikeCriterion(SqlKeys.Not not, object value1, object value2, LikeMode mode)
        {
            this.Not = not;
            this.Value1 = value1;
            this.Value2 = value2;
            this.Mode = mode;
        }

        /// <summary>
        /// Not
        /// </summary>
        public SqlKeys.Not Not { get; }

        /// <summary>
        /// Left Operand
        /// </summary>
        public object Value1 { get; }


        /// <summary>
        /// Right Operand
        /// </summary>
        public object Value2 { get; }

        /// <summary>
        /// Like Calculation Mode
        /// </summary>
        public LikeMode Mode { get; }

        /// <summary>
        /// Both operands must be usable; if either side is unusable, the whole test is unusable.
        /// </summary>
        public override bool Available => SqlUtils.AllAvailable(new[] { this.Value1, this.Value2 });

        /// <summary>
        /// ToSqlString
        /// </summary>
        /// <returns></returns>
        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // Or is only the default; it matters only when the value is split.
            SqlKeys.Junction junction = SqlKeys.Junction.Or;
            
            string vSql1 = fmt.ToValueSql(parameters, this.Value1);
            SqlKeys.DQL inDql = this.Not == SqlKeys.Not.Not ? SqlKeys.DQL.NotLike : SqlKeys.DQL.Like;
            string[] criList = null;

            // ExternParameter values skip this branch and fall through to the later ones.
            if (Value2 is IParameter && !(Value2 is ExternParameter))
            {
                if (SqlUtils.IsAvailable(Value2))
                {
                    // The parameter's current value is read as text, so the pattern is fixed at
                    // render time rather than at construction.
                    string tempString = $"{((this.Value2 is IParameter) ? (Value2 as IParameter).Value : this.Value2)}";
                    // A "|" in the value turns it into several LIKE tests joined with OR (AND for NOT LIKE). For
                    // example, "a|b" gives col LIKE '%a%' OR col LIKE '%b%' in AnyWhere mode. "|"
                    // is checked before "&", so a value holding both is split only on "|".
                    if (tempString.Contains("|"))
                    {
                        junction = this.Not == SqlKeys.Not.Not ? SqlKeys.Junction.And : SqlKeys.Junction.Or;
                        criList = ToSqlList(parameters, fmt, vSql1, tempString.SplitBy("|"));
                    }
                    else
                   if (tempString.Contains("&"))
                    {
                        // Splitting on & always joins with AND, for both LIKE and NOT LIKE: "a&b"
                        // in AnyWhere mode gives col LIKE '%a%' AND col LIKE '%b%'.
                        junction = SqlKeys.Junction.And;
                        criList = ToSqlList(parameters, fmt, vSql1, tempString.SplitBy("&"));
                    }
                    else
                    {
                        criList = new[] { fmt.Concat(vSql1, fmt.KeysSpaceLR(inDql), fmt.ToValueSql(parameters, ValueFormat(tempString))) };
                    }
                }
                else
                {
                    // An unusable parameter goes to the formatter unchanged, without wildcards.
                    criList = new[] { fmt.Concat(vSql1, fmt.KeysSpaceLR(inDql), fmt.ToValueSql(parameters, Value2)) };
                }
            }
            else
            if (Value2 is ISqlComponent)
            {
                // SQL components such as columns or functions are used as the pattern without
                // added wildcards.
                criList = new[] { fmt.Concat(vSql1, fmt.KeysSpaceLR(inDql), fmt.ToValueSql(parameters, Value2)) };
            }
            else
            {
                // Any other value is used through its string form, so null becomes an empty
                // string, which ValueFormat then wraps by mode.
                criList = new[] { fmt.Concat(vSql1, fmt.KeysSpaceLR(inDql), fmt.ToValueSql(parameters, ValueFormat($"{this.Value2}"))) };
            }

            if (criList.Length == 0) return fmt.Keys(SqlKeys.DQL.ConstEqual);
            else
            if (criList.Length == 1) return criList[0];
            else
                return fmt.Parentheses(string.Join(fmt.KeysSpaceLR(junction), criList));
        }

        /// <summary>
        /// Each piece is wildcarded on its own and converted by ToValueSql separately, so every
        /// piece appears as its own value in the output.
        /// </summary>
        protected string[] ToSqlList(DbParameterCollection parameters, ISqlFormatter fmt, string vSql1, string[] listVals)
        {
            string val = string.Empty;
            SqlKeys.DQL inDql = this.Not == SqlKeys.Not.Not ? SqlKeys.DQL.NotLike : SqlKeys.DQL.Like;
            string[] criList = new string[listVals.Length];

            for (int i = 0; i < listVals.Length; i++)
            {
                val = ValueFormat(listVals[i]);
                criList[i] = fmt.Concat(vSql1, fmt.KeysSpaceLR(inDql), fmt.ToValueSql(parameters, val));
            }

            return criList;
        }

        protected string ValueFormat(string value)
        {
            // A value that already starts or ends with % is kept as written. Otherwise, for "abc",
            // AnyWhere gives %abc%, Start gives abc%, End gives %abc, and any other mode leaves
            // abc. An empty value skips the % check, so AnyWhere turns it into %%.
            if (value.IsNotEmpty() && (value.StartsWith("%") || value.EndsWith("%"))) return value;
            switch (this.Mode)
            {
                case LikeMode.AnyWhere:
                    return $"%{value}%";
                case LikeMode.Start:
                    return $"{value}%";
                case LikeMode.End:
                    return $"%{value}";
                default:
                    return value;
            }
        }
    }
}
