namespace Push.Data.Server
{
    /// <summary>
    /// 一次性处理接口
    /// </summary>
    public interface IDbOnceHandle
    {
        /// <summary>
        /// 返回处理的优先级。0被有限处理，依次处理。0值为默认值
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// 执行处理
        /// </summary>
        void Execute(object obj);
    }
}
