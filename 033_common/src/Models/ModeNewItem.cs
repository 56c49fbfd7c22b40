namespace common.Models
{
    /// <summary>
    /// One sorting request to the gateway: when it was sent, what was sent and what came back.
    /// </summary>
    public class ModeNewItem
    {
        public int StartTime { get; set; }
        public object Request { get; set; }
        public object Response { get; set; }
    }
}
