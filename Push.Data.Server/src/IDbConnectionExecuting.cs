using System.Data;

namespace Push.Data.Server
{
    /// <summary>
    /// 数据库连接执行组件
    /// </summary>
    public interface IDbConnectionExecuting
    {
        /// <summary>
        /// 数据查询。执行查询命令后返回被更新的行数。如果更新失败返回 -1。
        /// </summary>
        /// <param name="command">数据库查询命令</param>
        /// <returns>更新的行数</returns>
        int ExecuteNonQuery(DbCommand command);

        /// <summary>
        /// 数据查询。返回查询结果的第一行第一列值
        /// </summary>
        /// <param name="command">数据库查询命令</param>
        /// <returns>第一行第一列的值</returns>
        object ExecuteScalar(DbCommand command);

        /// <summary>
        /// 数据查询。执行查询命令后返回一个数据读取器
        /// </summary>
        /// <param name="command">数据库查询命令</param>
        /// <returns>数据读取器</returns>
        IDataReader ExecuteReader(DbCommand command);

        /// <summary>
        /// 数据查询。执行查询命令后返回一个数据表
        /// </summary>
        /// <param name="command">数据库查询命令</param>
        /// <returns>数据表</returns>
        DataTable ExecuteDataTable(DbCommand command);

        /// <summary>
        /// 调用数据库存储过程
        /// </summary>
        /// <param name="procedure">过程名称</param>
        /// <param name="dbParameters">参数集合</param>
        /// <returns>用于存储过程的执行上下文</returns>
        DbCommand CallProcedure(string procedure, params DbParameter[] dbParameters);


        /// <summary>
        /// 执行批量复制
        /// </summary>
        /// <param name="bulkCopy">批量复制组件</param>
        void ExecuteBulkCopy(DbBulkCopy bulkCopy);
    }

}
