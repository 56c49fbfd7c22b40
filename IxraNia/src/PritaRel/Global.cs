namespace PritaRel
{
    /// <summary>
    /// 相机图像分辨率，由VolumeCamera按相机版本设置
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// These are static int fields, so both read 0 until something assigns them.
        /// </summary>
        public static int CameraWidth;
        public static int CameraHeight;
    }
}
