namespace Push.Data.Server
{
    /// <summary>
    /// 数据库批量查询接口
    /// </summary>
    public interface IDbBatchHandle
    {
        /// <summary>
        /// 返回查询的优先级。0被有限处理，优先级越大的后处理。即，1优先于2处理。0值为默认值
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// 处理批量查询数据
        /// </summary>
        /// <param name="datas"></param>
        void Execute(object[] datas);
    }
}
