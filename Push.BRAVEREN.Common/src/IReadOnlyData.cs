namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 启用的基础数据，在服务端缓存中直接传递数据的引用，客户端更改聚焦数据的运算有可能直接污染缓存中数据
    /// </summary>
    public interface IReadOnlyData
    {
        /// <summary>
        /// 只读开始（一定要 try/catch）
        /// ★已输入 ↑EventLog.SaveException(ex);
        /// ⇂
        /// 方法内 try
        /// ：BeginWrite（可空）
        /// ：业务运算（可空）
        /// ：EndWrite（可空）
        /// ★已输出 EventLog.SaveException(ex);↓
        /// >>>>     catch
        /// >>>>     ：EndWrite（不可空）
        /// >>>>     ：EventLog.SaveException(ex);
        /// </summary>
        void BeginWrite();

        /// <summary>
        /// 只读结束
        /// <see cref="BeginWrite"/>
        /// </summary>
        void EndWrite();
    }
}
