using System;
using System.Collections;

namespace Push.Data.Query
{
    /// <summary>
    /// 基础表
    /// </summary>
    [Serializable]
    public abstract class BaseTable : ITable
    {
        #region ========列及列名========   

        /// <summary>
        /// SQL列集合
        /// </summary>
        public abstract ICollection Columns { get; }

        /// <summary>
        /// 获取指定名称的列(内部使用)。
        /// </summary>
        /// <param name="columnName">列名</param>
        protected abstract BaseColumn GetColumn(string columnName);

        /// <summary>
        /// 检测是否包含指定名称的列
        /// </summary>
        public abstract bool Contains(string columnName);

        /// <summary>
        /// 使用列名作为指针获取对应的列。
        /// </summary>
        public BaseColumn this[string columnName] { get { return GetColumn(columnName); } }

        #endregion

        #region ========使用SQL别名克隆一个新的表========

        /// <summary>
        /// 使用别名克隆一个新的表(内部使用)。
        /// </summary>
        protected abstract BaseTable AsNew();

        #endregion

        #region ========SQL HINTS设定========

        /// <summary>
        /// 表提示集合
        /// </summary>
        public string[] TableHints { get; protected set; }

        /// <summary>
        /// SQL WITH语法
        /// </summary>
        /// <param name="tableHints">表HINTS语法、支持多个并列</param>
        public ITable With(params string[] tableHints)
        {
            this.TableHints = tableHints;
            return this;
        }

        #endregion

        #region ========SQL别名设置========

        /// <summary>
        /// 使用SQL别名克隆一个新的表。
        /// </summary>
        /// <param name="alias">SQL别名</param>
        public ITable As(string alias)
        {
            BaseTable cloned = AsNew();
            cloned.Alias = alias;
            return cloned;
        }

        /// <summary>
        /// SQL别名
        /// </summary>
        public string Alias { get; protected set; }

        #endregion

        #region ========生成SQL语句========

        /// <summary>
        /// 生成对应的SQL语句。
        /// </summary>
        /// <param name="parameters">SQL语句中的参数集合</param>
        /// <param name="fmt">语义转换基础对象</param>
        /// <returns>表的SQL语句</returns>
        public abstract string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt);

        #endregion
    }
}
