/*
 * Broadcasts a new operator value through one static event; OnOptChange raises it and does nothing
 * when no handler is attached.
 */
namespace Global.EventManager.EventManager
{
    /// <summary>
    /// 代理
    /// </summary>
    /// <param name="newOptValue">新操作员工号</param>
    public delegate void OptChange(string newOptValue);
    /// <summary>
    /// 埋点
    /// </summary>
    public static class GlobalEvent
    {
        public static event OptChange OptChangeEvent;
        public static void OnOptChange(string newoptvalue)
        {
            OptChangeEvent?.Invoke(newoptvalue);
        }
    }
}
