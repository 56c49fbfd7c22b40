using System;

namespace common
{
    /// <summary>
    /// 揽发合一队列实体：一件扫描包裹的车签、线路、下一网点、重量与上传状态
    /// </summary>
    public class QueueAcceptPacketAndGetOnEntity
    {
        public string CarSignNum { get; set; }
        public string code { get; set; }
        public string DataType { get; set; }
        public string height { get; set; }
        public string length { get; set; }
        public string width { get; set; }
        public string mac { get; set; }
        public string weight { get; set; }
        public string PutinWeight { get; set; }
        /// <summary>
        /// This is the only numeric size field; weight and the dimensions stay strings as received.
        /// </summary>
        public double VolumnWeight { get; set; }
        public long createTime { get; set; }
        public long modifyTime { get; set; }
        public long uploadTime { get; set; }
        public DateTime ScanTime { get; set; }
        /// <summary>
        /// This holds the raw UploadStateEnum value, and UploadStateName is derived from it on
        /// every read.
        /// </summary>
        public int UploadStateCode { get; set; }

        /// <summary>
        /// 上传状态名称，随 UploadStateCode
        /// </summary>
        public string UploadStateName
        {
            get
            {
                // Any code other than Succeed or Failed, including ints with no enum member, shows
                // as 未上传.
                switch ((UploadStateEnum)UploadStateCode)
                {
                    case UploadStateEnum.Succeed:
                        return "已上传";
                    case UploadStateEnum.Failed:
                        return "上传失败";
                    default:
                        return "未上传";
                }
            }
        }

        public string strCustomerId { get; set; }
        public string strCustomerName { get; set; }
        public string strEmployeeId { get; set; }
        public string strEmployeeName { get; set; }
        public string strDestOrgCode { get; set; }
        public string strDestOrgName { get; set; }
        public string LineCode { get; set; }
        public string LineName { get; set; }
        public string NextOrgCode { get; set; }
        public string NextOrgName { get; set; }
        public string Info { get; set; }
    }
}
