/*
 * Queue item for one waybill check. It carries the raw request, the op code, the waybill and its
 * routing fields, and a CallBack delegate that takes an ExpWayBillCheckCallBackEntity. That
 * callback entity points back to this item through its Request property, so the two travel
 * together.
 */
using System;
using NORRAREL.Automation.Model.HttpModel;

namespace NORRAREL.Automation.Model.BusinessModel
{
    /// <summary>
    /// ExpWayBillCheckQueueEntity
    /// </summary>
    public class ExpWayBillCheckQueueEntity
    {
        /// <summary>
        /// Request is typed object, so any payload fits here and a reader has to cast it back to
        /// its real type.
        /// </summary>
        public object Request { get; set; }

        /// <summary>
        /// OpCodeEnum gives several names to the same number, e.g. Loading, GetOn and aboard all
        /// equal 131, so comparisons go by value.
        /// </summary>
        public OpCodeEnum OpCode { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// 运单号
        /// </summary>
        public string WaybillNo { get; set; }

        public string devType { get; set; }

        /// <summary>
        /// 是否为包牌
        /// </summary>
        public bool bIsPackageCode { get; set; }

        public string latticeNo { get; set; }

        /// <summary>
        /// 大头笔
        /// </summary>
        public string daTouBi { get; set; }

        /// <summary>
        /// 目的地
        /// </summary>
        public string destOrgCode { get; set; }

        public string latticeOrgCode { get; set; }

        public string latticeOrgName { get; set; }

        public string latticeThreeCode { get; set; }

        /// <summary>
        /// 始发地
        /// </summary>
        public string sourceOrgCode { get; set; }

        /// <summary>
        /// 通缉件类型
        /// </summary>
        public string isWantedCode { get; set; }

        /// <summary>
        /// 查验协议类型：1自动化查验，2抓拍图片识别
        /// </summary>
        public string protocolType{ get; set; }
        
        /// <summary>
        /// 查验回调
        /// </summary>
        public Action<ExpWayBillCheckCallBackEntity> CallBack { get; set; }
    }
}
