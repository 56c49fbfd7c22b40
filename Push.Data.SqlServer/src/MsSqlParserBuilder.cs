/*
 * Factory for SQL Server parsing: reports DbProvider.MsSql as its provider and returns a new
 * MsSqlSelectParser on each CreateSelect call, which the caller must Inject before resolving.
 */
using Push.Data.Query;

namespace Push.Data.SqlServer
{
    /// <summary>
    /// 构造MsSql的Parser表达式容器
    /// </summary>
    public class MsSqlParserBuilder : ISqlParserBuilder
    {
        /// <summary>
        /// 数据库类型
        /// </summary>
        public DbProvider Provider
        {
            get { return DbProvider.MsSql; }
        }
        /// <summary>
        /// 创建一个Select语句解析器
        /// </summary>
        /// <returns></returns>
        public ISqlSelectParser CreateSelect()
        {
            return new MsSqlSelectParser();
        }
    }
}
