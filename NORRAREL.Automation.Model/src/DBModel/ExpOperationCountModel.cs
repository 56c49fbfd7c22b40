namespace NORRAREL.Automation.Model.DBModel
{
    /// <summary>
    /// ExpOperationCountModel
    /// </summary>
    public class ExpOperationCountModel
    {
        /// <summary>
        /// 主键
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 运单号
        /// </summary> 
        public string WaybillNo { get; set; }

        /// <summary>
        /// opCode
        /// </summary> 
        public int? OpCode { get; set; }

        /// <summary>
        /// 请求内容
        /// </summary> 
        public string Request { get; set; }

        /// <summary>
        /// 响应内容
        /// </summary> 
        public string Response { get; set; }

        /// <summary>
        /// 状态
        /// </summary> 
        public int? Status { get; set; }


        /// <summary>
        /// 修改时间
        /// </summary> 
        public string ModifyTime { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary> 
        public string CreateTime { get; set; }


        /// <summary>
        /// DeviceType and the EXTEND columns carry no fixed meaning in this model; their content is
        /// set by whoever writes the row.
        /// </summary>
        public string DeviceType { get; set; }
        public string EXTEND1 { get; set; }
        public string EXTEND2 { get; set; }
        public string EXTEND3 { get; set; }
        public string EXTEND4 { get; set; }
        public string EXTEND5 { get; set; }
        public string EXTEND6 { get; set; }

    }
}
