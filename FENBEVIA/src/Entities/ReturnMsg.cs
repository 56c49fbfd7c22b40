namespace Entities
{
    /// <summary>Reply sent to the page over the websocket (and result of the hub's calls).</summary>
    public class ReturnMsg
    {
        public string status { get; set; }
        public bool success { get; set; }
        public string action { get; set; }
        public object data { get; set; }
        public string message { get; set; }

        public override string ToString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
