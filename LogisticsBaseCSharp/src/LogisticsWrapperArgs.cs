/*
 * Converts the native structs passed to LogisticsWrapper's callbacks into managed event arguments,
 * all inside the constructors and so synchronously within the callback. Fixed byte buffers become
 * strings: UTF-8 for keys and Base64 text, and Encoding.Default for real-time code and volume
 * keys. Trailing NULs are trimmed where the code does so. Raw image buffers become Image objects
 * through ImageTools. LogisticsCodeEventArgs walks a native array of barcode records by pointer
 * arithmetic and copies each one, together with its image, into a BarInfo entry.
 */
using System;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;

namespace LogisticsBaseCSharp
{
    /// <summary>
    /// 保存条码信息
    /// </summary>
    public class LogisticsCodeEventArgs : EventArgs
    {
        /// <summary>
        /// 相机key
        /// </summary>
        public string run_picKey
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null unless the result marks the Base64 buffer as in use and gives it a non-zero
        /// length.
        /// </summary>
        public string imageBase64s;

        /// <summary>
        /// 错误码
        /// </summary>
        public int run_result
        {
            get;
            set;
        }

        /// <summary>
        /// 条码个数
        /// </summary>
        public int run_barNum
        {
            get;
            set;
        }

        /// <summary>
        /// 有效条码个数
        /// </summary>
        public int run_vaildBarNum
        {
            get;
            set;
        }

        /// <summary>
        /// After construction this holds one placeholder entry when barNum is 0, and barNum entries
        /// otherwise. The entries stay null if the record buffer is too short.
        /// </summary>
        public BarInfo[] barInfo;

        /// <summary>
        /// 图像
        /// </summary>
        public Bitmap run_barPic
        {
            get;
            set;
        }

