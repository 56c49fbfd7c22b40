using System.Collections.Generic;
using System.Drawing;

namespace LogisticsBaseCSharp
{
    /// <summary>
    /// 回调单相机码结果数据返回
    /// </summary>
    public class SingleCameraCodeInfo
    {
        /// 原始图片
        public LogisticsAPIStruct.VslbImage OriginalImage { get; set; }

        /// 机贴运单图
        public LogisticsAPIStruct.VslbImage WaybillImage { get; set; }

        /// 最终输出结果
        public int OutputResult { get; set; }

        /// 条码列表
        public List<string> CodeList { get; set; }

        /// 码区域
        public List<Point[]> AreaList { get; set; }

        /// 读码结果的时间戳
        public long CodeTimeStamp { get; set; }

        /// 相机key，2D相机为IP字符串
        public string Key { get; set; }

        /// 相机IP
        public string CameraIP { get; set; }

        /// 单码信息
        public SingleCodeInfo[] CodesInfo { get; set; }

        /// 耗时信息
        public LogisticsAPIStruct.BagTimeInfo Bag_TimeInfo { get; set; }

        /// 预留字段
        public string Reserved { get; set; }


    }
}
