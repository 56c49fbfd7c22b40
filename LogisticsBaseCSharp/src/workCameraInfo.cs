/*
 * Pairs a camera type with its native camera record for setWorkCam.
 */
namespace LogisticsBaseCSharp
{
    public class workCameraInfo
    {


        /// <summary>
        /// 相机类型
        /// </summary>
        public LogisticsAPIStruct.Vslb_CamType type;
        public LogisticsAPIStruct.VslbCamInfo cameraInfo;
    }
}
