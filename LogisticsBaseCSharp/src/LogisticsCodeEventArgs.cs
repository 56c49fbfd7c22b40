/*
 * Turns one native run result into managed data for an event. The constructor copies the code
 * strings, the code areas as closed outlines, the two image headers and the per-code details into
 * managed fields. VolumeInfo, Bag_TimeInfo and WeightData instead read through the stored pointers
 * each time they are called. The copied VslbImage values still point at pixel buffers outside this
 * object, so pixels needed after that buffer is gone require VslbImage.Clone. SingleCodeInfo is
 * the managed form of one decoded code, which the constructor builds from each VslbSingleCodeInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace LogisticsBaseCSharp
{
    /// <summary>
    /// 读码结果数据返回
    /// </summary>
    public class LogisticsCodeEventArgs : EventArgs
    {
        /// <summary>
        /// 底层返回的图像结果
        /// </summary>
        private LogisticsAPIStruct.VslbRunResult result;

        /// <summary>
        /// 原始图像
        /// </summary>
        private LogisticsAPIStruct.VslbImage oriImage;

        /// <summary>
        /// 机贴运单图像
        /// </summary>
        private LogisticsAPIStruct.VslbImage wayImage;

        /// <summary>
        /// 条码列表
        /// </summary>
        private List<string> codeList;

        /// <summary>
        /// 区域数据列表
        /// </summary>
        private List<Point[]> areaList;

        /// <summary>
        /// 相机标识
        /// </summary>
        private string cameraID = string.Empty;

        /// <summary>
        /// 实例化默认构造函数
        /// </summary>
        /// <param name="key">key：用于区分相机</param>
        /// <param name="vslbR">读码结果数据返回</param>
        public LogisticsCodeEventArgs(string key, LogisticsAPIStruct.VslbRunResult vslbR)
        {
            this.result = vslbR;
            cameraID = key;
            this.codeList = new List<string>();
            // result.codes here and result.resultAreas below must be valid pointers when the
            // constructor runs; PtrToStructure copies the whole 25,600-byte string buffer into a
            // managed array.
            LogisticsAPIStruct.VslbStringArray codeAry =
                (LogisticsAPIStruct.VslbStringArray)Marshal.PtrToStructure(this.result.codes, typeof(LogisticsAPIStruct.VslbStringArray));
            // strNum is a uint, so i is widened for the comparison; each pass reads one 256-byte
            // slot.
            for (int i = 0; i < codeAry.strNum; i++)
            {
                byte[] bar = new byte[256];
                // Slot i starts at i * 256, so i = 2 copies bytes 512 through 767, and GetString
                // then cuts the copy at its first zero byte.
                Array.Copy(codeAry.szStr, i * 256, bar, 0, 256);
                codeList.Add(LogisticsAPIStruct.GetString(bar));
            }
            this.areaList = new List<Point[]>();
            LogisticsAPIStruct.VslbRectAreaArray areaAry = (LogisticsAPIStruct.VslbRectAreaArray)Marshal.PtrToStructure(this.result.resultAreas, typeof(LogisticsAPIStruct.VslbRectAreaArray));
            for (int i = 0; i < areaAry.areaNum; i++)
            {
                var area = areaAry.szArea[i];
                // The casts truncate each corner to int, so an x of 10.8 becomes 10.
                Point p0 = new Point((int)area.szPoint[0].x, (int)area.szPoint[0].y);
                Point p1 = new Point((int)area.szPoint[1].x, (int)area.szPoint[1].y);
                Point p2 = new Point((int)area.szPoint[2].x, (int)area.szPoint[2].y);
                Point p3 = new Point((int)area.szPoint[3].x, (int)area.szPoint[3].y);
                // p4 repeats p0 so the five points form a closed outline when drawn as a connected
                // line.
                Point p4 = new Point((int)area.szPoint[0].x, (int)area.szPoint[0].y);
                Point[] points = new Point[5] { p0, p1, p2, p3, p4 };//绘制条码区域
                areaList.Add(points);
            }

            // Without an image pointer the field keeps default(VslbImage): ImageData zero, sizes
            // zero and img_idx 0.
            if (this.result.image != IntPtr.Zero)
            {
                // Only the header is copied, and ImageData still points at the native pixel
                // buffer.
                oriImage = (LogisticsAPIStruct.VslbImage)Marshal.PtrToStructure(result.image,
                                                typeof(LogisticsAPIStruct.VslbImage));
            }
            if (this.result.waybillImage != IntPtr.Zero)
            {
                wayImage = (LogisticsAPIStruct.VslbImage)Marshal.PtrToStructure(result.waybillImage,
                                                typeof(LogisticsAPIStruct.VslbImage));
            }
            // Every branch assigns CodesInfo, so it is never null after construction; missing
            // pointers give an empty array.
            if (vslbR.outCodeInfos != IntPtr.Zero)
            {
                LogisticsAPIStruct.VslbCodeInfo codeInfo = (LogisticsAPIStruct.VslbCodeInfo)Marshal.PtrToStructure(vslbR.outCodeInfos,
                                                typeof(LogisticsAPIStruct.VslbCodeInfo));
                if (codeInfo.codeInfos != IntPtr.Zero)
                {
                    int i;
                    int num = codeInfo.codeNum;
                    this.CodesInfo = new SingleCodeInfo[num];
                    for (i = 0; i < num; i++)
                    {
                        // Elements lie back to back, so element i is at codeInfos + i *
                        // Marshal.SizeOf(VslbSingleCodeInfo).
                        LogisticsAPIStruct.VslbSingleCodeInfo single_Info = (LogisticsAPIStruct.VslbSingleCodeInfo)Marshal.PtrToStructure(codeInfo.codeInfos +
                                                                                i * Marshal.SizeOf(typeof(LogisticsAPIStruct.VslbSingleCodeInfo)),
                                                                                typeof(LogisticsAPIStruct.VslbSingleCodeInfo));

                        SingleCodeInfo temp = new SingleCodeInfo();
                        temp.Code = single_Info.szCodeStr;
                        // Only the exact string "1D" maps to Barcode; anything else, an empty type
                        // included, becomes Datacode.
                        temp.CodeTypeP = (single_Info.szTypeStr == "1D") ? SingleCodeInfo.CodeType.Barcode : SingleCodeInfo.CodeType.Datacode;
                        temp.Position = single_Info.szDireStr;
                        // Unlike AreaList, this outline has exactly pointNum points and is not
                        // closed by repeating the first.
                        temp.CodeArea = new Point[single_Info.szAreas.pointNum];
                        for (int j = 0; j < single_Info.szAreas.pointNum; j++)
                        {
                            temp.CodeArea[j] = new Point((int)single_Info.szAreas.szPoint[j].x, (int)single_Info.szAreas.szPoint[j].y);
                        }
                        this.CodesInfo[i] = temp;
                    }
                }
                else
                {
                    // A code info block without an element pointer is handled like having no block
                    // at all.
                    this.CodesInfo = new SingleCodeInfo[0];
                }
            }
            else
            {
                this.CodesInfo = new SingleCodeInfo[0];
            }
        }

        /// <summary>
        /// 相机标识, 用于区分各个相机的key, 2D相机的key为IP地址, 3D相机使用"3DKEY"
        /// </summary>
        public string CameraID
        {
            get
            {
                return this.cameraID;
            }
        }
        /// <summary>
        /// 最终输出结果
        /// </summary>
        public int OutputResult
        {
            get
            {
                // Read from the struct copy taken in the constructor, not through a pointer.
                return result.outputResult;
            }
        }

        /// <summary>
        /// 条码串列表
        /// </summary>
        public List<string> CodeList
        {
            get
            {
                return this.codeList;
            }
        }

        /// <summary>
        /// 条码绘制区域
        /// </summary>
        public List<Point[]> AreaList
        {
            get
            {
                return this.areaList;
            }
        }

        /// <summary>
        /// 读码结果的时间戳
        /// </summary>
        public long CodeTimeStamp
        {
            get
            {
                return result.codeTimeStamp;
            }
        }

        /// <summary>
        /// 重量结果, KG
        /// </summary>
        public Int32 Weight
        {
            get
            {
                // Comes from steadyWeight in the run result, apart from WeightData, which reads
                // the separate struct behind result.VslbWeightData.
                return result.steadyWeight;
            }
        }

        /// <summary>
        /// (详见SingleCodeInfo)
        /// </summary>
        public SingleCodeInfo[] CodesInfo
        {
            get;
            set;
        }

        /// <summary>
        /// (详见VslbVolumeInfo)
        /// </summary>
        public LogisticsAPIStruct.VslbVolumeInfo VolumeInfo
        {
            get
            {
                // Each call copies the struct again from native memory, so two reads can differ if
                // that memory changes; a zero pointer gives a zero-valued struct whose reserved
                // array is null.
                if (result.volumeInfo == IntPtr.Zero)
                {
                    return new LogisticsAPIStruct.VslbVolumeInfo();
                }
                else
                {
                    LogisticsAPIStruct.VslbVolumeInfo volInfo =
                        (LogisticsAPIStruct.VslbVolumeInfo)Marshal.PtrToStructure(result.volumeInfo, typeof(LogisticsAPIStruct.VslbVolumeInfo));
                    return volInfo;
                }
            }
        }
        /// <summary>
        /// 原始图像
        /// </summary>
        public LogisticsAPIStruct.VslbImage OriginalImage
        {
            get
            {
                return this.oriImage;
            }
        }

        /// <summary>
        /// 机贴运单图像
        /// </summary>
        public LogisticsAPIStruct.VslbImage WaybillImage
        {
            get
            {
                return this.wayImage;
            }
        }
        /// <summary>
        /// 耗时信息
        /// </summary>
        public LogisticsAPIStruct.BagTimeInfo Bag_TimeInfo
        {
            get
            {
                // Read through the pointer on every call, like VolumeInfo; without a pointer all
                // nine time fields are 0.
                if (result.bagTimeInfo != IntPtr.Zero)
                {
                    LogisticsAPIStruct.BagTimeInfo bagTimeInfo =
                        (LogisticsAPIStruct.BagTimeInfo)Marshal.PtrToStructure(result.bagTimeInfo, typeof(LogisticsAPIStruct.BagTimeInfo));
                    return bagTimeInfo;
                }
                else
                {
                    return new LogisticsAPIStruct.BagTimeInfo();
                }
            }
        }
        /// <summary>
        /// 读取重量结果
        /// </summary>
        public LogisticsAPIStruct.VslbWeightData WeightData
        {
            get
            {
                // Read through the pointer on every call as well; without a pointer GetInstance
                // supplies weight 0, an empty origData and flag false.
                if (result.VslbWeightData != IntPtr.Zero)
                {
                    LogisticsAPIStruct.VslbWeightData weightDataValue =
                        (LogisticsAPIStruct.VslbWeightData)Marshal.PtrToStructure(result.VslbWeightData, typeof(LogisticsAPIStruct.VslbWeightData));
                    return weightDataValue;
                }
                else
                {
                    return LogisticsAPIStruct.VslbWeightData.GetInstance();
                }
            }
        }
    }

    /// <summary>
    /// 单个码信息结构体
    /// </summary>
    public class SingleCodeInfo
    {
        /// <summary>
        /// 条码内容
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 码类型
        /// </summary>
        public CodeType CodeTypeP { get; set; }

        /// <summary>
        /// 方向
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// 码在原图中的位置
        /// </summary>
        public Point[] CodeArea { get; set; }

        /// <summary>
        /// 码类型
        /// </summary>
        public enum CodeType
        {
            /// <summary>
            /// 条码
            /// </summary>
            Barcode = 1,
            /// <summary>
            /// 2D码(包含datamatrix、QR)
            /// </summary>
            Datacode,
        };
    }
}
