using System;
using System.Collections.Generic;

namespace SyriVo
{
    /// <summary>
    /// 相机图像
    /// </summary>
    public class ImageModel
    {
        public string CameraName { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public byte[] ImageData { get; set; }
        public ImageType Type { get; set; }
        /// <summary>
        /// 有没有码 2代表有码 1代表无码
        /// </summary>
        public int HasCode { get; set; }
        /// <summary>
        /// PackId is uint here and on GW_DelayImageModel but int on GW_ReadCodeModel. Casting
        /// between them wraps values above int.MaxValue.
        /// </summary>
        public uint PackId { get; set; }
        public uint FrameId { get; set; }
        public string Id { get; set; }
        public string ImageOriginalName { get; set; }
        /// <summary>
        /// Starts as an empty list, so results can be added without a null check.
        /// </summary>
        public List<ReadCodeModel> ReadCodeDetails { get; set; } = new List<ReadCodeModel>();
    }

    /// <summary>
    /// 单个相机的识别结果
    /// </summary>
    public class RecognitionRateData
    {
        public string CameraName { get; set; }
        public ReadCodeResult Result { get; set; }
    }

    /// <summary>
    /// 单个条码及其四个角点
    /// </summary>
    public class ReadCodeModel
    {
        public string Code { get; set; }
        public int CodeType { get; set; }
        public int Point1_x { get; set; }
        public int Point1_y { get; set; }
        public int Point2_x { get; set; }
        public int Point2_y { get; set; }
        public int Point3_x { get; set; }
        public int Point3_y { get; set; }
        public int Point4_x { get; set; }
        public int Point4_y { get; set; }
    }

    /// <summary>
    /// 包裹读码结果
    /// </summary>
    public class GW_ReadCodeModel
    {
        public VolumeResult VolumeResult { get; set; }
        public int WeightPackageId { get; set; }
        public double Weight { get; set; }
        public int WeightDeviceState { get; set; }
        public string[] Barcode { get; set; }
        public int[] BarcodeType { get; set; }
        public string[] CameraNames { get; set; }
        public List<ImageModel> ImageList { get; set; }
        public ImageModel PanoramaImageInfo { get; set; }
        public int PackId { get; set; }
        public int ShelterPack { get; set; }
        public string PackResult { get; set; }
        public DateTime TriggerTime { get; set; }
    }

    public class GW_ReadCodeModel_V1
    {
    }

    /// <summary>
    /// 包裹读码结果（带全部图像、车号、车距和每个条码的位置）
    /// </summary>
    public class GW_ReadCodeResultModel : GW_ReadCodeModel
    {
        public uint CarId { get; set; }
        public int Distance_Left { get; set; }
        public int Distance_Right { get; set; }
        /// <summary>
        /// Package-level list, separate from the ReadCodeDetails on each ImageModel.
        /// </summary>
        public List<ReadCodeModel> ReadCodeDetails { get; set; } = new List<ReadCodeModel>();
        public ImageModel SelectedImage { get; set; }
    }

    /// <summary>
    /// 读码延迟图像
    /// </summary>
    public class GW_DelayImageModel
    {
        public uint PackId { get; set; }
        public string TriggerTimespan { get; set; }
        public ImageModel DelayImage { get; set; }
    }

    /// <summary>
    /// 包裹打包结果
    /// </summary>
    public class Gw_PackUnitModel
    {
        /// <summary>
        /// Id is a char array, not a string. Compare with new string(Id), because arrays compare by
        /// reference.
        /// </summary>
        public char[] Id { get; set; }
        /// <summary>
        /// 相机名称，该相机读到的条码（逗号分隔）
        /// </summary>
        public List<Tuple<string, string>> CodesInfo { get; set; } = new List<Tuple<string, string>>();
        public string SendBarcodeString { get; set; }
        public string PackResult { get; set; }
        public string ShowBarcode { get; set; }
        public ImageModel Image { get; set; }
    }

    public class ImageCallBackConfig
    {
    }

    /// <summary>
    /// 读码系统配置
    /// </summary>
    public class BarcodeSdkConfigCSharp
    {
        public int ICamWaitTime { get; set; }
        public int ICamMaxFrames { get; set; }
        public int ICamFrameRate { get; set; }
        public int PanoramaTriggerMode { get; set; }
        public int PanoramaReceiveTime { get; set; }
        public int MisJudgeTime { get; set; }
        public int WaitBarcodeTime { get; set; }
        public bool UseMrFileter { get; set; }
        public int SDSMaxWaitBarcodeTime { get; set; }
        public bool UseCarNumberBinding { get; set; }
        public int CarNumberTimeOffset { get; set; }
        public uint DefaultCarNumber { get; set; }
        public int CompareWithLastPackageTimeInterval { get; set; }
        public string AllCameraNames { get; set; }
        public string FilterCameraList { get; set; }
        public string LineCameraVelocityDelayTable { get; set; }
    }

    /// <summary>
    /// 条码规则（最多10条）
    /// </summary>
    public class BarcodeSdkCodeRulesCSharp
    {
        /// <summary>
        /// Unlike the other lists in this file, Rules starts as null. Nothing here limits the
        /// count, and Barcode_SetBarcodeRules takes BarcodeSdkCodeRulesCpp.
        /// </summary>
        public List<BarcodeSdkRegexModelCSharp> Rules { get; set; }
    }

    public class BarcodeSdkRegexModelCSharp
    {
        public string RegexString { get; set; }
        public bool IsWhiteList { get; set; }
        public int CodeType { get; set; }
    }
}
