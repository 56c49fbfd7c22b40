/*
 * Describes one database command as data: its text, a timeout, a row limit and a name-indexed
 * parameter collection that the constructors fill.
 */
namespace Push.Data
{
	using System;

    /// <summary>
    /// 数据库的命令
    /// </summary>
    [Serializable]
    public class DbCommand
    {
        /// <summary>
        /// 构建DbCommand
        /// </summary>
        public DbCommand()
        {
            MaxRows = -1;
            TimeOut = 100;
            // The collection is created here and Parameters has no setter, so a command keeps this
            // one instance for its whole lifetime.
            Parameters = new DbParameterCollection();
        }

        /// <summary>
        /// 构建DbCommand
        /// </summary>
        /// <param name="commandText">sql脚本</param>
        /// <param name="parameters">参数数组</param>
        public DbCommand(string commandText,params DbParameter[] parameters):this()
        {
            this.CommandText = commandText;
            // AddRange goes through the collection's Add, so two parameters whose names match
            // without regard to case are rejected by the collection's Throw.Repeat check.
            this.Parameters.AddRange(parameters);
        }

        #region Value members

        /// <summary>
        /// 获取或设置结果集最大行数
        /// </summary>
        public int MaxRows
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置的超时
        /// </summary>
        public int TimeOut
        {
            get;
            set;
        }

        /// <summary>
        /// 数据库命令定义
        /// </summary>
        public string CommandText
        {
            get;
            set;
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        public DbParameterCollection Parameters
        {
            get;
        }

        #endregion
    }
}
