using System.Collections.Generic;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Device status upload. dwsInfo and weightStatus are opaque strings. camList is null unless
    /// set, and is then written as JSON null.
    /// </summary>
    public class TransferDwsInfoRequest
    {
        /// <summary>
        /// 设备相关的信息
        /// </summary>
        public string dwsInfo { get; set; }
        /// <summary>
        /// 重量情况
        /// </summary>
        public string weightStatus { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend1 { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend2 { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend3 { get; set; }
        /// <summary>
        /// 相机信息组
        /// </summary>
        public List<TransferDwsInfoCameInfoRequest> camList { get; set; }
    }

    /// <summary>
    /// Status of a single camera. All values are strings.
    /// </summary>
    public class TransferDwsInfoCameInfoRequest
    {
        /// <summary>
        /// 设备MAC地址
        /// </summary>
        public string camMac { get; set; }
        /// <summary>
        /// 相机模式
        /// </summary>
        public string camMode { get; set; }
        /// <summary>
        /// 相机编号
        /// </summary>
        public string camNo { get; set; }
        /// <summary>
        /// 相机状态
        /// </summary>
        public string camStatus { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend1 { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend2 { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend3 { get; set; }
    }
}