        /// <summary>
        /// 构造LogisticsCodeEventArgs
        /// </summary>
        /// <param name="picKey">相机key</param>
        /// <param name="resultPtr">VslbRunResult 识别结果结构体</param>
        public LogisticsCodeEventArgs(string picKey, LogisticsAPIStruct.VslbRunResult resultPtr)
        {
         
            run_picKey = picKey;
            run_result = resultPtr.result;
            run_barNum = resultPtr.barNum;
            run_vaildBarNum = resultPtr.vaildBarNum;
            if(resultPtr.imageBase64s.useStatus ==1 && resultPtr.imageBase64s.len!=0)
            {
                // The whole value buffer is decoded as UTF-8 without trimming NULs, unlike the key
                // strings.
                string ImageBase64s = System.Text.Encoding.UTF8.GetString(resultPtr.imageBase64s.value);
                imageBase64s = ImageBase64s.ToString();

                    
            }
            // With no barcode, a single entry with an empty code and type 0 is built, carrying the
            // original image when one is present. Consumers therefore always find at least one
            // element.
            if ((resultPtr.barNum == 0))
            {
                barInfo = new BarInfo[1];
                BarInfo pBarInfo = new BarInfo();
                pBarInfo.barCode = "";
                pBarInfo.barType = 0;
                if (resultPtr.orginalImage.useStatus == 1 && resultPtr.orginalImage.dataSize>0)
                {
                    Image img = ImageTools.tranferImageFromArray(resultPtr.orginalImage.ImageData, resultPtr.orginalImage.width, resultPtr.orginalImage.height, resultPtr.orginalImage.type, (int)resultPtr.orginalImage.dataSize);
                    // new Bitmap(img) draws an independent copy, which is why the intermediate
                    // Image can be disposed straight away.
                    pBarInfo.barPic = new Bitmap(img);
                    img.Dispose();
                }
                barInfo[0] = pBarInfo;
                return;
            }
            int count = resultPtr.barNum;
            barInfo = new BarInfo[count];
            IntPtr _vslbBarInfoPtr;
            long malen;
            // The native buffer must hold count whole records. For example, 3 codes with 64-byte
            // records need at least 192 bytes; otherwise the constructor returns and barInfo keeps
            // null entries.
            if(resultPtr.vslbBarInfo.len<count* Marshal.SizeOf(typeof(LogisticsAPIStruct.VslbBarInfo)))
            {
                return;
            }
            // Any exception while reading the buffer fields is appended to a relative log file,
            // and construction ends early.
            try
            {
                  _vslbBarInfoPtr = resultPtr.vslbBarInfo.value;
                  malen = resultPtr.vslbBarInfo.len;
            }
            catch(Exception ex)
            {
                File.AppendAllText("../Log/错误记录.txt", ex.Message + "\r\n");
                return;
            }
            // The address is held as an Int64 so it can be advanced by the record size. For
            // example, a buffer at 1000 with 64-byte records is read at 1000, 1064 and 1128.
            Int64 temp = _vslbBarInfoPtr.ToInt64();
            for(int i=0;i< count;i++)
            {
                LogisticsAPIStruct.VslbBarInfo vslbBarInfo = (LogisticsAPIStruct.VslbBarInfo)Marshal.PtrToStructure(_vslbBarInfoPtr, typeof(LogisticsAPIStruct.VslbBarInfo));
                BarInfo barInfoStruct = new BarInfo();
                barInfoStruct.barCode = vslbBarInfo.barCode;
                // A null marshalled code is replaced with an empty string.
                if(barInfoStruct.barCode== null)
                {
                    barInfoStruct.barCode = "";
                }
                if (vslbBarInfo.barCodeGBK.useStatus == 1 && vslbBarInfo.barCodeGBK.dataSize>0)
                {
                    // Decoded from the byte buffer as UTF-8 only when it is flagged in use and
                    // non-empty; otherwise the string is empty.
                    barInfoStruct.barCodeGBK = System.Text.Encoding.UTF8.GetString(vslbBarInfo.barCodeGBK.ImageData);
                }
                else
                {
                    barInfoStruct.barCodeGBK = "";
                }
                barInfoStruct.barType = vslbBarInfo.barType;
                barInfoStruct.barSpecifyInfo = vslbBarInfo.barSpecifyInfo.barSpecifyInfo;
                barInfoStruct.barStatus = vslbBarInfo.barStatus;   
                
                // Uses the same copy-then-dispose image handling as the no-barcode case.
                if(vslbBarInfo.barPic.useStatus == 1 && vslbBarInfo.barPic.dataSize > 0)
                {
                    Image img;
                    img = ImageTools.tranferImageFromArray(vslbBarInfo.barPic.ImageData, vslbBarInfo.barPic.width, vslbBarInfo.barPic.height, vslbBarInfo.barPic.type, (int)vslbBarInfo.barPic.dataSize);
                    barInfoStruct.barPic = new Bitmap(img);
                    img.Dispose();


                }
                barInfo[i]= barInfoStruct;
                temp += Marshal.SizeOf(typeof(LogisticsAPIStruct.VslbBarInfo));
                _vslbBarInfoPtr = new IntPtr(temp);
            }

        }


    }


    public class CameraStatusArgs : EventArgs
    {
        public string cameraKey
        {
            get;
            set;
        }

        public CameraStatusArgs(LogisticsAPIStruct.VslbCameraTags cameraKey)
        {
            // Decodes the fixed key buffer as UTF-8 and trims the NUL padding.
            this.cameraKey = Encoding.UTF8.GetString(cameraKey.key).TrimEnd('\0');
        }

    }

    public class RealImageArgs : EventArgs
    {
        public string picKey
        {
            get;
            set;
        }

        public string ip
        {
            get;
            set;
        }

        public Image pectrureData
        {
            get;
            set;
        }
        public int pectrueType;

        public RealImageArgs(string picKey, string picIP, LogisticsAPIStruct.VslbImage image)
        {

            this.picKey = picKey;
            this.ip = picIP;

            try
            {

                // Conversion errors are swallowed and leave pectrureData null, so handlers must
                // check for null.
                this.pectrureData = ImageTools.tranferImageFromArray(image.ImageData, image.width, image.height, image.type, (int)image.dataSize);

            }
            catch (Exception)
            {
                pectrureData = null;
            }

        }

    }
    /// <summary>
    /// 保存-AllCameraCodeInfoCBCallBack条码信息
    /// </summary>
    /// 创建时间 2015-4-12 01:57:41
    /// 更新时间 2015-4-12 01:57:410x00000413
    /// 版本 1.0.0.1
    public class AllCameraCodeInfoArgs : EventArgs
    {
        public LogisticsAPIStruct.AllCameraCodeInfo allCameraCodeInfo
        {
            get;
            set;
        }
        public AllCameraCodeInfoArgs(LogisticsAPIStruct.AllCameraCodeInfo allCameraCodeInfo)
        {
            this.allCameraCodeInfo = allCameraCodeInfo;
        }
    }

