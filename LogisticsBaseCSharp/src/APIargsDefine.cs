/*
 * Converts native result structures from a logistics vision library into managed event arguments
 * and plain holder classes. AllCameraCodeInfoArgs does all its work in its constructor. It walks a
 * contiguous native array of per-camera structs, follows each struct's pointers to areas, code
 * strings, images, per-code details and bag timing, and stores managed copies. IpcCombineInfoArgs
 * instead keeps the raw struct and marshals from its pointers again on every property read, so
 * nothing is cached. RealCodeInfoArgs, RealVolumeInfoArgs and RealWeightInfoArgs copy real-time
 * results field by field, and the remaining classes only hold values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;

namespace LogisticsBaseCSharp
{
    /// <summary>
    /// 区域内所有相机读码的解析
    /// </summary>
    public class AllCameraCodeInfoArgs : EventArgs
    {
        /// <summary>
        /// 解析单相机读码数据
        /// </summary>
        /// <param name="allCodeInfo"></param>
        public AllCameraCodeInfoArgs(LogisticsAPIStruct.AllCameraCodeInfo allCodeInfo)
        {
            // The element stride is the marshaled size of one camera struct, so camera i sits at
            // cameraCodeInfo + i * size; with a 200-byte struct, camera 2 starts 400 bytes in.
            int cameraObj_SIZE = Marshal.SizeOf(typeof(LogisticsAPIStruct.singleCameraCodeInfo));
            // When numCam is zero both camera lists stay empty, but the area-wide codes, bag time
            // and timestamp below are still read.
            for (int i = 0; i < allCodeInfo.numCam; i++)
            {
                LogisticsAPIStruct.singleCameraCodeInfo _fillRateInfo =
                                  (LogisticsAPIStruct.singleCameraCodeInfo)Marshal.PtrToStructure((IntPtr)allCodeInfo.cameraCodeInfo + i * cameraObj_SIZE,
                                  typeof(LogisticsAPIStruct.singleCameraCodeInfo));
                // The first pass only copies raw structs into CodeInfoList; the loop below turns
                // each one into a managed SingleCameraCodeInfo, in the same camera order.
                CodeInfoList.Add(_fillRateInfo);
            }
            foreach (LogisticsAPIStruct.singleCameraCodeInfo codeinfo in CodeInfoList)
            {
                SingleCameraCodeInfo newcodeinfo = new SingleCameraCodeInfo();
                newcodeinfo.AreaList = new List<Point[]>();
                // Reads the area array header from resultAreas; each of its areaNum areas becomes
                // one closed polyline in AreaList.
                LogisticsAPIStruct.VslbRectAreaArray arealist = (LogisticsAPIStruct.VslbRectAreaArray)Marshal.PtrToStructure((IntPtr)codeinfo.resultAreas, typeof(LogisticsAPIStruct.VslbRectAreaArray));
                for (int i = 0; i < (int)arealist.areaNum; i++)
                {
                    LogisticsAPIStruct.VslbRectArea area = arealist.szArea[i];
                    Point p0 = new Point((int)area.szPoint[0].x, (int)area.szPoint[0].y);
                    Point p1 = new Point((int)area.szPoint[1].x, (int)area.szPoint[1].y);
                    Point p2 = new Point((int)area.szPoint[2].x, (int)area.szPoint[2].y);
                    Point p3 = new Point((int)area.szPoint[3].x, (int)area.szPoint[3].y);
                    // p4 repeats corner 0 so the five points close the quadrilateral; corners
                    // (0,0),(10,0),(10,5),(0,5) give five points ending back at (0,0).
                    Point p4 = new Point((int)area.szPoint[0].x, (int)area.szPoint[0].y);
                    Point[] line = { p0, p1, p2, p3, p4 };
                    newcodeinfo.AreaList.Add(line);
                }
                newcodeinfo.CameraIP = codeinfo.cameraIP;
                newcodeinfo.Key = codeinfo.key;
                newcodeinfo.Reserved = codeinfo.reserved;
                newcodeinfo.OutputResult = codeinfo.outputResult;
                newcodeinfo.CodeTimeStamp = codeinfo.codeTimeStamp;
                newcodeinfo.CodeList = new List<string>();
                // Per-camera code strings come from a flat byte buffer; this CodeList is always a
                // list, empty when strNum is zero.
                LogisticsAPIStruct.VslbStringArray codelist = (LogisticsAPIStruct.VslbStringArray)Marshal.PtrToStructure((IntPtr)codeinfo.codes, typeof(LogisticsAPIStruct.VslbStringArray));
                for (ulong i = 0; i < ((ulong)codelist.strNum); i++)
                {
                    Byte[] bstr = new byte[256];   //此处使用的缓存为C#开辟，可根据实际需求使用C++的char[]
                    // Strings occupy fixed 256-byte slots in szStr, so string i starts at i * 256;
                    // the third string (i = 2) is copied from bytes 512 to 767.
                    Array.Copy(codelist.szStr, (int)i * 256, bstr, 0, 256);
                    newcodeinfo.CodeList.Add(LogisticsAPIStruct.GetString(bstr));
                }
                // Image pointers are optional; on a zero pointer OriginalImage, and WaybillImage
                // below, are simply not assigned.
                if (codeinfo.image != IntPtr.Zero)
                {
                    LogisticsAPIStruct.VslbImage ol_imggStruct = (LogisticsAPIStruct.VslbImage)Marshal.PtrToStructure((IntPtr)(codeinfo.image), typeof(LogisticsAPIStruct.VslbImage));
                    newcodeinfo.OriginalImage = ol_imggStruct;
                }
                if (codeinfo.waybillImage != IntPtr.Zero)
                {
                    LogisticsAPIStruct.VslbImage ol_imggStruct = (LogisticsAPIStruct.VslbImage)Marshal.PtrToStructure((IntPtr)(codeinfo.waybillImage), typeof(LogisticsAPIStruct.VslbImage));
                    newcodeinfo.WaybillImage = ol_imggStruct;
                }
                // CodesInfo is always assigned an array. It is empty when outCodeInfos or its
                // inner codeInfos pointer is zero, so callers can iterate it without a null check.
                if (codeinfo.outCodeInfos != IntPtr.Zero)
                {
                    LogisticsAPIStruct.VslbCodeInfo singleCodeInfos = (LogisticsAPIStruct.VslbCodeInfo)Marshal.PtrToStructure((IntPtr)(codeinfo.outCodeInfos), typeof(LogisticsAPIStruct.VslbCodeInfo));
                    if (singleCodeInfos.codeInfos != IntPtr.Zero)
                    {
                        // The array is sized by codeNum, so a codeNum of zero also yields an empty
                        // array.
                        newcodeinfo.CodesInfo = new SingleCodeInfo[singleCodeInfos.codeNum];
                        for (int i = 0; i < singleCodeInfos.codeNum; i++)
                        {
                            // Per-code structs are laid out contiguously, so the same
                            // pointer-plus-stride walk as for cameras reaches element i.
                            LogisticsAPIStruct.VslbSingleCodeInfo singleCodeInfo = (LogisticsAPIStruct.VslbSingleCodeInfo)Marshal.PtrToStructure((IntPtr)singleCodeInfos.codeInfos + i * Marshal.SizeOf(typeof(LogisticsAPIStruct.VslbSingleCodeInfo)), typeof(LogisticsAPIStruct.VslbSingleCodeInfo));
                            newcodeinfo.CodesInfo[i] = new SingleCodeInfo();
                            newcodeinfo.CodesInfo[i].Code = singleCodeInfo.szCodeStr;
                            // Only the exact type string "1D" maps to Barcode. Every other value,
                            // including an empty one, is classified as Datacode.
                            newcodeinfo.CodesInfo[i].CodeTypeP = singleCodeInfo.szTypeStr == "1D" ? SingleCodeInfo.CodeType.Barcode : SingleCodeInfo.CodeType.Datacode;
                            // The direction string is copied as-is into Position.
                            newcodeinfo.CodesInfo[i].Position = singleCodeInfo.szDireStr;
                            // Unlike AreaList, CodeArea takes its length from pointNum and is not
                            // closed by repeating the first point.
                            newcodeinfo.CodesInfo[i].CodeArea = new Point[singleCodeInfo.szAreas.pointNum];
                            for (int j = 0; j < (int)singleCodeInfo.szAreas.pointNum; j++)
                            {
                                newcodeinfo.CodesInfo[i].CodeArea[j] = new Point((int)singleCodeInfo.szAreas.szPoint[j].x, (int)singleCodeInfo.szAreas.szPoint[j].y);
                            }
                        }
                    }
                    else
                    {
                        newcodeinfo.CodesInfo = new SingleCodeInfo[0];

                    }
                }
                else
                {
                    newcodeinfo.CodesInfo = new SingleCodeInfo[0];
                }
                // When there is no bag timing, a freshly constructed BagTimeInfo is stored, so
                // this constructor always assigns Bag_TimeInfo for each camera.
                if (codeinfo.bagTimeInfo != IntPtr.Zero)
                {
                    newcodeinfo.Bag_TimeInfo=(LogisticsAPIStruct.BagTimeInfo)Marshal.PtrToStructure(codeinfo.bagTimeInfo, typeof(LogisticsAPIStruct.BagTimeInfo));
                }
                else
                {
                    newcodeinfo.Bag_TimeInfo = new LogisticsAPIStruct.BagTimeInfo();
                }
                // Adding in loop order keeps SingleCameraCodeInfoList aligned index-for-index with
                // the native camera array.
                this.SingleCameraCodeInfoList.Add(newcodeinfo);
            }
            // The area-wide codeList is created only when codes is non-zero; otherwise it stays
            // null and CodeList returns null. This differs from the per-camera CodeList, which is
            // always created.
            if (allCodeInfo.codes!=IntPtr.Zero)
            {
                LogisticsAPIStruct.VslbStringArray codelist = (LogisticsAPIStruct.VslbStringArray)Marshal.PtrToStructure((IntPtr)allCodeInfo.codes, typeof(LogisticsAPIStruct.VslbStringArray));
                codeList = new List<string>();
                for (ulong i = 0; i < ((ulong)codelist.strNum); i++)
                {
                    Byte[] bstr = new byte[256];   //此处使用的缓存为C#开辟，可根据实际需求使用C++的char[]
                    // Uses the same 256-byte slot layout as the per-camera strings: slot i begins
                    // at i * 256.
                    Array.Copy(codelist.szStr, (int)i * 256, bstr, 0, 256);
                    codeList.Add(LogisticsAPIStruct.GetString(bstr));
                }
            }
            
           
            // Area-level bag timing follows the same rule as per camera: a pointer is marshaled, a
            // zero pointer gives a new default BagTimeInfo.
            if (allCodeInfo.bagTimeInfo!=IntPtr.Zero)
            {
                this.Bag_TimeInfo = (LogisticsAPIStruct.BagTimeInfo)Marshal.PtrToStructure(allCodeInfo.bagTimeInfo, typeof(LogisticsAPIStruct.BagTimeInfo));
            }
            else
            {
                this.Bag_TimeInfo = new LogisticsAPIStruct.BagTimeInfo();
            }
            // CodeTimeStamp is copied directly from the native struct with no conversion.
            this.CodeTimeStamp = allCodeInfo.codeTimeStamp;
        }
        /// <summary>
        /// 单相机读码解析数组
        /// </summary>
        private List<LogisticsAPIStruct.singleCameraCodeInfo> CodeInfoList = new List<LogisticsAPIStruct.singleCameraCodeInfo>();
        /// <summary>
        /// 单相机读码解析数组
        /// </summary>
        private List<SingleCameraCodeInfo> singleCameraCodeInfoList = new List<SingleCameraCodeInfo>();


        /// <summary>
        /// 相机读码数组
        /// </summary>
        public List<SingleCameraCodeInfo> SingleCameraCodeInfoList { get { return this.singleCameraCodeInfoList; } }
        /// <summary>
        /// Backing field for CodeList; it is left null unless the constructor found a non-zero
        /// codes pointer.
        /// </summary>
        private List<string> codeList;

        /// <summary>
        /// Returns the live list instance, so changes made by callers are visible through later
        /// reads.
        /// </summary>
        public List<string> CodeList
        {
            get { return codeList; }
        }
        /// <summary>
        /// 所有读码时间戳
        /// </summary>
        public long CodeTimeStamp { get; private set; }

        /// <summary>
        /// Set only in the constructor, where every path assigns it.
        /// </summary>
        public LogisticsAPIStruct.BagTimeInfo Bag_TimeInfo { get; private set; }
    }

    /// <summary>
    /// 相机合图回调参数
    /// </summary>
    public class IpcCombineInfoArgs : EventArgs
    {
        /// <summary>
        /// Holds the native struct as received; every getter below dereferences its pointers again
        /// at read time.
        /// </summary>
        private LogisticsAPIStruct.VslbIpcCombineInfo result;

        public IpcCombineInfoArgs(LogisticsAPIStruct.VslbIpcCombineInfo ipcCombineInfo)
        {
            this.result = ipcCombineInfo;
        }
        /// <summary>
        /// 透传信息字段内容
        /// </summary>
        public string PicInfo { get{ return result.picInfo; } }

        /// <summary>
        /// 合图时间戳
        /// </summary>
        public long PackageTimeStamp { get { return result.packageTimeStamp; } }

        /// <summary>
        /// 单面条码抠图图像
        /// </summary>
        public LogisticsAPIStruct.VslbImage barcodeMattingImage { get {
                // Each read marshals a new VslbImage copy from barcodeMattingImage; repeated reads
                // repeat the work.
                LogisticsAPIStruct.VslbImage vslb_img = (LogisticsAPIStruct.VslbImage)Marshal.PtrToStructure(result.barcodeMattingImage, typeof(LogisticsAPIStruct.VslbImage));
                return vslb_img;
} }

        /// <summary>
        /// 单面图像/重建拼接图
        /// </summary>
        public LogisticsAPIStruct.VslbImage ipcImage { get {
                // Same per-read marshaling as the matting image, taken from the ipcImage pointer.
                LogisticsAPIStruct.VslbImage vslb_img = (LogisticsAPIStruct.VslbImage)Marshal.PtrToStructure(result.ipcImage, typeof(LogisticsAPIStruct.VslbImage));
                return vslb_img;
            } }

        /// <summary>
        /// 合成大图的图像信息
        /// </summary>
        public LogisticsAPIStruct.VslbImage combineImage { get {
                // Same per-read marshaling, taken from the combineImage pointer.
                LogisticsAPIStruct.VslbImage vslb_img = (LogisticsAPIStruct.VslbImage)Marshal.PtrToStructure(result.combineImage, typeof(LogisticsAPIStruct.VslbImage));
                return vslb_img;
            } }

        /// <summary>
        /// 包裹区域的四个点坐标集合
        /// </summary>
        public List<Point[]> packageAreaList
        {
            get
            {
                // A new list is built on every read, so two reads return distinct list objects
                // with equal contents.
                List<Point[]> AreaList = new List<Point[]>();
                    // The package areas are converted exactly as AreaList is in
                    // AllCameraCodeInfoArgs: areaNum areas, each giving five points.
                    LogisticsAPIStruct.VslbRectAreaArray arealist = (LogisticsAPIStruct.VslbRectAreaArray)Marshal.PtrToStructure((IntPtr)(result.packageAreas), typeof(LogisticsAPIStruct.VslbRectAreaArray));
                    for (int i = 0; i < (int)arealist.areaNum; i++)
                    {
                        LogisticsAPIStruct.VslbRectArea area = arealist.szArea[i];
                        Point p0 = new Point((int)area.szPoint[0].x, (int)area.szPoint[0].y);
                        Point p1 = new Point((int)area.szPoint[1].x, (int)area.szPoint[1].y);
                        Point p2 = new Point((int)area.szPoint[2].x, (int)area.szPoint[2].y);
                        Point p3 = new Point((int)area.szPoint[3].x, (int)area.szPoint[3].y);
                        // Repeats corner 0 to close the outline, giving five points per area.
                        Point p4 = new Point((int)area.szPoint[0].x, (int)area.szPoint[0].y);
                        Point[] line = { p0, p1, p2, p3, p4 };
                        AreaList.Add(line);
                    }
                return AreaList;
            }
        }

        /// <summary>
        /// 质检员key
        /// </summary>
        public string key { get { return Marshal.PtrToStringAnsi(result.keyInfo); } }

        /// <summary>
        /// The constructor does not fill Reserved; it holds only what a caller sets.
        /// </summary>
        public string Reserved { get; set; }
    }


    /// <summary>
    /// 实时错误信息
    /// </summary>
    public class RealErrorInfo : EventArgs
    {
        /// <summary>
        /// 时间戳
        /// </summary>
        public long timeStamp { get; set; }
        /// <summary>
        /// 错误类型
        /// </summary>
        public string errorType{ get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string errorContent { get; set; }
    }


    /// <summary>
    /// 相机信息
    /// </summary>
    public class CameraInfo
    {
        /// <summary>
        /// 相机内置ID
        /// </summary>
        public string camDevID;
        /// <summary>
        /// 相机型号名称
        /// </summary>
        public string camDevModelName;
        /// <summary>
        /// 相机序列号
        /// </summary>
        public string camDevSerialNumber;
        /// <summary>
        /// 相机制造商名称
        /// </summary>
        public string camDevVendor;
        /// <summary>
        /// 相机固件版本
        /// </summary>
        public string camDevFirewareVersion;
        /// <summary>
        /// 相机特殊信息
        /// </summary>
        public string camDevExtraInfo;
    }
    /// <summary>
    /// Holds camera identity and an online flag; it has no behavior of its own.
    /// </summary>
    public class CameraTags
    {
        /// <summary>
        /// camKey，相机唯一ID
        /// </summary>
        public string key { get; set; }
        /// <summary>
        /// 相机用户自定义ID
        /// </summary>
        public string deviceUserID { get; set; }
        /// <summary>
        /// 相机在线状态 true为在线 false为离线
        /// </summary>
        public bool isOnline { get; set; }

    }

    /// <summary>
    /// Filled by RealCodeInfoArgs from the native camera info struct: Ip from cameraIP, Id from
    /// cameraID, Sn from cameraSN.
    /// </summary>
    public class ReadCodeCamInfo
    {
        /// <summary>
        /// 相机IP地址
        /// </summary>
        public string Ip { get; set; }
        /// <summary>
        /// 相机可自定义ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 相机SN号
        /// </summary>
        public string Sn { get; set; }
    }
    /// <summary>
    /// 码盘信息
    /// </summary>
    public class CodeInfo
    {
        /// <summary>
        /// 码盘内容
        /// </summary>
        public String code;
        /// <summary>
        /// 码盘类型
        /// </summary>
        public String type;
        /// <summary>
        /// 码盘区域
        /// </summary>
        public PointF[] area { get; set; }
    }

    /// <summary>
    /// 实时读码返回参数
    /// </summary>
    public class RealCodeInfoArgs : EventArgs
    {
        /// <summary>
        /// 原图数据
        /// </summary>
        public LogisticsAPIStruct.VslbImage Image { get; set; }
        /// <summary>
        /// 相机信息
        /// </summary>
        public ReadCodeCamInfo cameraInfo = new ReadCodeCamInfo();
        /// <summary>
        /// 码盘信息
        /// </summary>
        public List<CodeInfo> codeList = new List<CodeInfo>();
        /// <summary>
        /// 读码时间点
        /// </summary>
        public long timeCodeTup;
        /// <summary>
        /// 解码时间点
        /// </summary>
        public long timeCodeTdown;
        /// <summary>
        /// 解析时间点
        /// </summary>
        public long timeCodeParse;
        /// <summary>
        /// 装载时间点
        /// </summary>
        public long timeFrameSend;
        /// <summary>
        /// 图片解析时间点
        /// </summary>
        public long timeFrameGet;

        /// <summary>
        /// Marshals three pointers from the native struct in turn (camera info, image header, code
        /// list), then copies five timestamps.
        /// </summary>
        public RealCodeInfoArgs(LogisticsAPIStruct.VslbReadCodeInfo readCodeInfo)
        {
            LogisticsAPIStruct.VslbReadCodeCameraInfo rccamerainfo = (LogisticsAPIStruct.VslbReadCodeCameraInfo)Marshal.PtrToStructure(readCodeInfo.cameraInfo, typeof(LogisticsAPIStruct.VslbReadCodeCameraInfo));
            cameraInfo.Ip = rccamerainfo.cameraIP;
            cameraInfo.Id = rccamerainfo.cameraID;
            cameraInfo.Sn = rccamerainfo.cameraSN;
            // Image receives a marshaled copy of the image header pointed to by codeImage.
            Image = (LogisticsAPIStruct.VslbImage)Marshal.PtrToStructure(readCodeInfo.codeImage, typeof(LogisticsAPIStruct.VslbImage));
            LogisticsAPIStruct.VslbCodeInfo singleCodeInfos = (LogisticsAPIStruct.VslbCodeInfo)Marshal.PtrToStructure(readCodeInfo.codeInfo, typeof(LogisticsAPIStruct.VslbCodeInfo));
            // Walks codeNum contiguous per-code structs; a codeNum of zero leaves codeList empty.
            for (int i = 0; i<singleCodeInfos.codeNum; i++)
            { 
                LogisticsAPIStruct.VslbSingleCodeInfo singleCodeInfo = (LogisticsAPIStruct.VslbSingleCodeInfo)Marshal.PtrToStructure((IntPtr)singleCodeInfos.codeInfos + i * Marshal.SizeOf(typeof(LogisticsAPIStruct.VslbSingleCodeInfo)), typeof(LogisticsAPIStruct.VslbSingleCodeInfo));
                CodeInfo tempCodeInfo = new CodeInfo();
                // The type string is kept raw here, with no Barcode/Datacode mapping as in
                // AllCameraCodeInfoArgs.
                tempCodeInfo.type = singleCodeInfo.szTypeStr;
                tempCodeInfo.code = singleCodeInfo.szCodeStr;
                // Each area always gets exactly four points, whatever szAreas.pointNum says. It
                // keeps float precision and is not closed, unlike CodeArea, which uses pointNum
                // and int points.
                tempCodeInfo.area = new PointF[4];
                for(int j=0;j<4;j++)
                {
                    tempCodeInfo.area[j].X = (float)singleCodeInfo.szAreas.szPoint[j].x;
                    tempCodeInfo.area[j].Y = (float)singleCodeInfo.szAreas.szPoint[j].y;
                }
                codeList.Add(tempCodeInfo);
            }

            // The five pipeline timestamps are copied unchanged; no durations are computed from
            // them.
            timeCodeTup = readCodeInfo.timeCodeTup;
            timeCodeTdown = readCodeInfo.timeCodeTdown;
            timeCodeParse = readCodeInfo.timeCodeParse;
            timeFrameSend = readCodeInfo.timeFrameSend;
            timeFrameGet = readCodeInfo.timeFrameGet;
        }

    }
    /// <summary>
    /// 实时体积返回类
    /// </summary>
    public class RealVolumeInfoArgs : EventArgs
    {
        /// <summary>
        /// 包裹体积
        /// </summary>
        public double volume;
        /// <summary>
        /// 长
        /// </summary>
        public double length;
        /// <summary>
        /// 宽
        /// </summary>
        public double width;
        /// <summary>
        /// 高
        /// </summary>
        public double height;
        /// <summary>
        /// 体积时间点
        /// </summary>
        public long timeVolume;

        /// <summary>
        /// Copies the volume and the three dimensions directly, with no unit conversion.
        /// </summary>
        public RealVolumeInfoArgs(LogisticsAPIStruct.VslbVolumeInfo volumeInfo)
        {
            this.volume = volumeInfo.volume;
            this.length = volumeInfo.length;
            this.width = volumeInfo.width;
            this.height = volumeInfo.height;
            // The native volTimeStamp field becomes timeVolume.
            this.timeVolume = volumeInfo.volTimeStamp;

        }
    }
    /// <summary>
    /// 实时重量返回类
    /// </summary>
    public class RealWeightInfoArgs : EventArgs
    {
        /// <summary>
        /// 包裹重量
        /// </summary>
        public int weight;

        /// <summary>
        /// The weight is stored exactly as passed, with no scaling.
        /// </summary>
        public RealWeightInfoArgs(int vsWeight)
        {
            this.weight = vsWeight;
        }
    }

    /// <summary>
    /// A plain holder; nothing in this code sets or reads cameraInfo or type.
    /// </summary>
    public class workCameraInfo
    {
        public string cameraInfo { get; set; }
        public int type;
    }



}
