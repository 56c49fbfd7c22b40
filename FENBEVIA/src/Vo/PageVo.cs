namespace FENBEVIA.Vo
{
    /// <summary>An upload task kept in Redis (norrarel:uploadTaskHash:{id}).</summary>
    public class UploadTaskVo
    {
        public string TaskInfoId { get; set; }
        public string TaskId { get; set; }
        public string ScanType { get; set; }
        public string TargetSiteCode { get; set; }
        public string HeapNumber { get; set; }
    }

    /// <summary>The page's "recoverHeap" message.</summary>
    public class RecoverHeapVo
    {
        public string scanType { get; set; }
        public int dataCount { get; set; }
        public string timeType { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        public string packageType { get; set; }
        public string heapNumber { get; set; }
    }

    /// <summary>A choice from the page (supplier, repair factory).</summary>
    public class LabelValue
    {
        public string Label { get; set; }
        public string Value { get; set; }
    }
}
