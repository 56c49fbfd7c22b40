namespace FENBEVIA.Protocol
{
    /// <summary>A heap (tab_heapbasic row) with the number of tags in it.</summary>
    public class HeapInfo
    {
        public int id { get; set; }
        public string u_name { get; set; }
        public int u_MaxCount { get; set; }
        public long u_Count { get; set; }

        public void ClearInfo()
        {
            id = 0;
            u_name = "";
            u_MaxCount = 0;
            u_Count = 0;
        }
    }
}
