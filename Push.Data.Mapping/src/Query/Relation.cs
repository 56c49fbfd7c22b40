/*
 * Describes one join and renders it as the join keyword, the right table, optional table hints,
 * ON, and the criteria joined with AND. The left table is stored but not used when rendering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Push;
using Push.Data; 

namespace Push.Data.Query
{
    /// <summary>
    /// Table Relation
    /// </summary>
    [Serializable]
    public class Relation : ISqlComponent
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="join"></param>
        /// <param name="criterias"></param>
        public Relation(ITable left, ITable right, SqlKeys.Join join, ICriterion[] criterias)
        {
            this.Left = left;
            this.Right = right;
            this.Join = join;
            this.Criterias = criterias;
        }

        /// <summary>
        /// Left Table
        /// </summary>
        public ITable Left { get; }
        /// <summary>
        /// Right Table
        /// </summary>
        public ITable Right { get; }
        /// <summary>
        /// Join Type
        /// </summary>
        public SqlKeys.Join Join { get; }
        /// <summary>
        /// Join On Criterias
        /// </summary>
        public ICriterion[] Criterias { get; }

        /// <summary>
        /// ToSqlString
        /// </summary>
        /// <returns></returns>
        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt, bool withTableHints = false)
        {
            string right;
            try
            {
                // Indent is raised only while the right table renders, so a subquery on the right
                // nests one level deeper; finally restores it even if rendering throws.
                fmt.Indent++;
                right = this.Right.ToSqlString(parameters, fmt);
            }
            finally{ fmt.Indent--; }

            List<string> conditionList = new List<string>();
            // Every criterion is rendered; unlike JunctionCriterion, invalid ones are not skipped
            // under IgnoreInvalid.
            foreach (var cri in this.Criterias)
            {
                conditionList.Add(cri.ToSqlString(parameters, fmt));
            }
            // With no criteria, the ON clause gets the ConstEqual keyword, so ON is never left
            // empty.
            if (conditionList.Count == 0) conditionList.Add(fmt.Keys(SqlKeys.DQL.ConstEqual));

            string WITH = "";
            // Hints are added only when requested and only when the right table has at least one;
            // two hints render as With (a,b) right after the table.
            if (withTableHints && this.Right.TableHints?.Length > 0)
            {
                 WITH = " With (" + string.Join(",", this.Right.TableHints.ToList().Select(p => p.ToString())) + ")";
            }

            string onSql = fmt.Concat(fmt.KeysSpaceR(this.Join), right, WITH, fmt.KeysSpaceLR(SqlKeys.DQL.On),
                                         string.Join(fmt.KeysSpaceLR(SqlKeys.DQL.And), conditionList.ToArray()));
            return onSql;
        }

        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // The interface overload never emits table hints.
            return ToSqlString(parameters, fmt, false);
        }
    }
}
