using System;

namespace IxraNia
{
    /// <summary>
    /// 相机参数
    /// </summary>
    public class CameraParameter
    {
        /// <summary>
        /// 工作模式    
        /// 
        /// 仅通过P7 P8引脚设置其电平状态的方式修改工作模式
        /// </summary>
        public WZ_RUNNING_MODE RunningMode { get; set; }

        /// <summary>
        /// 曝光时间    0-30000us
        /// </summary>
        public UInt32 ExposureTime { get; set; }

        /// <summary>
        /// 数字增益
        /// </summary>
        public UInt32 DigitalGain { get; set; }
        /// <summary>
        /// 模拟增益
        /// </summary>
        public UInt32 AnalogGain { get; set; }

        /// <summary>
        /// 横向偏移     图像裁剪   必须是8的倍数
        /// </summary>
        public UInt16 Offset_x { get; set; }
        /// <summary>
        /// 纵向偏移     图像裁剪  没有约束
        /// </summary>
        public UInt16 Offset_y { get; set; }

        /// <summary>
        /// There are no stated limits on width and height. Together with Offset_x and Offset_y they
        /// define the cropped image region.
        /// </summary>
        public UInt16 Width { get; set; }

        public UInt16 Height { get; set; }

        /// <summary>
        /// 线激光开关
        /// </summary>
        public WZ_LASER_STATE LaserState { get; set; }

        /// <summary>
        /// 帧率
        /// </summary>
        public UInt32 FrameRate { get; set; }


        /// <summary>
        /// 外触发模式：高电平触发，低电平触发
        /// </summary>
        public WZ_CAMERA_TRIGERMODE TrigerMode { get; set; }

        /// <summary>
        /// 外触发图片捕获状态
        /// </summary>
        public WZ_CAMERA_GRABBER GrabberStatus { get; set; }

        /// <summary>
        /// This is the log level held for the camera.
        /// </summary>
        public LOG_LEVEL Log_Level { get; set; }

        /// <summary>
        /// This is an integer setting that sits alongside the image error algorithm fields.
        /// </summary>
        public int AlgErrorImg { get; set; }

        /// <summary>
        /// FPGA逻辑电路的版本号        bit：27 - 16（4bits）为这个数值时进行相关操作
        ///                     
        /// </summary>
        public UInt32 FpgaVersion { get; set; }

        /// <summary>
        /// 相机对时时间，只读   由 208 - 215 组成 64位
        /// </summary>
        public DateTime CameraTime { get; set; }

        /// <summary>
        /// 均匀性修正模式
        /// </summary>
        public UNIFORMLYMODE UniformlyMode { get; set; }

        /// <summary>
        /// 单光源计数
        /// </summary>
        public UInt16 FrameCnt_Single { get; set; }

        /// <summary>
        /// 双光源计数
        /// </summary>
        public UInt16 FrameCnt_Double { get; set; }


        /// <summary>
        /// 脉冲检测阀值
        /// </summary>
        public UInt32 Pluse_Threshold { get; set; }
        /// <summary>
        /// 图像电触发延时
        /// </summary>
        public UInt32 FrameStartDly { get; set; }
        /// <summary>
        /// 轮胎输入去抖动      
        /// </summary>
        public UInt32 TrigdeBounce { get; set; }
        /// <summary>
        /// 数据自动上传老化时间
        /// </summary>
        public UInt32 CarAgeingTime { get; set; }

        /// <summary>
        /// This is an unsigned 32-bit count, so it wraps after 4294967295.
        /// </summary>
        public UInt32 TotalCarNum { get; set; }

        /// <summary>
        /// This is paired with CarServerPort as the target of the data connection the camera starts
        /// itself.
        /// </summary>
        public IPAddressModel CarServerIp { get; set; }

        /// <summary>
        /// 主动发起数据连接时的端口
        /// </summary>
        public UInt16 CarServerPort { get; set; }
        /// <summary>
        /// 相机ID
        /// </summary>
        public UInt16 CameraId { get; set; }


        /// <summary>
        /// 相机CS 编号
        /// </summary>
        public string SN { get; set; }
    }

}
