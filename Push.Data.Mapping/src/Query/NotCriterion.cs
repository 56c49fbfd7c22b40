/*
 * Negates one criterion by rendering NOT followed by the inner condition in parentheses; it is
 * usable exactly when the inner criterion is, and it renders the inner criterion without checking
 * IgnoreInvalid.
 */
using System;
using System.Linq;
using Push;

namespace Push.Data.Query
{
    /// <summary>
    /// Not Criterion
    /// </summary>
    [Serializable]
    public class NotCriterion : BaseCriterion
    {
        public NotCriterion(ICriterion criterion)
        {
            this.Criterion = criterion;
        }
        public ICriterion Criterion { get; }

        public override bool Available => this.Criterion.Available;

        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            return fmt.Concat(fmt.Keys(SqlKeys.DQL.Not), fmt.Parentheses(this.Criterion.ToSqlString(parameters, fmt)));
        }
    }
}
