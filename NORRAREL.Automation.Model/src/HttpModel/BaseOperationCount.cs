namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 业务计数
    /// </summary>
    public class BaseOperationCountEntity
    {
        /// <summary>
        /// Key that pairs a queued count request with its record.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// The counted request itself, stored with its ID.
        /// </summary>
        public BaseOperationCountRequest request { get; set; }
    }

    /// <summary>
    /// One operation-count report. opCode, expType and optTime are non-null, so unset values send
    /// 0. That is not -1, which the expType comment gives as the code for mapping the type from the
    /// outlet's device.
    /// </summary>
    public class BaseOperationCountRequest
    {

        /// <summary>
        /// 设备MAC地址
        /// </summary>
        public string compMac { get; set; }

        /// <summary>
        /// 设备IP地址
        /// </summary>
        public string compIP { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public string devType { get; set; }

        /// <summary>
        /// 工号
        /// </summary>
        public string userCode { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// 操作码
        /// </summary>
        public int opCode { get; set; }

        /// <summary>
        /// Waybill number of the counted item.
        /// </summary>
        public string waybillNo { get; set; }
        /// <summary>
        /// 笼车号
        /// </summary>
        public string containerNo { get; set; }

        /// <summary>
        /// 操作网点编码（分部编码）
        /// </summary>
        public string orgCode { get; set; }

        /// <summary>
        /// 操作网点名称
        /// </summary>
        public string orgName { get; set; }

        /// <summary>
        /// 前站组织编码
        /// </summary>
        public string prevOrgCode { get; set; }

        /// <summary>
        /// 下一站编码
        /// </summary>
        public string nextOrgCode { get; set; }

        /// <summary>
        /// 目的组织编码
        /// </summary>
        public string destOrgCode { get; set; }

        /// <summary>
        /// 格口所属分部的编码
        /// </summary>
        public string latticeOrgCode { get; set; }

        /// <summary>
        /// 格口所属分部的名称
        /// </summary>
        public string latticeOrgName { get; set; }

        /// <summary>
        /// 面单大头笔（分拔中心）
        /// </summary>
        public string datoubi { get; set; }

        /// <summary>
        /// 格口第三段编码
        /// </summary>
        public string latticeThreeCode { get; set; }

        /// <summary>
        /// 来源组织编码
        /// </summary>
        public string sourceOrgCode { get; set; }

        /// <summary>
        /// 内外件标志
        /// </summary>
        public string ioType { get; set; }

        /// <summary>
        /// 快件类型 -1根据网点设备映射;1标件;2文件;4大包;9其他;16大件;32超大件
        /// </summary>
        public int expType { get; set; }

        /// <summary>
        /// 操作区域
        /// </summary>
        public string optArea { get; set; }

        /// <summary>
        /// 格口号
        /// </summary>
        public string latticeNo { get; set; }

        /// <summary>
        /// 生效类型 预警类的比如总公司要进行积压处理
        /// </summary>
        public string effectiveTypeCode { get; set; }

        /// <summary>
        /// 体积
        /// </summary>
        public string volume { get; set; }

        /// <summary>
        /// 实际称重重量
        /// </summary>
        public string weighWeight { get; set; }


        /// <summary>
        /// 预估重
        /// </summary>
        public string inputWeight { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public long optTime { get; set; }

        /// <summary>
        /// 备用字段
        /// </summary>
        public string extend1 { get; set; }

        /// <summary>
        /// Reserved extension fields, like extend1.
        /// </summary>
        public string extend2 { get; set; }

        public string extend3 { get; set; }

        public string extend4 { get; set; }

        public string extend5 { get; set; }





    }
}
