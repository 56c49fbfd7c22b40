using System.Collections.Generic;

namespace MyWebSocket
{
    /// <summary>
    /// Top-level status report; body carries the per-device details, with mac and type identifying
    /// the sender and message kind.
    /// </summary>
    public class CameraInfoRequest
    {
        public string mac { get; set; }
        public string type { get; set; }
        public CameraInfo body { get; set; }
    }
    /// <summary>
    /// Snapshot of one control PC: camList and armList hold one entry per camera or arm, and
    /// curTime is a numeric timestamp.
    /// </summary>
    public class CameraInfo
    {
        public string compMac { get; set; }
        public string devType { get; set; }
        public long curTime { get; set; }
        public string extend1 { get; set; }
        public string extend2 { get; set; }
        public string extend3 { get; set; }
        public List<CameraDetailInfo> camList { get; set; }
        public List<ArmDetailInfo> armList { get; set; }
    }
    public class CameraDetailInfo
    {
        public string camMac { get; set; }
        public string camStatus { get; set; }
        public string camErrCode { get; set; }
        public string extend1 { get; set; }
        public string extend2 { get; set; }
        public string extend3 { get; set; }
    }

    /// <summary>
    /// Arm fields are all strings, so force and position values travel as text, not numbers.
    /// </summary>
    public class ArmDetailInfo
    {
        public string armNo { get; set; }
        public string armStatus { get; set; }
        public string armErrCode { get; set; }
        public string armForce { get; set; }
        public string armDot { get; set; }
    }
}
