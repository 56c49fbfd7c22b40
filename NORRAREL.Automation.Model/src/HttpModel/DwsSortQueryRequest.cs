/*
 * Describes a sort-measurement query sent for one waybill as plain strings, with no logic. Only
 * the first six members carry notes.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 分拣测量明细请求
    /// </summary>
    public class DwsSortQueryRequest
    {        

        /// <summary>
        /// 0：自动分拣1：手工分拣
        /// </summary>
        public string autoMode { get; set; }

        /// <summary>
        /// 运单号
        /// </summary>
        public string wayBillNo { get; set; }

        /// <summary>
        /// 设备唯一编码
        /// </summary>
        public string mac { get; set; }

        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string extend1 { get; set; }

        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string extend2 { get; set; }

        /// <summary>
        /// 扩展字段3
        /// </summary>
        public string extend3 { get; set; }

        /// <summary>
        /// This and the following properties have no notes. Their meaning comes from whatever
        /// service reads them.
        /// </summary>
        public string optFlag { get; set; }

        public string inOutFlag { get; set; }

        public string containerNo { get; set; }

        public string validateRepeat { get; set; }//快件明细查询是否查重
        
        /// <summary>
        /// timeout is a string rather than a number or TimeSpan, so this type applies no unit and
        /// does no parsing.
        /// </summary>
        public string timeout { get; set; }

        /// <summary>
        /// clientTime is also a string, so its format is left to whoever fills it.
        /// </summary>
        public string clientTime { get; set; }

        public string createUserCode { get; set; }

        public string createUserName { get; set; }

        /// <summary>
        /// reTransmit is a string flag, so no true or false values are enforced here.
        /// </summary>
        public string reTransmit { get; set; }

        public string destOrgCode { get; set; }
    }
}
