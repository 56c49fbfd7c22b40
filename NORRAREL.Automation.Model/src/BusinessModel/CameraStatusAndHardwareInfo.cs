/*
 * Nested status report for a device and its cameras. CameraStatusAndHardwareInfo holds connection
 * and weighing settings plus cameraState, whose camList holds one CameraDetailInfo per camera.
 * Every value is a string, even numeric-looking ones such as baudrate, beltSpeed and camGain.
 */
using System.Collections.Generic;

namespace NORRAREL.Automation.Model.BusinessModel
{
    public class CameraStatusAndHardwareInfo
    {
        public string DataType { get; set; }
        public string communicationMode { get; set; }
        public string communicationCom { get; set; }
        public string baudrate { get; set; }
        public string beltSpeed { get; set; }
        public string weightType { get; set; }
        public string weightUnusualInfo { get; set; }
        public string extend1 { get; set; }
        public string extend2 { get; set; }
        /// <summary>
        /// Both cameraState and its camList start as null, so a reader has to check each one before
        /// iterating the cameras.
        /// </summary>
        public CameraStatusInfo cameraState { get; set; }
    }
    public class CameraStatusInfo
    {
        public List<CameraDetailInfo> camList { get; set; }
    }

    public class CameraDetailInfo
    {
        public string camMac { get; set; }
        public string camModel { get; set; }
        public string camName { get; set; }
        public string camNo { get; set; }
        public string camExposure { get; set; }
        public string camGain { get; set; }
        public string camFrame { get; set; }
        public string camGamma { get; set; }
        public string camStatus { get; set; }
        public string unusualDescribe { get; set; }
        public string extend1 { get; set; }
        public string extend2 { get; set; }
        public string extend3 { get; set; }
    }

}
