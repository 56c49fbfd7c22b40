namespace Push.Data.Server
{
    /// <summary>
    /// 持有数据库配置的接口
    /// </summary>
    public interface IDbSettings
    {
        /// <summary>
        /// 获取数据库配置
        /// </summary>
        DbSettings Settings { get; }
    }
}
