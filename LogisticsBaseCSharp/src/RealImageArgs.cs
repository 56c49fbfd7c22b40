using System;

namespace LogisticsBaseCSharp
{
    /// <summary>
    /// 相机实时图回调
    /// </summary>
    public class RealImageArgs : EventArgs
    {
        /// <summary>
        /// 相机key值
        /// </summary>
        private string key;

        /// <summary>
        /// 相机IP
        /// </summary>
        private string ip;

        /// <summary>
        /// 图结构体
        /// </summary>
        private LogisticsAPIStruct.VslbImage imageInfo;

        /// <summary>
        /// 相机实时图回调信息
        /// </summary>
        /// <param name="cameraKey">相机key</param>
        /// <param name="cameraIp">相机IP</param>
        /// <param name="image">图结构体</param>
        public RealImageArgs(string cameraKey, string cameraIp, LogisticsAPIStruct.VslbImage image)
        {
            this.key = cameraKey;
            this.ip = cameraIp;
            // Only the struct is copied. ImageData still points at the native buffer, so any data
            // that must outlive the callback has to be copied out, for example with
            // VslbImage.Clone.
            this.imageInfo = image;
        }

        /// <summary>
        /// 相机key值
        /// 用于区分相机的标识
        /// 2D相机的KEY为IP地址；3D相机使用"3DKEY"
        /// </summary>
        public string cameraKey
        {
            get
            {
                return key;
            }
        }

        /// <summary>
        /// 相机IP
        /// </summary>
        public string cameraIp
        {
            get
            {
                return ip;
            }
        }

        /// <summary>
        /// 图结构体
        /// 8bit CMOS可以用bitmap显示；
        /// BGR可直接显示；
        /// BAYER图需要先调用VslbCvRawToBGR转换成BGR再显示
        /// 
        /// 若寄存器7012配置的数据格式为JPG，那ImageData指向的是JPG图像数据，
        /// type为10，VslbCvRawToBGR函数不适用
        /// </summary>
        public LogisticsAPIStruct.VslbImage realImage
        {
            // The returned struct shares the same unmanaged pointer; reading through it is only
            // sound while the native side keeps that buffer alive.
            get
            {
                return imageInfo;
            }
        }
    }

}
