/*
 * Builds a searched SQL CASE expression as a selectable column. Callers chain WhenThen for each
 * condition/result pair and may add Else, then the formatter renders the whole expression.
 * Conditions render through their own ToSqlString, while results and the else value go through the
 * formatter's value conversion together with the shared parameter collection. The two private
 * lists are parallel and stay the same length because WhenThen is the only place that adds to
 * them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Push;

namespace Push.Data.Query
{
    [Serializable]
    public class Case : BaseColumn
    {
        public Case()
        {
            this.listWhen = new List<ICriterion>();
            this.listThen = new List<object>();
            // HasElse, not a null ElseValue, decides whether ELSE is emitted, so Else(null) still
            // produces an ELSE branch.
            this.HasElse = false;
        }

        /// <summary>
        /// WHEN part
        /// </summary>
        public ICriterion[] ListWhen => this.listWhen.ToArray();

        /// <summary>
        /// THEN part
        /// </summary>
        public object[] ListThen => this.listThen.ToArray();

        /// <summary>
        /// ELSE part
        /// </summary>
        public object ElseValue { get; private set; }

        /// <summary>
        /// Bool Members
        /// </summary>
        public bool HasElse { get; private set; }

        public Case WhenThen(ICriterion when, object then)
        {
            this.listWhen.Add(when);
            this.listThen.Add(then);
            return this;
        }

        /// <summary>
        /// Add Else part
        /// </summary>
        /// <param name="value">object/Function/Sql</param>
        /// <returns></returns>
        public Case Else(object value)
        {
            this.ElseValue = value;
            this.HasElse = true;
            return this;
        }
        /// <summary>
        /// The copy replays every pair and the else value through the public builders, so the
        /// copy's lists are new while the criteria and result objects are the same instances as the
        /// original's.
        /// </summary>
        protected override BaseColumn AsNew()
        {
            Case newObj = new Case();
            for (int i = 0; i < this.listWhen.Count; i++)
            {
                newObj.WhenThen(listWhen[i], listThen[i]);
            }
            if (this.HasElse) newObj.Else(ElseValue);

            return newObj;
        }

        /// <summary>
        /// Return column definition
        /// </summary>
        public override ColumnTrack Track => ColumnTrack.Empty;

        public override ViewColumn ToViewColumn(ITable table)
        {
            return new ViewColumn(table, SqlUtils.CalcNewColName(Alias), this.Track);
        }


        /// <summary>
        /// At least one WHEN/THEN pair is required; an ELSE on its own does not make the expression
        /// usable.
        /// </summary>
        public override bool Available => this.listWhen.IsNotEmpty() && this.listThen.IsNotEmpty();

        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // With IgnoreInvalid set and no pairs, the column renders as the NULL keyword instead.
            // Otherwise one pair plus Else(x) gives (CASE WHEN cond THEN v ELSE x END), with each
            // value as ToValueSql returns it and spacing supplied by the formatter.
            if (!fmt.IgnoreInvalid || Available)
            {
                StringBuilder result = new StringBuilder();
                result.Append(fmt.KeysSpaceR(SqlKeys.DQL.Case));
                for (int i = 0; i < this.listWhen.Count; i++)
                {
                    result.Append(fmt.Keys(SqlKeys.DQL.When));
                    result.Append(fmt.SpaceLR(this.listWhen[i].ToSqlString(parameters, fmt)));
                    result.Append(fmt.Keys(SqlKeys.DQL.Then));
                    result.Append(fmt.SpaceLR(fmt.ToValueSql(parameters, this.ListThen[i])));
                }
                if (this.HasElse)
                {
                    result.Append(fmt.Keys(SqlKeys.DQL.Else));
                    result.Append(fmt.SpaceLR(fmt.ToValueSql(parameters, this.ElseValue)));
                }
                result.Append(fmt.Keys(SqlKeys.DQL.End));

                return fmt.Parentheses(result.ToString());
            }
            else
                return fmt.Keys(SqlKeys.DQL.NULL);
        }

        /// Private members
        private List<ICriterion> listWhen;
        private List<object> listThen;
    }
}
