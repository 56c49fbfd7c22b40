/*
 * Wraps a single value, which may be a literal, a parameter or another column, so it can be used
 * where a column is expected. It renders the value through the formatter's value conversion and
 * defers to a wrapped column for view conversion when there is no alias.
 */
using System;

namespace Push.Data.Query
{
    /// <summary>
    /// 单数据列
    /// </summary>
    /// <remarks>
    /// 用于插入列的操作中。
    /// </remarks>
    [Serializable]
    public class ValueColumn : BaseColumn
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="value">参数值</param>
        public ValueColumn(object value)
        {
            this.Value = value;
        }

        /// <summary>
        /// 数据值
        /// </summary>
        public object Value { get; }

        #region ========使用SQL别名克隆一个新的列========

        /// <summary>
        /// 使用别名克隆一个新的列(内部使用)。
        /// </summary>
        protected override BaseColumn AsNew()
        {
            // The clone keeps the same value object.
            return new ValueColumn(Value);
        }

        #endregion

        #region ========列信息追踪========

        /// <summary>
        /// 列信息追踪
        /// </summary>
        /// <remarks>
        /// 用于关联数据库中的数据列
        /// </remarks>
        public override ColumnTrack Track
        {
            get
            {
                // The track is taken from the wrapped value through SqlUtils.
                return SqlUtils.CalcColumnTrack(Value);
            }
        }

        /// <summary>
        /// 转换为对应的视图列
        /// </summary>
        /// <param name="table">指定的表</param>
        public override ViewColumn ToViewColumn(ITable table)
        {
            // When the wrapped value is itself a column and no alias was set, conversion is
            // delegated, so the result keeps that column's name and origin. An alias forces a new
            // view column named from the alias and carrying this column's track.
            if (SqlUtils.IsColumn(Value) && String.IsNullOrWhiteSpace(Alias))
            {
                return (Value as IColumn).ToViewColumn(table);
            }
            else
            {
                return new ViewColumn(table, SqlUtils.CalcNewColName(Alias), Track);
            }
        }

        #endregion

        #region ========可用性========

        /// <summary>
        /// 可用性判断
        /// </summary>
        public override bool Available
        {
            get
            {
                // Availability is that of the wrapped value. ValueColumn.NULL wraps null, and each
                // read of it returns a fresh instance.
                return SqlUtils.IsAvailable(this.Value);
            }
        }

        #endregion

        #region ========生成SQL语句========
        /// <summary>
        /// 生成对应的SQL语句。
        /// </summary>
        /// <param name="parameters">SQL语句中的参数集合</param>
        /// <param name="fmt">语义转换基础对象</param>
        /// <returns>列的SQL语句</returns>
        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // The value and the parameter collection are both handed to ToValueSql, which decides
            // how the value is written into the SQL.
            return fmt.ToValueSql(parameters, this.Value);
        }

        #endregion

        #region ========静态工具========

        /// <summary>
        /// 解释值为ValueColumn
        /// </summary>
        public static ValueColumn Parse(object value) { return new ValueColumn(value); }

        /// <summary>
        /// 空值
        /// </summary>
        public static ValueColumn NULL { get { return new ValueColumn(null); } }
        #endregion
    }
}
