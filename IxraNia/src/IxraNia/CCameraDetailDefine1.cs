using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Alg3d;
using IxraNia;

namespace IxraNia
{
    #region Json格式
    #endregion
    #region WZ Protocol Spec Struct and Enum
    /**
     * \ 文件传输数据头格式
     * */
    [StructLayout(LayoutKind.Sequential)]
    public struct WZ_PROTOCOL_HEAD
    {
        /// <summary>
        /// Four one-byte chars, so the layout only matches the header when marshalled as ANSI;
        /// under Unicode marshalling each char takes two bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] SzMagic;      /** 传输数据头魔法字,必须是RMMC */
        /// <summary>
        /// Length of the body that follows this header.
        /// </summary>
        public uint BodyLen;        /** 数据长度 */
        /// <summary>
        /// One byte, so only values that fit in a byte can go here; the data channel enum is
        /// declared as byte for this reason.
        /// </summary>
        public byte CmdId;          /** 命令ID WZ_CTRLCHAN_CMD or  WZ_DATACHAN_CMD */
        /// <summary>
        /// Padding that brings the header to 12 bytes in all (4 + 4 + 1 + 3) under sequential
        /// layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] reserved;     /** 保留 */
    }
    /**
     * \ 命令控制通道支持命令列表
     * */
    public enum WZ_CTRLCHAN_CMD
    {
        //get命令
        WZ_eGetRunningMode = 0,            /** get 获取相机工作模式                */
        /// <summary>
        /// Get commands use values below 0x80 and set commands use 0x80 and up, so each set command
        /// is its get command plus 0x80.
        /// </summary>
        WZ_eGetExposureTime = 1,        /** get 获得当前曝光时间                */
        WZ_eGetDigitalGain = 2,            /** get 获得当前数字增益（可能会弃用）  */
        WZ_eGetAnalogGain = 3,            /** get 获取模拟增益                    */
        WZ_eGetROI = 4,                    /** get 获得当前相机的工作区域          */
        WZ_eGetLaserState = 5,            /** get 获得当前激光状态                */
        WZ_eGetTriggerMode = 6,            /** get 获取相机触发模式                */
        WZ_eGetFrameRate = 7,            /** get 获取当前图片输出速率            */
        WZ_eGrabberStatus = 8,            /** get 相机
                                                  失内采集卡工作状态                */
        WZ_eGetLoglevel = 9,            /** get 获取当前日志等级                */
        WZ_Get_TimeSpan = 10,            /** get 获取Pc授时时间                  */
        WZ_GET_CamTimeSpan = 11,		/** get 获取相机端的时间*/
        WZ_eGetErrAlgIMG = 12,            /** get 用于传输识别错误的图片          */
        WZ_eGetAlgCalibFile = 13,        /** get 获取当前算法使用的配置文件      */
        WZ_eGetFpgaVersion = 14,        /** get 当前FPGA版本                    */
        WZ_eGetCamAlgCalibSt = 15,        /** get 获取当前相机标定状态            */
        WZ_eGetUniformlyMode = 16,        /** get 获取相机当前触发模式            */
        WZ_eGetCarFrameCnt = 17,        /** get 获取当前基带组包大小            */
        WZ_eGetPulseThreshold = 18,        /** get 获取当前单光幕判断裸箱阈值      */
        WZ_eGetFrameStartDly = 19,        /** get 单光幕体积测量延时              */
        WZ_eGetTrigDebounce = 20,        /** get 单光幕体积测量去抖时间          */
        WZ_eGetethCarAgeingTime = 21,    /** get 获取老化停车时间                */
        WZ_eGetTotalCarNum = 22,        /** get 获取老化停车次数                */
        WZ_eGetCarSvrIp = 23,            /** get 获取体积测量服务器IP            */
        WZ_eGetCarSvrPort = 24,            /** get 获取体积测量服务器端口          */
        WZ_eGetCameraID = 25,            /** get 获取当前相机ID                  */
        /// <summary>
        /// Kept at 0x7f so that 0x7f + 0x80 gives 0xfe, the matching set command.
        /// </summary>
        WZ_eGetCameraSN = 0x7f,            /** get 获取相机SN号                    */