    /// <summary>
    /// 保存-相机与PLC条码抓拍出图信息
    /// </summary>
    /// 创建时间 2015-4-12 01:57:41
    /// 更新时间 2015-4-12 01:57:410x00000413
    /// 版本 1.0.0.1
    public class IpcCombineInfoArgs : EventArgs
    {
        public LogisticsAPIStruct.VslbIpcCombineInfo ipcCombineInfo
        {
            get;
            set;
        }
        public IpcCombineInfoArgs(LogisticsAPIStruct.VslbIpcCombineInfo ipcCombineInfo)
        {
            this.ipcCombineInfo = ipcCombineInfo;
        }
    }
    // <summary>
    /// 实时条码信息
    /// </summary>
    public class RealCodeInfoArgs : EventArgs
    {
        public string barCode
        {
            get;
            set;
        }
        public string picKey
        {
            get;
            set;
        }
        public int totalSn
        {
            get;
            set;
        }
        public int fsartSn
        {
            get;
            set;
        }
        public int remainSn
        {
            get;
            set;
        }

        public long timeStamp
        {
            get;
            set;
        }
        public RealCodeInfoArgs(LogisticsAPIStruct.VslbReadCodeInfo codeInfo)
        {
            // Uses Encoding.Default, which is the system ANSI code page on .NET Framework and
            // UTF-8 on .NET Core. This differs from the UTF-8 decode used for camera keys.
            barCode = System.Text.Encoding.Default.GetString(codeInfo.barCode).TrimEnd('\0');
            picKey = System.Text.Encoding.Default.GetString(codeInfo.picKey).TrimEnd('\0');
            totalSn = codeInfo.totalSn;
            fsartSn = codeInfo.fsartSn;
            remainSn = codeInfo.remainSn;
            timeStamp = codeInfo.timeStamp;           
        }
    }
    /// <summary>
    /// 实时长宽高数据
    /// </summary>
    public class RealVolumeInfoArgs : EventArgs
    {

        public string picKey
        {
            get;
            set;
        }

        public int result
        {
            get;
            set;
        }
        public int status
        {
            get;
            set;
        }
        public long totalSn
        {
            get;
            set;
        }
        public double length
        {
            get;
            set;
        }
        public double width
        {
            get;
            set;
        }
        public double height
        {
            get;
            set;
        }
        public long timeStamp
        {
            get;
            set;
        }
        public RealVolumeInfoArgs(LogisticsAPIStruct.VslbVolumeInfo volumeInfo)
        {
            result = volumeInfo.result;
            // Decoded with Encoding.Default, the same way as in RealCodeInfoArgs.
            picKey = System.Text.Encoding.Default.GetString(volumeInfo.picKey).TrimEnd('\0');
            status = volumeInfo.status;
            totalSn = volumeInfo.totalSn;
            length = volumeInfo.length;
            width = volumeInfo.width;
            height = volumeInfo.height;          
            timeStamp = volumeInfo.timeStamp;
        }
    }

    /// <summary>
    /// 实时接收重量数据
    /// </summary>
    public class RealWeightInfoArgs : EventArgs
    {
        public int imageWeightInfo
        {
            get;
            set;
        }
        public RealWeightInfoArgs(int weight)
        {
            // Stores the integer weight exactly as the callback received it.
            imageWeightInfo = weight;
        }

    }
    /// <summary>
    ///  环境检测：服务启动或识别停止时检测环境模块
    /// </summary>
    /// 创建时间 2021-3-6 11:30
    public class RealErrorInfo : EventArgs
    {
        public long timeStamp { get; set; }
        /// <summary>
        /// 回传消息类型，参见CDecoderAPIErrorName.h
        /// 0	无任何错误信息内容
        /// 1	用户信息统计模块
        /// 2	网线网卡绑定模块
        /// 3	配置文件读取模块
        /// 4	跑马灯模块
        /// 5	读日志统计模块
        /// 6	识别内部存储空间
        /// 7	时间NTP模块
        /// </summary>
        public string errorType { get; set; }
        public string errorContent { get; set; }

    }
}
