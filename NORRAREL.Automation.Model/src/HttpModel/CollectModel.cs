namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 分拨集包请求体
    /// </summary>
    public class CollectRequest
    {
        /// <summary>
        /// MAC地址
        /// </summary>

        public string mac { get; set; }

        /// <summary>
        /// 交寄类型
        /// </summary>
        public int aviType { get; set; }

        /// <summary>
        /// 职务
        /// </summary>
        public int trace { get; set; }

        /// <summary>
        /// 是否首次上传
        /// </summary>
        public int isFirstTransfer { get; set; }

        /// <summary>
        /// 子母件类型
        /// </summary>
        public string mty { get; set; }

        /// <summary>
        /// 操作记录
        /// </summary>
        public CollectOpRecordRequest opRecord;
    }

    /// <summary>
    /// 分拨集包操作记录
    /// </summary>
    public class CollectOpRecordRequest
    {
        /// <summary>
        /// 运单号
        /// </summary>
        public string waybillNo { get; set; }

        /// <summary>
        /// 操作终端
        /// </summary>
        public string createTerminal { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public long createTime { get; set; }

        /// <summary>
        /// 空
        /// </summary>
        public string desOrgCode { get; set; }

        /// <summary>
        /// 宽
        /// </summary>
        public string pkgWidth { get; set; }

        /// <summary>
        /// 长
        /// </summary>
        public string pkgLength { get; set; }

        /// <summary>
        /// 高
        /// </summary>
        public string pkgHeight { get; set; }

        /// <summary>
        /// 称重
        /// </summary>
        public string weighWeight { get; set; }

        /// <summary>
        /// 大头笔
        /// </summary>
        public string daTouBi { get; set; }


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
        /// 扩展字段
        /// </summary>
        public string extend4 { get; set; }

        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend5 { get; set; }

        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extend6 { get; set; }

        /// <summary>
        /// 揽件时间
        /// </summary>
        public string takingEffectiveTime { get; set; }


        /// <summary>
        /// 揽收员工工号
        /// </summary>
        public string takingEmployeeCode { get; set; }

        /// <summary>
        /// 寄件员工姓名
        /// </summary>
        public string employeeName { get; set; }

        /// <summary>
        /// 揽收客户编码
        /// </summary>
        public string takingCustomerCode { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string customerName { get; set; }

        /// <summary>
        /// 班次
        /// </summary>
        public string frequency { get; set; }
    }

    /// <summary>
    /// 分拨集包响应体
    /// </summary>
    public class CollectResponse
    {
        /// <summary>
        /// 服务器时间
        /// </summary>
        public long serverTime { get; set; }

        /// <summary>
        /// 操作记录
        /// </summary>
        public CollectOpRecordResponse opRecord { get; set; }
    }

    /// <summary>
    /// 分拨集包操作记录
    /// </summary>
    public class CollectOpRecordResponse
    {
        /// <summary>
        /// 轨道
        /// </summary>
        public string soundsFloor;

        /// <summary>
        /// 运单号
        /// </summary>
        public string waybillNo;
    }
}
