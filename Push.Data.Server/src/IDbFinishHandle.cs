namespace Push.Data.Server
{
    /// <summary>
    /// 完成处理接口
    /// </summary>
    public interface IDbFinishHandle
    {
        /// <summary>
        /// 返回处理的优先级。0值为默认值
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="datas"></param>
        void Execute(object[] datas);
    }
}
