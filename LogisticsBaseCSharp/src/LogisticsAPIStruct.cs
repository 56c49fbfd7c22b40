/*
 * Declares the managed mirrors of the native library's data: constants that size the fixed
 * buffers, status codes, and sequential structs whose MarshalAs attributes set the byte layout
 * that Marshal.PtrToStructure reads from native pointers. Several result structs hold IntPtr
 * fields that lead to further structs. For example, VslbRunResult points at a VslbImage, at a
 * VslbStringArray of codes and at a VslbRectAreaArray of areas, and LogisticsCodeEventArgs follows
 * these pointers one by one. Text arrives either as ByValTStr strings or as raw byte buffers that
 * GetString cuts at the first NUL. The GetInstance and Getinstance helpers give starting values,
 * and VslbImage.Clone copies a pixel buffer into memory the caller must release.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LogisticsBaseCSharp
{

    /// <summary>
    /// Serves only as a container: it has no instance state, just the size constants, the static
    /// GetString helper and the nested enums and structs.
    /// </summary>
    public class LogisticsAPIStruct
    {
        /// <summary>
        /// 字符串数组，字符串最大长度
        /// </summary>
        private const int VSLB_STRING_SIZE = 256;
        /// <summary>
        /// 字符串数组，字典最大长度为100
        /// </summary>
        private const int VSLB_ARRAY_MAX_SIZE = 100;
        /// <summary>
        /// 运单类型数
        /// </summary>
        private const int VSLB_IPCCODE_NUM = 10;
        /// <summary>
        /// 码类型长度
        /// </summary>
        private const int VSLB_CODETYPE_SIZE = 16;
        /// <summary>
        /// 码方向长度
        /// </summary>
        private const int VSLB_CODEDIRE_SIZE = 16;
        /// <summary>
        /// 重量数据长度
        /// </summary>
        private const int VSLB_WEIGHT_DATA_SIZE = 64;
        /// <summary>
        /// 重量返回错误信息长度
        /// </summary>
        private const int VSLB_WEIGHT_ERROR_SIZE = 300;
        /// <summary>
        /// 工作相机与读码相机个数最大值
        /// </summary>
        public const int VSLB_ARRAY_MAXCAM_SIZE = 32;

        /// <summary>
        /// 字节数组转字符串，截取到第一个结束符为止
        /// </summary>
        /// <param name="bytes">字节数组</param>
        /// <returns>字符串，转换失败时为空</returns>
        public static string GetString(byte[] bytes)
        {
            // A null array makes UTF8.GetString throw, and the catch turns that into an empty
            // string, so callers such as CameraStatusArgs get an empty string instead of an
            // exception when a byte array field is null.
            try
            {
                // Decoding the whole buffer before cutting gives the same result as cutting the
                // bytes first: a zero byte always decodes to '\0' and never occurs inside a
                // multi-byte UTF-8 sequence, so the first '\0' in the text marks the first zero
                // byte.
                string text = Encoding.UTF8.GetString(bytes);
                // Everything after the first terminator is dropped even when it is not zero: bytes
                // 0x41, 0x42, 0x00, 0x43 decode to A, B, NUL, C, which gives index 2 and the
                // result "AB".
                int index = text.IndexOf('\0');
                if (index >= 0)
                {
                    return text.Substring(0, index);
                }
                // Reached only when the decoded text contains no '\0', so the whole decoded text
                // comes back, as when all 256 bytes are filled.
                return text.TrimEnd('\0');
            }
            catch
            {
                // Any decode failure ends here, and the result looks the same as a buffer whose
                // first byte is zero.
                return string.Empty;
            }
        }

        /// <summary>
        /// 图像数据类型
        /// </summary>
        public enum EImageType
        {
            /// <summary>
            /// 原始数据
            /// </summary>
            eImageTypeNormal = 0,
            /// <summary>
            /// JPEG
            /// </summary>
            eImageTypeJpeg,
            /// <summary>
            /// bGR数据
            /// </summary>
            eImageTypeBGR,
        };

        /// <summary>
        /// 错误码表
        /// </summary>
        public enum ERunStatus
        {
            // 无错误状态 
            eAppStatusInitOK = 0,
            /// <summary>
            /// Each member carries an explicit number, and changing one changes which integer it
            /// matches when a status value is cast to this enum; values 1 to 3 concern the handle
            /// and the run, and the rest are grouped in numeric bands.
            /// </summary>
            eRunStatusIvalidHandlerror = 1,
            eRunStatusAlreadyRunError = 2,
            eRunStatusInitialAgainError = 3,

            /// <summary>
            /// The 1000 band covers configuration, collection, double frame and firmware version
            /// errors.
            /// </summary>
            eRunStatusNoCfg = 1000,
            eRunStatusCfgError = 1001,
            eRunStatuCollectError = 1002,
            eRunStatuDoubleFrameError = 1003,
            eRunStatuFirmwareVersionError = 1004,

            /// <summary>
            /// From 2200 to 2601 most codes come in pairs, 2300/2301, 2400/2401, 2500/2501 and
            /// 2600/2601, and the two names of each pair differ only by "fin" in the second.
            /// </summary>
            eRunStatusNoEncryptedDog = 2200,
            eRunStatusAlgorithmError = 2201,
            eRunStatusBarcodeAlgError = 2300,
            eRunStatusBarcodeAlgfinError = 2301,
            eRunStatusDMcodeAlgError = 2400,
            eRunStatusDMcodeAlgfinError = 2401,
            eRunStatusMattingAlgError = 2500,
            eRunStatusMattingAlgfinError = 2501,
            eRunStatusIpcGrayAlgError = 2600,
            eRunStatusIpcGrayAlgfinError = 2601,


            /// <summary>
            /// The 3000 band holds camera number, open, list, soft encryption, IPC camera and NTP
            /// server errors.
            /// </summary>
            eRunStatusCameraNumError = 3000,
            eRunStatusCameraOpendError = 3001,
            eRunStatusCameraListNumError = 3002,
            eRunStatusCameraListUnmatch = 3003,
            eRunStatusSoftEncryptionError = 3004,
            eRunStatusIpcCameraError = 3005,
            eRunStatusNtpServerError = 3006,


            /// <summary>
            /// Each subsystem here has one code: 4000 for the 3D camera, 5000 for weight, 6000 for
            /// the code rule filter, 7000 for module output, and 8000 to 8002 for local image
            /// input.
            /// </summary>
            eRunStatus3DCameraError = 4000,
            eRunStatusWeightError = 5000,
            eRunStatusCodeRuleFilterError = 6000,
            eRunStatusModuleOutputError = 7000,
            eRunStatusLocalImagePathError = 8000,
            eRunStatusLocalImageNumError = 8001,
            eRunStatusLocalImageInitError = 8002,

            /// <summary>
            /// Values from 10000 upward form a separate range above every run status code.
            /// </summary>
            eAppErrorBase = 10000,
            /// <summary>
            /// Has no explicit value, so it takes eAppErrorBase + 1 = 10001, and a member inserted
            /// between the two would shift it.
            /// </summary>
            eAppErrorCreateHandleError,
        };

        /// <summary>
        /// 相机信息结构体
        /// </summary>
        public struct VslbCamInfo
        {
            /// <summary>
            /// 相机类型：2D相机 0， 3D相机 1
            /// </summary>
            public int type;
            /// <summary>
            /// 相机信息
            /// 2D相机：相机IP
            /// 3D相机：相机ID
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VSLB_STRING_SIZE)]
            public string camInfo;
            /// <summary>
            /// 预留字段
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string reserved;
        }


        /// <summary>
        /// 相机属性结构体
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct VslbCameraInfos
        {

            /// <summary>
            /// 相机设备号，255长度,根据索引值对应
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VSLB_STRING_SIZE)]
            public byte[] camDevID;
            /// <summary>
            /// 相机型号名称
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VSLB_STRING_SIZE)]
            public byte[] camDevModelName;
            /// <summary>
            /// 相机序列号，用于唯一确定相机
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VSLB_STRING_SIZE)]
            public byte[] camDevSerialNumber;
            /// <summary>
            /// 相机的供应商名字
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VSLB_STRING_SIZE)]
            public byte[] camDevVendor;
            /// <summary>
            /// 相机固件版本号
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VSLB_STRING_SIZE)]
            public byte[] camDevFirewareVersion;
            /// <summary>
            /// 相机其他信息
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VSLB_STRING_SIZE)]
            public byte[] camDevExtraInfo;
        }


        /// <summary>
        /// 相机属性结构体
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct VslbCameraInfosArray
        {
            /// <summary>
            /// 最大相机个数
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VSLB_ARRAY_MAX_SIZE)]
            public VslbCameraInfos[] cameraInfos;
            /// <summary>
            /// 枚举到的相机个数
            /// </summary>
            public int cameraNum;
        }


        /// <summary>
        /// 相机状态标签结构体
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct VslbCameraTags
        {
            /// <summary>
            /// 2D相机：以相机IP作为key值
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VSLB_STRING_SIZE)]
            public byte[] key;
            /// <summary>
            /// 相机用户ID
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VSLB_STRING_SIZE)]
            public byte[] deviceUserID;
            /// <summary>
            /// 相机工作状态 1：在线 0:离线
            /// </summary>
            public int isOnline;
        }

        /// <summary>
        /// 相机状态标签结构体
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct VslbCameraTagsArray
        {
            /// <summary>
            /// 标签列表, 最大容量100个
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VSLB_ARRAY_MAX_SIZE)]
            public VslbCameraTags[] cameraTags;
            /// <summary>
            /// 实际标签个数
            /// </summary>
            public int tagsNum;
            /// <summary>
            /// 计划中的相机总数(在线和离线的)
            /// </summary>
            public int totalCameraNum;
        }
        /// <summary>
        /// 字符串数组结构体，用于接收URL输出解析
        /// </summary>
        ///	szstr:字符串地址
        ///	strNum:字符串个数
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct VslbStringArray
        {
            /// <summary>
            /// The strings lie back to back in 100 slots of 256 bytes, 25,600 bytes in all; string
            /// i starts at byte i * 256 and ends at its first zero byte, which is how
            /// LogisticsCodeEventArgs slices it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VSLB_ARRAY_MAX_SIZE * VSLB_STRING_SIZE)]
            public byte[] szStr;                /// 字符串数组数据首地址      

            /// <summary>
            /// Counts the filled slots from the start of szStr; slots at index strNum and beyond
            /// are not read, and the count must not exceed 100, the number of slots.
            /// </summary>
            public uint strNum;                /// 存储字符串个数

            /// <summary>
            /// A struct made with new has a null szStr, so this helper allocates the full
            /// 25,600-byte buffer, giving the embedded array the length declared by SizeConst.
            /// </summary>
            public static VslbStringArray Getinstance()
            {
                VslbStringArray item = new VslbStringArray();
                item.szStr = new byte[VSLB_ARRAY_MAX_SIZE * VSLB_STRING_SIZE];
                item.strNum = 0;
                return item;
            }
        }

        /// <summary>
        /// 图像信息结构体
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct VslbImage
        {
            /// <summary>
            /// Copying the struct copies only this pointer, so every copy shares one pixel buffer;
            /// Clone is the way to get an independent copy of the pixels.
            /// </summary>
            public IntPtr ImageData;        /// 图像数据指针
            /// <summary>
            /// Clone allocates exactly this many bytes, so it must match the buffer behind
            /// ImageData; nothing here computes it from width and height.
            /// </summary>
            public int dataSize;            /// 图像数据长度
            public int width;               /// 图像宽度
            public int height;              /// 图像高度
            /// <summary>
            /// Compared against EImageType by casting; eImageTypeNormal is 0, the value a fresh
            /// struct has.
            /// </summary>
            public int type;                /// 图像类型 ImageType
            /// <summary>
            /// With Pack = 1 this uint follows the five fields above with no padding, so the struct
            /// is 8 + 4 * 4 + 4 = 28 bytes in a 64-bit process and 24 bytes in a 32-bit one.
            /// </summary>
            public uint img_idx;            /// CMOS的结果序列号，对应相机取图和线程结果的顺序

            /// <summary>
            /// 实例化结构体，防止出现默认值问题
            /// </summary>
            /// <returns>实例化后的结构体</returns>
            public static VslbImage Getinstance()
            {
                // new already zeroes every field; the assignments spell out the starting state, in
                // which img_idx alone is non-zero at 1, unlike the default(VslbImage) that
                // LogisticsCodeEventArgs keeps when it gets no image pointer.
                VslbImage image = new VslbImage();
                image.ImageData = IntPtr.Zero;
                image.dataSize = 0;
                image.width = 0;
                image.height = 0;
                image.type = 0;
                image.img_idx = 1;

                return image;
            }
            /// <summary>
            /// 克隆当前对象
            /// </summary>
            /// <returns>新对象</returns>
            public VslbImage Clone()
            {
                // Stays IntPtr.Zero when there is no source buffer or dataSize is zero or
                // negative, so the clone then carries the size fields but no pixels.
                IntPtr imagePtr = IntPtr.Zero;
                if (ImageData != IntPtr.Zero && dataSize > 0)
                {
                    // The clone gets its own unmanaged block of dataSize bytes, for example
                    // 1,048,576 for a 1024 x 1024 image at one byte per pixel; the garbage
                    // collector does not release it, so whoever holds the clone must free
                    // ImageData with Marshal.FreeHGlobal.
                    imagePtr = Marshal.AllocHGlobal(dataSize);
                    LogisticsAPI.CopyMemory(imagePtr, ImageData, dataSize);
                }
                // Every field is copied by value except ImageData, which takes the new block, so
                // releasing the source buffer does not touch the clone's pixels.
                VslbImage image = new VslbImage();
                image.dataSize = this.dataSize;
                image.ImageData = imagePtr;
                image.height = this.height;
                image.type = this.type;
                image.width = this.width;
                image.img_idx = this.img_idx;
                return image;
            }
        }
        /// <summary>
        /// 相机输出结果信息结构体
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct VslbRunResult
        {
            /// 处理后图像
            public IntPtr image; /* 运单图像 */

            /// <summary>
            /// 条码码串数组
            /// </summary>
            public IntPtr codes; /* 条码码串数组 */

            /// <summary>
            /// 码区域数组
            /// </summary>
            public IntPtr resultAreas; /* 结果区域数组 */

            /// <summary>
            /// 稳定重量
            /// </summary>
            public int steadyWeight; /* 稳定重量 */

            /// <summary>
            /// 机贴面单 运单图像
            /// </summary>
            public IntPtr waybillImage; /* 机贴面单 运单图像*/

            /// <summary>
            /// 计算结果的时间点
            /// </summary>
            public long codeTimeStamp; /* 计算结果的时间点，为毫秒级时间戳 */

            /// <summary>
            /// 3D体积信息
            /// </summary>
            public IntPtr volumeInfo; /* 3D体积信息 */

            /// <summary>
            /// Under Pack = 8 in a 64-bit process this int sits at offset 56 and four padding bytes
            /// follow it, so outCodeInfos starts at offset 64; adding or removing a field above
            /// shifts every later offset that Marshal.PtrToStructure reads.
            /// </summary>
            public int outputResult;/* 输出方式 */

            /// <summary>
            /// 单码结果输出,数据类型为:VslbCodeInfo
            /// </summary>
            public IntPtr outCodeInfos; /* 单码结果输出,数据类型为:VslbCodeInfo */

            /// <summary>
            /// 各个环节的时间
            /// </summary>
            public IntPtr bagTimeInfo; /* 各个环节的时间 */

            /// <summary>
            /// 重量结果
            /// </summary>
            public IntPtr VslbWeightData; ///重量结果

            /// <summary>
            /// 预留字段
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public double[] reserved; /* 预留字段 */

            /// <summary>
            /// Sets image, codes, resultAreas, waybillImage, volumeInfo and steadyWeight;
            /// outputResult, codeTimeStamp, outCodeInfos, bagTimeInfo and VslbWeightData keep their
            /// zero defaults and reserved stays null, the same state that new alone produces.
            /// </summary>
            public static VslbRunResult GetInstance()
            {
                var result = new VslbRunResult();
                result.image = IntPtr.Zero;
                result.codes = IntPtr.Zero;
                result.resultAreas = IntPtr.Zero;
                result.steadyWeight = 0;
                result.waybillImage = IntPtr.Zero;
                result.volumeInfo = IntPtr.Zero;
                return result;
            }

        }

        /// <summary>
        /// 重量数据结果
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct VslbWeightData
        {
            ///<summary>
            ///重量结果
            ///</summary>
            public int weight;
            /// <summary>
            /// 重量原始字符串
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VSLB_WEIGHT_DATA_SIZE)]
            public byte[] origData;
            /// <summary>
            /// 重量原始字符串的长度
            /// </summary>
            public int origDataSize;
            /// <summary>
            /// 重量稳定时的时间点
            /// </summary>
            public long weightTimeStamp;
            /// <summary>
            /// 重新称重的标识符，为true时表示需要再次称重
            /// </summary>
            public bool flag;
            /// <summary>
            /// 默认初始化当前结构体
            /// </summary>
            /// <returns>结构体</returns>
            public static VslbWeightData GetInstance()
            {
                // Returned by LogisticsCodeEventArgs.WeightData when the run result has no weight
                // pointer, so a consumer sees weight 0, origDataSize 0 and flag false instead of
                // an exception.
                var weightData = new VslbWeightData();
                weightData.weight = 0;
                // An empty managed array rather than a 64-byte buffer; origDataSize of 0 tells a
                // reader there are no raw bytes, so read origData only up to origDataSize.
                weightData.origData = new byte[0];
                weightData.origDataSize = 0;
                weightData.weightTimeStamp = 0;
                weightData.flag = false;
                return weightData;
            }
        }


        /// <summary>
        /// 单相机结果信息结构体
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct singleCameraCodeInfo
        {
            /// <summary>
            /// 原始图像
            /// </summary>
            public IntPtr image;            /* 原始图像,数据类型为:VslbImage */
            /// <summary>
            /// 条码串数据指针
            /// </summary>
            public IntPtr codes;            /* 条码串数据指针,数据类型为:VslbStringArray */
            /// <summary>
            /// 码区域数据指针
            /// </summary>
            public IntPtr resultAreas;      /* 码区域数据指针,数据类型为:VslbRectAreaArray */
            /// <summary>
            /// 运单图像
            /// </summary>
            public IntPtr waybillImage;     /* 运单图像 */
            /// <summary>
            /// 计算结果的时间点
            /// </summary>
            public long codeTimeStamp;      /* 计算结果的时间点，为毫秒级时间戳 */
            /// <summary>
            /// 单相机输出结果
            /// </summary>
            public int outputResult;        /* 单相机输出结果 */
            /// <summary>
            /// 相机的key，2D相机为IP字符串
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VSLB_STRING_SIZE)]
            public string key;                        /* 相机的key，2D相机为IP字符串 */
            /// <summary>
            /// 相机IP
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VSLB_STRING_SIZE)]
            public string cameraIP;                   /* 相机IP */
                                                      /// <summary>
                                                      /// 单码结果数据指针
                                                      /// </summary>
            public IntPtr outCodeInfos;     /* 单码结果数据指针,数据类型为:VslbCodeInfo */
            /// <summary>
            /// 各个环节的时间
            /// </summary>
            public IntPtr bagTimeInfo;      /* 各个环节的时间 */
            /// <summary>
            /// 预留字段
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string reserved;                   /* 预留字段 */

            /// <summary>
            /// 默认初始化当前结构体
            /// </summary>
            /// <returns>结构体</returns>
            public static singleCameraCodeInfo GetInstance()
            {
                // Pointers start as IntPtr.Zero and the three ByValTStr strings as empty rather
                // than null; codeTimeStamp, outputResult, outCodeInfos and bagTimeInfo keep their
                // zero defaults.
                var result = new singleCameraCodeInfo();
                result.image = IntPtr.Zero;
                result.codes = IntPtr.Zero;
                result.resultAreas = IntPtr.Zero;
                result.waybillImage = IntPtr.Zero;
                result.key = string.Empty;
                result.cameraIP = string.Empty;
                result.reserved = string.Empty;
                return result;
            }
        }

        /// <summary>
        /// 包裹合成结果
        /// </summary>
        /// <remarks>所属类型：VslbRunIPCCodeCombineAreaInfo</remarks>
        public struct VslbIpcCombineInfo
        {
            /// <summary>
            /// 条码抠图 
            /// </summary>
            public IntPtr barcodeMattingImage;
            /// <summary>
            /// ipc结果图
            /// </summary>
            public IntPtr ipcImage;
            /// <summary>
            /// 合成图
            /// </summary>
            public IntPtr combineImage;
            /// <summary>
            /// 相机相关信息
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10 * VSLB_STRING_SIZE)]
            public string picInfo;
            /// <summary>
            /// 包裹经过合成时的时间（毫秒级）
            /// </summary>
            public long packageTimeStamp;
            /// <summary>
            /// 包裹位置信息
            /// </summary>
            public IntPtr packageAreas;
            /// <summary>
            /// 宽幅流程里区分相机的关键字
            /// </summary>
            public IntPtr keyInfo;
            /// <summary>
            /// 预留字段
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12 * 8)]
            public string reserved;

            /// <summary>
            /// 初始化当前结构体
            /// </summary>
            /// <returns>初始化后的结果</returns>
            public static VslbIpcCombineInfo GetInstance()
            {
                // Sets the image and area pointers to IntPtr.Zero and the two strings to empty;
                // keyInfo and packageTimeStamp keep their zero defaults.
                var result = new VslbIpcCombineInfo();
                result.barcodeMattingImage = IntPtr.Zero;
                result.ipcImage = IntPtr.Zero;
                result.combineImage = IntPtr.Zero;
                result.picInfo = string.Empty;
                result.packageAreas = IntPtr.Zero;
                result.reserved = string.Empty;
                return result;
            }
        }

        /// <summary>
        /// 多相机结果信息结构体
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct AllCameraCodeInfo
        {
            /// <summary>
            /// 单相机结果数组，数据类型为:VslbCameraCodeInfo
            /// </summary>
            public IntPtr cameraCodeInfo;/* 单相机结果数组，数据类型为:VslbCameraCodeInfo */
            /// <summary>
            /// 相机个数
            /// </summary>
            public int numCam;          /* 相机个数 */
            /// <summary>
            ///	条码串数组，数据类型为:VslbStringArray
            /// </summary>
            public IntPtr codes;        /*	条码串数组，数据类型为:VslbStringArray */
            /// <summary>
            /// 计算结果的时间点，为毫秒级时间戳
            /// </summary>
            public long codeTimeStamp;  /* 计算结果的时间点，为毫秒级时间戳 */
            /// <summary>
            /// 各个环节的时间
            /// </summary>
            public IntPtr bagTimeInfo;  /* 各个环节的时间 */
            /// <summary>
            /// 预留字段
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (96))]
            public string reserved;       /* 预留字段 */
        }

        /// <summary>
        /// 流程时间结构体
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct BagTimeInfo
        {
            /// <summary>
            /// 上升沿时间
            /// </summary>
            public long timeUp;
            /// <summary>
            /// 下降沿时间
            /// </summary>
            public long timeDown;
            /// <summary>
            /// 解析时间
            /// </summary>
            public long timeCodeParse;
            /// <summary>
            /// FPGA发送图像数据时间
            /// </summary>
            public long timeFrameSend;
            /// <summary>
            /// FPGA接收图像数据时间
            /// </summary>
            public long timeFrameGet;
            /// <summary>
            /// SDK采集图像数据时间点
            /// </summary>
            public long timeCollect;
            /// <summary>
            /// SDK称重完成时基时间
            /// </summary>
            public long timWeight;
            /// <summary>
            /// 体积完成时基时间
            /// </summary>
            public long timVol;
            /// <summary>
            /// 信道回传时间
            /// </summary>
            public long timeCallback;

        };
        /// <summary>
        /// 读码相机图像数据输出结构体，请参考“某某某相机图像输出”格式
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct VslbReadCodeCameraInfo
        {
            /// <summary>
            /// 相机IP
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VSLB_STRING_SIZE)]
            public string cameraIP;           /* 相机IP */
            /// <summary>
            /// 读码相机ID
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VSLB_STRING_SIZE)]
            public string cameraID;           /* 读码相机ID */
            /// <summary>
            /// 相机序列号
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VSLB_STRING_SIZE)]
            public string cameraSN;           /* 相机序列号 */
            /// <summary>
            /// 预留字段
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public double[] reserved;           /* 预留字段 */
        };
        /// <summary>
        /// 读码相机采集图像信息及算法处理信息结构体
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct VslbReadCodeInfo
        {
            /// <summary>
            /// 读码相机图像数据输出结构体指针
            /// </summary>
            public IntPtr cameraInfo;           /* 读码相机图像数据输出结构体指针 */
            /// <summary>
            /// 读码相机采集图像指针
            /// </summary>
            public IntPtr codeImage;            /* 读码相机采集图像指针 */
            /// <summary>
            /// 码结果数据
            /// </summary>
            public IntPtr codeInfo;             /* 码结果数据 */
            /// <summary>
            /// 读码相机采集图像开始时间
            /// </summary>
            public long timeCodeTup;            /* 读码相机采集图像开始时间 */
            /// <summary>
            /// 读码相机采集图像结束时间
            /// </summary>
            public long timeCodeTdown;          /* 读码相机采集图像结束时间 */
            /// <summary>
            /// 读码相机图像处理前时间
            /// </summary>
            public long timeCodeParse;          /* 读码相机图像处理前时间 */
            /// <summary>
            /// FPGA发送图像数据时间
            /// </summary>
            public long timeFrameSend;          /* FPGA发送图像数据时间  */
            /// <summary>
            /// FPGA接收图像数据时间
            /// </summary>
            public long timeFrameGet;           /* FPGA接收图像数据时间 */
            /// <summary>
            /// 预留字段
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (7))]
            public double[] reserved;           /* 预留字段 */
        };
        /// <summary>
        /// 单个条码结构体，体现了单码信息
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct VslbSingleCodeInfo
        {
            /// <summary>
            /// With no CharSet on the struct the string is marshalled as ANSI, so the 256-byte slot
            /// holds at most 255 characters plus the terminator; this text becomes
            /// SingleCodeInfo.Code.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VSLB_STRING_SIZE)]
            public string szCodeStr;        /* 条码内容 */
            /// <summary>
            /// LogisticsCodeEventArgs treats exactly "1D" as a barcode and every other value, an
            /// empty string included, as a 2D code; the slot holds at most 15 characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VSLB_CODETYPE_SIZE)]
            public string szTypeStr;        /* 解码类型 */
            /// <summary>
            /// Copied unchanged into SingleCodeInfo.Position; at most 15 characters fit.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VSLB_CODEDIRE_SIZE)]
            public string szDireStr;        /* 方向 */
            /// <summary>
            /// UnmanagedType.Struct embeds the VslbRectArea inline, so its points and count add to
            /// this struct's size, and the stride used to walk an array of these structs is
            /// Marshal.SizeOf of the whole struct.
            /// </summary>
            [MarshalAs(UnmanagedType.Struct)]
            public VslbRectArea szAreas;  /* 码在原图中的位置 */
        }
        /// <summary>
        /// 单相机码信息结构体
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct VslbCodeInfo
        {
            /// <summary>
            /// 码结果
            /// </summary>
            public IntPtr codeInfos;          /* VslbSingleCodeInfo */
            /// <summary>
            /// 码个数
            /// </summary>
            public int codeNum;               /* 条码个数 */
        }
        /// <summary>
        /// 带单位重量结构体
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct VslbVolumeInfo
        {
            /// <summary>
            /// 长度
            /// </summary>
            public double length;             /* 长度 */
            /// <summary>
            /// 宽度
            /// </summary>
            public double width;              /* 宽度 */
            /// <summary>
            /// 高度
            /// </summary>
            public double height;             /* 高度 */
            /// <summary>
            /// 体积
            /// </summary>
            public double volume;             /* 体积 */
            /// <summary>
            /// 底面平整度
            /// </summary>
            public float planeness;            /* 底面平整度 */
            /// <summary>
            /// 高度差
            /// </summary>
            public float planenessHightDif;    /* 高度差（被测量物高度中使用百分位法：先将物体表面高度从大到小排序，
                                                保存的值是第5%与第95%的差值,也就是去除最高和最低的各5%个点。
                                                之所以这样是为了去除异常值*/
            public long volTimeStamp;          /* 体积计算结果时间戳 */
            /// <summary>
            /// With Pack = 1 the struct is 4 * 8 + 2 * 4 + 8 + 20 * 8 = 208 bytes; the zero-valued
            /// instance built with new, as the VolumeInfo getter returns, has this array null.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (20))]
            public double[] reserved;         /* 预留字段 */
        }

        /// <summary>
        /// 坐标点
        /// </summary>
        public struct VslbPoint2D
        {
            /// <summary>
            /// Coordinates are doubles, and LogisticsCodeEventArgs casts them to int, which
            /// truncates toward zero, so 12.9 becomes 12 and -3.7 becomes -3.
            /// </summary>
            public double x;              /*         横坐标                                     */
            public double y;              /*         纵坐标                                     */

        };
        /// <summary>
        /// 矩形定义，由四个坐标点组成
        /// </summary>
        public struct VslbRectArea
        {
            /// <summary>
            /// Always four slots, and pointNum says how many are filled; the per-code conversion
            /// indexes up to pointNum, so it must not exceed 4, while the AreaList conversion reads
            /// all four slots whatever pointNum holds.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.Struct)]
            public VslbPoint2D[] szPoint; /*  区域的四个顶点,从下向上            */
            public int pointNum;          /*  顶点个数                            */

        };
        /// <summary>
        /// 矩形数组
        /// </summary>
        public struct VslbRectAreaArray
        {
            /// <summary>
            /// Holds up to 100 rectangles; only the first areaNum are read, so areaNum must stay
            /// within 0 to 100.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100, ArraySubType = UnmanagedType.Struct)]
            public VslbRectArea[] szArea;
            /// <summary>
            /// 区域的个数
            /// </summary>
            public int areaNum; /*  区域的个数                           */
        };
        /// <summary>
        /// 物流2D偏移相机速度信息
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct VslbSpeedInfo
        {
            /// <summary>
            /// X的偏移速度
            /// </summary>
            public double Vx;
            /// <summary>
            /// Y的偏移速度
            /// </summary>
            public double Vy;
            /// <summary>
            /// 预留字段
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public double[] reserved;
        };
        /// <summary>
        /// 工作相机信息结构体
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct VslbWorkCameraInfo
        {
            /// <summary>
            /// 相机个数
            /// </summary>
            public uint cameraNum; /*  相机个数 */
                                   /// <summary>
                                   /// 工作相机信息，详见VslbCamInfo定义
                                   /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = VSLB_ARRAY_MAXCAM_SIZE)]
            public VslbCamInfo[] cameraInfos;/*  工作相机信息，详见VslbCamInfo定义 */
                                             /// <summary>
                                             /// 预留字段
                                             /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public double[] reserved; /*  预留字段 */
        };

    }


}
