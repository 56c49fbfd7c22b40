namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Wider reply to the sort query: adds organisation name, direction, sound floor, upload and
    /// intercept flags and more extension fields.
    /// </summary>
    public class DwsSortQueryResponseNew
    {
        /// <summary>
        /// 运单号
        /// </summary>
        public string WAYBILL_NO { get; set; }

        /// <summary>
        /// 扫描网点
        /// </summary>
        public string ORG_CODE { get; set; }

        /// <summary>
        /// Fields without summaries are still bound by name from the reply.
        /// </summary>
        public string ORG_NAME { get; set; }

        public string IN_OUT_FLAG { get; set; }

        /// <summary>
        /// 对应-集包口 保留
        /// </summary>
        public string TYPE { get; set; }

        /// <summary>
        /// 下一目的地
        /// </summary>
        public string LINE { get; set; }

        /// <summary>
        /// PDA配置的网点名称
        /// </summary>
        public string PDA_NO { get; set; }

        /// <summary>
        /// 目的中心
        /// </summary>
        public string DEST_CENTER { get; set; }

        /// <summary>
        /// 目的分部
        /// </summary>
        public string DEST_ORG { get; set; }

        /// <summary>
        /// 大投比
        /// </summary>
        public string DA_TOU_BI { get; set; }

        /// <summary>
        /// 重量
        /// </summary>
        public string WIGHT { get; set; }

        /// <summary>
        /// 操作员工号
        /// </summary>
        public string EMPLOYEE_NO { get; set; }

        /// <summary>
        /// 客户编码
        /// </summary>
        public string CUSTOMER_NO { get; set; }

        /// <summary>
        /// 轨迹预警
        /// </summary>
        public string trace { get; set; }

        /// <summary>
        /// 扫描类型 保留
        /// </summary>
        public string OP_CODE { get; set; }

        /// <summary>
        /// 设备信息 保留
        /// </summary>
        public string DEV_INFO { get; set; }

        /// <summary>
        /// 格口号(网点标准化改版前格口号与冗余口）
        /// </summary>
        public string LATTICE_NO { get; set; }

        /// <summary>
        /// 音响器编号
        /// </summary>
        public string SOUND_FLOOR_NO { get; set; }

        /// <summary>
        /// Returned as text, so any time arithmetic needs parsing first.
        /// </summary>
        public string CURRENT_TIME { get; set; }

        /// <summary>
        /// The flags here are kept as strings; compare their values as text, not as booleans.
        /// </summary>
        public string UPLOAD_OPT_FLAG { get; set; }

        public string UPLOAD_ERROR_FLAG { get; set; }

        public string INTERCEPT_FLAG { get; set; }

        public string POP_FLAG { get; set; }


        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string EXTEND1 { get; set; }

        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string EXTEND2 { get; set; }

        /// <summary>
        /// 扩展字段3
        /// </summary>
        public string EXTEND3 { get; set; }

        /// <summary>
        /// Extra extension slots beyond those of the older reply.
        /// </summary>
        public string EXTEND4 { get; set; }
        public string EXTEND5 { get; set; }
        public string EXTEND6 { get; set; }

        /// <summary>
        /// Routing and interception markers returned with the sort result.
        /// </summary>
        public string SCHEME_ID { get; set; }

        public string WAYBILL_TYPE { get; set; }

        public string LATTICE_FLAG { get; set; }
        public string FRONT_INTERCEPT { get; set; }
        public string IN_SSI_WHITE_LIST { get; set; }
        public string RETURN_FLAG { get; set; }
    }
}
