/*
 * Combines several criteria into a single parenthesised condition using one junction keyword from
 * the Junction enum, and skips invalid members when the formatter is set to ignore invalid input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Push;

namespace Push.Data.Query
{
    /// <summary>
    /// Junction Criterion (AND, OR)
    /// </summary>
    [Serializable]
    public class JunctionCriterion : BaseCriterion
    {
        private List<ICriterion> criterias;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="junction"></param>
        /// <param name="criterias"></param>
        public JunctionCriterion(SqlKeys.Junction junction, params ICriterion[] criterias)
        {
            this.Junction = junction;
            this.criterias = new List<ICriterion>();
            this.criterias.AddRange(criterias);
        }

        /// <summary>
        /// Junction
        /// </summary>
        public SqlKeys.Junction Junction { get; }

        /// <summary>
        /// Criteria List
        /// </summary>
        public ICriterion[] Criterias => this.criterias.ToArray();

        public JunctionCriterion Add(ICriterion criterion)
        {
            this.criterias.Add(criterion);
            return this;
        }

        /// <summary>
        /// Usable when any member is usable, so one valid condition is enough even if the others
        /// are dropped at render time.
        /// </summary>
        public override bool Available => SqlUtils.AnyAvailable(this.Criterias);

        /// <summary>
        /// ToSqlString
        /// </summary>
        /// <returns></returns>
        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            List<string> sqlList = new List<string>();
            foreach (var cri in this.criterias)
            {
                if (!fmt.IgnoreInvalid || cri.Available)
                {
                    sqlList.Add(cri.ToSqlString(parameters, fmt));
                }
            }
            // If nothing survives, the result is the ConstEqual keyword, and a single part is
            // returned without parentheses. For example, And over a, b and c, where b is invalid
            // and IgnoreInvalid is set, gives (a AND c).
            if (sqlList.Count == 0) return fmt.Keys(SqlKeys.DQL.ConstEqual);
            else
            if (sqlList.Count == 1) return sqlList[0];
            else
                return fmt.Parentheses(string.Join(fmt.KeysSpaceLR(this.Junction), sqlList.ToArray()));
        }
    }
}