        //set命令                                                          isvalid
        WZ_eSetRunningMode = 0x80,        /** set as get 设定相机工作模式         */
        WZ_eSetExposureTime = 0x81,        /** set as get 设定指定相机曝光时间     */
        WZ_eSetDigitalGain = 0x82,        /** set as get 设定相机数字增益         */
        WZ_eSetAnalogGain = 0x83,        /** set as get 设定相机模拟增益值       */
        WZ_eSetROI = 0x84,                /** set as get 设定相机工作区域         */
        WZ_eSetLaserState = 0x85,        /** set as get 设定相机激光状态         */
        WZ_eSetTriggerMode = 0x86,        /** set as get 设定相机触发模式         */
        WZ_eSetFrameRate = 0x87,        /** set as get 设定相机图片输出速率     */
        WZ_eCameraGrabber = 0x88,        /** set as get 设定相机采集状态
                                                     （开采、关采）             */
        WZ_eSaveAllParam = 0x89,        /** set 相机断电保存所有参数            */
        WZ_eClearBuffer = 0x8a,            /** set 相机清空图片缓存                */
        WZ_eSetLoglevel = 0x8b,            /** set as get 设定相机日志等级         */
        WZ_eClearLog = 0x8c,            /** set 清除日志                        */
        WZ_Post_TimeSpan = 0x8d,        /** set 上位机下传授时时间              */
        WZ_eUpgradeCamFirmware = 0x8e,    /** set 升级相机固件命令                */
        WZ_eSetErrAlgIMG = 0x8f,        /** set 暂定                            */
        WZ_eSetUniformlyMode = 0x90,    /** set as get 设定相机触发模式         */
        WZ_eSetCarFrameCnt = 0x91,        /** set as get 设定相机基带组包大小     */
        WZ_eSetPulseThreshold = 0x92,    /** set as get 设定单光幕判断裸箱阈值   */
        WZ_eSetFrameStartDly = 0x93,    /** set as get 单光幕体积测量延时       */
        WZ_eSetTrigDebounce = 0x94,        /** set as get 单光幕体积测量去抖时间   */
        WZ_eSetethCarAgeingTime = 0x95,    /** set as get 设定老化测试停止时间    */
        WZ_eSetTotalCarNum = 0x96,        /** set as get 设定老化测试停止次数    */
        WZ_eSetCarSvrIp = 0x97,            /** set as get 设定组包服务器IP        */
        WZ_eSetCarSvrPort = 0x98,        /** set as get 设定组包服务器端口      */
        WZ_eSetCameraID = 0x99,            /** set as get 设置相机ID              */
        WZ_eSetCameraSN = 0xfe,            /** set as get 设置SN号                */
        /// <summary>
        /// 0xff is the largest value that fits in the one-byte CmdId and works as the upper bound,
        /// not as a command.
        /// </summary>
        WZ_eCtrlCmdMax = 0xff
    }

    /// <summary>
    /// Values from 0x80 up carry calibration results; lower values carry images and detection
    /// results.
    /// </summary>
    public enum WZ_DATACHAN_CMD : byte
    {
        WZ_eTransferCalibrateImage = 0,                  /** 相机推送标定过程中的图片到PC                                      */
        WZ_e3DetectResult = 1,                             /** 相机推送体积检测结果（箱子外参和体积大小）                        */
        WZ_e3DetectResult_DBG = 2,                          /** 相机推送体积检测一个拉丝时间窗内的所有点云（用于调试各种阈值参数)  */
        WZ_eTransferCalibrateResult_Intrinsic = 0x80,     /** 相机推送标定结果——相机内参                                        */
        WZ_eTransferCalibrateResult_Standardcoordinate = 0x81,/** 相机推送标定结果——标准坐标系                                      */
        WZ_eTransferCalibrateResult_LaserPlane = 0x82,        /** 相机推送标定结果——激光光平面                                      */
        WZ_eTransferCalibrateResult_Height = 0x83,            /** 相机推送标定结果——相机高度                                        */
        WZ_eTransferCalibrateResult_Velocity = 0x84,          /** 相机推送卡尺到的车速                                               */
        WZ_eTransferCalibrateResult_NewRoi = 0x85,            /** 相机推送新ROI                                                     */ 
    };

    /// <summary>
    /// The values depend on declaration order starting at 0, so a new code has to go before
    /// WZ_ERR_MAXID and not between existing ones.
    /// </summary>
    public enum WZ_ERROR_CODE
    {
        /// <summary>
        /// Zero means success; every nonzero value is a failure.
        /// </summary>
        WZ_ERR_SUCCESS,                     //succeed
        WZ_ERR_CMDID,                       //cmd id is invalid
        WZ_ERR_PARAM,                       //the req param is invalid
        WZ_ERR_PERMISSION,                  //no permission to set cmd
        /// <summary>
        /// Per the original notes, length and parse errors are ignored rather than treated as
        /// fatal.
        /// </summary>
        WZ_ERR_PARSE_LEN,                   //length error , ignore
        WZ_ERR_PARSE,                       //parse data error , ignore
        WZ_ERR_SAVE_CALIBRES,               //save calibra result failed
        WZ_ERR_VELOCITY_CALIBRES,           //calibra velocity failed
        WZ_ERR_VOLUME_DETECTION,            //volume detection failed
        WZ_ERR_FILE_NOT_EXIST,
        WZ_ERR_CAM_INTERNAL,                //inner error of volume camera
        WZ_ERR_MAXID = 0xFF
    }

