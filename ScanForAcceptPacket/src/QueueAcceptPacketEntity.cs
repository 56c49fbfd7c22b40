using System;
using common;

namespace ScanForAcceptPacket
{
    /// <summary>
    /// 揽收队列实体：一件扫描包裹的尺寸、重量、客户、收派员、目的网点与上传状态
    /// </summary>
    public class QueueAcceptPacketEntity
    {
        public string code { get; set; }
        public string weight { get; set; }
        public string height { get; set; }
        public string length { get; set; }
        public string width { get; set; }
        public string mac { get; set; }
        public string DataType { get; set; }
        public string cbxFee { get; set; }
        public string strCbxFee { get; set; }
        public string EffectiveTypeCode { get; set; }
        public string PutinWeight { get; set; }
        public double VolumnWeight { get; set; }
        public string strCustomerName { get; set; }
        public string strCustomerId { get; set; }
        public string strDestOrgName { get; set; }
        public string strDestOrgCode { get; set; }
        public string strEmployeeName { get; set; }
        public string strEmployeeId { get; set; }
        public string daTouBi { get; set; }
        public long createTime { get; set; }
        public long modifyTime { get; set; }
        public long uploadTime { get; set; }
        public DateTime ScanTime { get; set; }
        public int UploadStateCode { get; set; }

        /// <summary>
        /// 上传状态名称，随 UploadStateCode
        /// </summary>
        public string UploadStateName
        {
            get
            {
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

        public string Info { get; set; }
        public string opStation { get; set; }
        public string osdFlag { get; set; }
        public string deviceType { get; set; }
        public string schemeId { get; set; }
    }

    /// <summary>
    /// 揽收列表中的一条：单号与其状态
    /// </summary>
    public class CODE_DATA_Accept_Packet
    {
        public string strCode { get; set; }
        public string strState { get; set; }
    }

    /// <summary>
    /// 条码与重量，发给页面
    /// </summary>
    public class CodeWeightPair<T1, T2>
    {
        public CodeWeightPair(T1 code, T2 weight)
        {
            Code = code;
            Weight = weight;
        }

        public T1 Code { get; set; }
        public T2 Weight { get; set; }
    }
}
