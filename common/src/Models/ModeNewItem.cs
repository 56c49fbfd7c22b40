namespace common.Models
{
    /// <summary>
    /// One sorting request to the gateway: when it was sent, what was sent and what came back.
    /// </summary>
    public class ModeNewItem
    {
        /// <summary>When the parcel was scanned (text).</summary>
        public string CreateTime { get; set; }
        /// <summary>Environment.TickCount when the request was sent.</summary>
        public int StartTime { get; set; }
        /// <summary>Environment.TickCount when the answer came.</summary>
        public int EndTime { get; set; }
        public object Request { get; set; }
        public object Response { get; set; }
    }
}
