namespace FENBEVIA
{
    /// <summary>One scanned tag as kept in tab_rfidscan (FENBEVIA.Records.rfidscan maps it there).</summary>
    public class ScanDataClass
    {
        public string taskId { get; set; }
        public string rfid { get; set; }
        public string package { get; set; }
        public string scanTime { get; set; }
        public string deviceId { get; set; }
        public string scanManId { get; set; }
        public string scanSite { get; set; }
        public string scanType { get; set; }
        public string upLoaded { get; set; }
        /// <summary>
        /// Rows with del = 1 are left out of every count and filter in DbScan.
        /// </summary>
        public int? del { get; set; }
        public string heapNumber { get; set; }
        /// <summary>
        /// Holds the heap name that LoadHeapList checks for task locking.
        /// </summary>
        public string Column_8 { get; set; }
        public string Column_9 { get; set; }
    }
}
