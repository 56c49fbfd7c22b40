using Push.Core;
using Push.Utils;
using System;

namespace Push.Data.Query
{
    /// <summary>
    /// 基础参数
    /// </summary>
    /// <remarks>
    /// 用于为数据库传递查询条件或执行Script、存储过程的参数。
    /// </remarks>
    public abstract class BaseParameter : IParameter
    {
        /// <summary>
        ///构造函数
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="type">参数类型</param>
        public BaseParameter(string name, VType type)
        {
            this.Name = name;
            this.Type = type;
        }

        /// <summary>
        /// 参数名称
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 参数类型
        /// </summary>
        public VType Type { get; }

        /// <summary>
        /// 原始数据值
        /// </summary>
        protected object rawValue { get; set; }

        /// <summary>
        /// 数据值
        /// </summary>
        public object Value { get { return GetValue(); } set { SetValue(value); } }
        /// <summary>
        /// 获取数据值(内部使用)
        /// </summary>
        /// <returns>data</returns>
        protected virtual object GetValue() { return rawValue; }
        /// <summary>
        /// 设置数据值(内部使用)
        /// </summary>
        /// <param name="value">data</param>
        protected abstract void SetValue(object value);

        /// <summary>
        /// 可用性判断
        /// </summary>
        public abstract bool Available { get; }

        /// <summary>
        /// 克隆为JSON对象
        /// </summary>
        /// <remarks>
        /// 推送JSON时使用
        /// </remarks>
        /// <returns>json</returns>
        public virtual JsonParameter ToJson()
        {
            return new JsonParameter()
            {
                Class = this.GetType().Name,
                Name = this.Name,
                Type = this.Type,
                Value = this.Value,
            };
        }


        /// <summary>
        /// 转换为显示友好文本
        /// </summary>
        /// <returns>display</returns>
        public override string ToString()
        {
            return Fmt.Format(R.G(105003001, ""), Name, DispValue());
        }

        /// <summary>
        /// 显示数据值文本(内部使用)
        /// </summary>
        /// <returns>value</returns>
        protected abstract string DispValue();

        /// <summary>
        /// 生成对应的SQL语句。
        /// </summary>
        /// <param name="parameters">SQL语句中的参数集合</param>
        /// <param name="fmt">语义转换基础对象</param>
        /// <returns>列的SQL语句</returns>
        public abstract string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt);
    }
}
