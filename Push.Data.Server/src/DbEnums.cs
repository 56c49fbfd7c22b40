namespace Push.Data.Server
{
    /// <summary>
    /// 数据库打开状态
    /// </summary>
    public enum DbRunState
    {
        /// <summary>
        /// 打开
        /// </summary>
        Open,
        /// <summary>
        /// 关闭
        /// </summary>
        Closed
    }

    /// <summary>
    /// 数据库访问的意向
    /// </summary>
    public enum DbIntention
    {
        /// <summary>
        /// 读写
        /// </summary>
        ReadWrite,
        /// <summary>
        /// 只读
        /// </summary>
        ReadOnly,
        /// <summary>
        /// 读已提交
        /// </summary>
        ReadCommitted
    }

    /// <summary>
    /// 更新的目的
    /// </summary>
    public enum FindPurpose
    {
        Default,
        /// <summary>
        /// 查询
        /// </summary>
        Query,
        /// <summary>
        /// 共享查询
        /// </summary>
        Share,
        /// <summary>
        /// 查询一遍，在使用该组件进行更新
        /// </summary>
        Update,
    }
}
