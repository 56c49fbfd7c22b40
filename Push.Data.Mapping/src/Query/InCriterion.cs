/*
 * Represents value [NOT] IN (list) over a fixed set of values. Its availability check requires at
 * least one usable list entry, and an empty list renders as NULL inside the parentheses.
 */
using System;
using System.Collections.Generic;

namespace Push.Data.Query
{
    /// <summary>
    /// IN查询条件器
    /// </summary>
    /// <remarks>
    /// 用于表示 Value [NOT] IN()。
    /// </remarks>
    [Serializable]
    public class InCriterion : BaseCriterion
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="not">取反</param>
        /// <param name="value">值</param>
        /// <param name="inValues">IN范围值集合</param>
        public InCriterion(SqlKeys.Not not, object value, object[] inValues)
        {
            this.Not = not;
            this.Value = value;
            // The array is stored by reference; with a params call it is the array built from the
            // caller's argument list.
            this.InValues = inValues;
        }

        /// <summary>
        /// 取反
        /// </summary>
        public SqlKeys.Not Not { get; }

        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; }

        /// <summary>
        /// IN范围值集合
        /// </summary>
        public object[] InValues { get; }

        #region ========可用性========
        /// <summary>
        /// 可用性判断
        /// </summary>
        public override bool Available
        {
            get
            {
                // Available only when the tested value is available, the list is not empty, and at
                // least one entry passes IsAvailable. For example, three entries of which only one
                // passes still make the criterion available.
                bool v = SqlUtils.IsAvailable(Value) && InValues.IsNotEmpty();
                if (v)
                {
                    bool any = false;
                    foreach (var inv in InValues)
                    {
                        if (SqlUtils.IsAvailable(inv)) any = true;
                    }
                    v &= any;
                }
                return v;
            }
        }

        #endregion

        #region ========生成SQL语句========
        /// <summary>
        /// 生成对应的SQL语句。
        /// </summary>
        /// <param name="parameters">SQL语句中的参数集合</param>
        /// <param name="fmt">语义转换基础对象</param>
        /// <returns>条件器的SQL语句</returns>
        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            List<string> list = new List<string>();
            if (InValues.IsNotEmpty())
            {
                // Every entry is rendered, including entries that failed IsAvailable, because the
                // availability check does not filter the list.
                foreach (object o in InValues)
                {
                    list.Add(fmt.ToValueSql(parameters, o));
                }
            }
            else
            {
                // An empty list renders as IN (NULL), which keeps the SQL syntactically valid
                // instead of producing empty parentheses.
                list.Add(fmt.Keys(SqlKeys.DQL.NULL));
            }

            // Only SqlKeys.Not.Not selects NOT IN; Undefined or any other value gives IN.
            SqlKeys.DQL inKey = this.Not == SqlKeys.Not.Not ? SqlKeys.DQL.NotIn : SqlKeys.DQL.In;
            return fmt.Concat(
                fmt.ToValueSql(parameters, this.Value),
                fmt.KeysSpaceLR(inKey),
                fmt.Parentheses(string.Join(fmt.Separator.Element, list.ToArray())));
        }

        #endregion
    }
}
