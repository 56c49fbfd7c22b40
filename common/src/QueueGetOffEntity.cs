using System;

namespace common
{
    /// <summary>
    /// One 下车 (unload) record: what was scanned, where it goes, its measures and its upload state, as the screen's
    /// history and its upload requests read it.
    /// </summary>
    public class QueueGetOffEntity
    {
        /// <summary>
        /// Weights and measures are held as text rather than numbers. Only ScanTime is a DateTime;
        /// the other three times are plain longs whose unit this class does not fix.
        /// </summary>
        public int Index2 { get; set; }
        public string code { get; set; }
        public string CarSignNum { get; set; }
        public string mac { get; set; }
        public string DataType { get; set; }
        public string EffectiveTypeCode { get; set; }
        public string RecvType { get; set; }
        public string Info { get; set; }
        public string weight { get; set; }
        public string VolumnWeight { get; set; }
        public string PutinWeight { get; set; }
        public string length { get; set; }
        public string width { get; set; }
        public string height { get; set; }
        public string cbxFee { get; set; }
        public string optArea { get; set; }
        public string NextWebPoint { get; set; }
        public string NextWebPointName { get; set; }
        public string PreviousWebPoint { get; set; }
        public string PreviousWebPointName { get; set; }
        public bool IsPackage { get; set; }
        public DateTime ScanTime { get; set; }
        public long createTime { get; set; }
        public long modifyTime { get; set; }
        public long uploadTime { get; set; }
        /// <summary>
        /// UploadStateName is stored separately from UploadStateCode, and nothing here keeps the
        /// two in step.
        /// </summary>
        public int UploadStateCode { get; set; }
        public string UploadStateName { get; set; }
        public string Str9 { get; set; }
        public string Str10 { get; set; }
    }
}
