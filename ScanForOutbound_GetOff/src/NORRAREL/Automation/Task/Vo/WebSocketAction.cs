namespace NORRAREL.Automation.Task.Vo
{
    /// <summary>
    /// A message the screen broadcasts to the page over its websocket server: what to do and its data.
    /// </summary>
    public class WebSocketAction
    {
        public string ActionName { get; set; }

        public string Parameter { get; set; }
    }
}
