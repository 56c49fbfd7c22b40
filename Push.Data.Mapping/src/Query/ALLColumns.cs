using System;

namespace Push.Data.Query
{
    /// <summary>
    /// ALL列
    /// </summary>
    /// <remarks>
    /// 用于查询时选择全部列。
    /// </remarks>
    [Serializable]
    public class ALLColumns : BaseColumn
    {
        #region ========使用SQL别名克隆一个新的列========

        /// <summary>
        /// 使用别名克隆一个新的列(内部使用)。
        /// </summary>
        /// <exception cref="System.NotSupportedException"></exception>
        protected override BaseColumn AsNew()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region ========列信息追踪========

        /// <summary>
        /// 列信息追踪
        /// </summary>
        /// <remarks>
        /// 用于关联数据库中的数据列
        /// </remarks>
        /// <exception cref="System.NotSupportedException"></exception>
        public override ColumnTrack Track { get { throw new NotSupportedException(); } }

        /// <summary>
        /// 转换为对应的视图列
        /// </summary>
        /// <param name="table">指定的表</param>
        /// <exception cref="System.NotSupportedException"></exception>
        public override ViewColumn ToViewColumn(ITable table)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region ========可用性========

        /// <summary>
        /// 可用性判断
        /// </summary>
        public override bool Available { get { return true; } }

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
            return "*";
        }

        #endregion
    }
}
