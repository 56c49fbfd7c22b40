namespace NORRAREL.Automation.Task.Vo
{
    /// <summary>
    /// 发给页面websocket的动作：动作名与参数（JSON）
    /// </summary>
    public class WebSocketAction
    {
        public string ActionName { get; set; }
        public string Parameter { get; set; }
    }
}