    /// <summary>
    /// The numbering is fixed by the camera protocol and sent as a command parameter, so values
    /// must not be renumbered.
    /// </summary>
    public enum WZ_RUNNING_MODE
    {
        RM_eCalibrationMode = 0,                //标定模式——全参数标定
        RM_eCalibrationMode_Velocity = 1,       //速度矫正模式
        RM_eCalibrationMode_VelocityCorrect = 2,    //速度标定
        RM_eWorkMode = 3,                       //工作模式

    }

    /**
    * 相机支持触发数
    */
    public enum WZ_CAMERA_TRIGERMODE
    {
        /// <summary>
        /// Values are sent to the camera as they stand; the order must match the device.
        /// </summary>
        ONE_SHOT = 0,
        PHASEMODE = 1,
        CONTINUOUS = 2,
        UNIFORMLY = 3
    }

    /**
    * 匀速触发下的拍摄方式
    */
    public enum UNIFORMLYMODE
    {
        /// <summary>
        /// Applies only when the trigger mode is UNIFORMLY.
        /// </summary>
        CONTINUOUS_SHOOTING = 0,
        STARTSTOP_SHOOTING = 1,
    }

    /**
     * 相机支持接口函数采集停止控制，上位机可以通过停止的方式暂停数据流
     * */
    public enum WZ_CAMERA_GRABBER
    {
        /// <summary>
        /// Zero means start, and it is the same for the laser state: zero opens the laser.
        /// </summary>
        RM_Start_Grabber = 0,
        RM_Stop_Grabber = 1,
    }

    /**
     * 相机支持激光开关命令
     * */
    public enum WZ_LASER_STATE
    {
        RM_LASER_OPEN = 0,
        RM_LASER_CLOSE = 1,
    }

    /**
    * 相机分辨率信息结构
    * */
    [StructLayout(LayoutKind.Sequential)]
    public struct CameraRoi
    {
        /// <summary>
        /// Four 16-bit fields, so the struct is 8 bytes and each value stays within 0 to 65535.
        /// </summary>
        public UInt16 Roi_x;            /** x坐标 */
        public UInt16 Roi_y;            /** y坐标 */
        public UInt16 Roi_width;        /** 横向分辨率大小 */
        public UInt16 Roi_height;       /** 纵向分辨率大小 */
    }

    /**
     * 相机支持日志等级信息
     * */
    public enum LOG_LEVEL
    {
        /// <summary>
        /// Larger values mean more severe levels; LL_MAXLL marks the upper bound.
        /// </summary>
        LL_Trace = 0,
        LL_Debug = 1,
        LL_Info = 2,
        LL_Warning = 3,
        LL_Error = 4,
        LL_MAXLL = 0xFF
    }

    /**
     * 相机支持FPGA升级文件枚举
     * 
     */
    public enum Bootype : byte
    {
        /// <summary>
        /// A byte enum, so it fits in a one-byte field of the upgrade message.
        /// </summary>
        Rebbot_Camera = 0,
        Boot_Bin = 1,
        FitImage_Itb = 2,
        User_Img = 3,
        FPGA_BIT = 4,
        LIB_SO = 5,
    }

    /**
     * 相机升级结果枚举信息
     * */
    public enum WZ_UPDATE_STATUS
    {
        /// <summary>
        /// Flash states go in order: erase start, write start, write finished, then reboot; any of
        /// the failure codes ends the sequence.
        /// </summary>
        UP_eRecvFileFailed = 0,
        UP_eCamInternalErr = 1,
        UP_eMD5CheckFailed = 2,
        UP_eFlashEraseStart = 3,
        UP_eFlashEraseFailed = 4,
        UP_eFlashWriteStart = 5,
        UP_eFlashWriteFailed = 6,
        UP_eFlashWriteFinished = 7,
        UP_eCamReboot = 8,
        UP_eStatusMax = 0xFF
    }

    /**
     * ccd模拟增益枚举信息
     */
    public enum CCD_AnalogGainType : uint
    {
        /// <summary>
        /// These are codes, not multipliers; for example, 5 selects 4x gain.
        /// </summary>
        ccd_eAnalogain_1x = 0,
        ccd_eAnalogain_1_6x = 1,
        ccd_eAnalogain_2x = 2,
        ccd_eAnalogain_2_6x = 3,
        ccd_eAnalogain_3_2x = 4,
        ccd_eAnalogain_4x = 5,
        ccd_eAnalogain_5_3x = 6,
        ccd_eAnalogain_8x = 7,
        ccd_eAnalogain_Max = 0xFF,
    }
    #endregion

    /// <summary>
    /// A camera source that can list the devices it finds and return one image as raw bytes.
    /// </summary>
    public interface ICamera
    {
        IEnumerable<IxraNia> FindCamera();
        byte[] GetCameraImage();
    }

    public enum AuthorityType
    {
        Administrator = 0,
        Operator = 1,
        None = 2,
    }
}
