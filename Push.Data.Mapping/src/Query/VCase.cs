/*
 * Builds a simple SQL CASE expression, usable as a selectable column, that compares one value
 * against a list of WHEN values and picks the matching THEN result. Unlike the searched form in
 * Case, the WHEN entries are plain values, and they, the CASE value, the results and the else
 * value all go through the formatter's value conversion. Pairs are added only through WhenThen,
 * which keeps the WHEN and THEN lists the same length.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Push;

namespace Push.Data.Query
{
    [Serializable]
    public class VCase :  BaseColumn
    {
        public VCase(object caseValue)
        {
            this.CaseValue = caseValue;
            this.listWhen = new List<object>();
            this.listThen = new List<object>();
            // HasElse is the flag that controls the ELSE branch, so Else(null) still emits one.
            this.HasElse = false;
        }

        /// <summary>
        /// CASE value
        /// </summary>
        public object CaseValue { get; }

        /// <summary>
        /// WHEN List
        /// </summary>
        public object[] ListWhen => this.listWhen.ToArray();

        /// <summary>
        /// THEN List
        /// </summary>
        public object[] ListThen => this.listThen.ToArray();

        /// <summary>
        /// ELSE value
        /// </summary>
        public object ElseValue { get; private set; }

        /// <summary>
        /// Bool members
        /// </summary>
        public bool HasElse { get; private set; }

        /// <summary>
        /// Add when then
        /// </summary>
        /// <param name="when">object/Sql</param>
        /// <param name="then">object/Function/Sql</param>
        /// <returns></returns>
        public VCase WhenThen(object when, object then)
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
        public VCase Else(object value)
        {
            this.ElseValue = value;
            this.HasElse = true;
            return this;
        }

        /// <summary>
        /// AS 
        /// </summary>
        /// <returns></returns>
        protected override BaseColumn AsNew()
        {
            // The copy keeps the same CASE value and replays each pair and the else value; the
            // value objects are the same instances as the original's.
            VCase newObj = new VCase(this.CaseValue);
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
        /// Only pairs make it usable; a CASE value with no WHEN entries is not enough.
        /// </summary>
        public override bool Available => this.listWhen.IsNotEmpty() && this.listThen.IsNotEmpty();

        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // If the formatter ignores invalid input and there are no pairs, the NULL keyword is
            // emitted instead of the expression.
            if (!fmt.IgnoreInvalid || Available)
            {
                StringBuilder result = new StringBuilder();
                result.Append(fmt.Keys(SqlKeys.DQL.Case));
                // The CASE value follows the keyword directly. For status with pairs (1, 'A') and
                // (2, 'B') plus Else('C'), the output has the form (CASE status WHEN 1 THEN 'A'
                // WHEN 2 THEN 'B' ELSE 'C' END), with each value as ToValueSql renders it.
                result.Append(fmt.SpaceLR(fmt.ToValueSql(parameters, this.CaseValue)));
                for (int i = 0; i < this.listWhen.Count; i++)
                {
                    result.Append(fmt.Keys(SqlKeys.DQL.When));
                    result.Append(fmt.SpaceLR(fmt.ToValueSql(parameters, this.ListWhen[i])));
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
        private List<object> listWhen;
        private List<object> listThen;
    }
}
