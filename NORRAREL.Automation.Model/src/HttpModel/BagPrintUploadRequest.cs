/*
 * Carries the details of one printed bag label as plain string values, with no logic of its own.
 * It holds the waybill number, print sequence and times, originating and owning sites, bag and
 * product types, operator, channel and four spare fields. It also has segmentCode, which
 * BagPrintUploadResponse lacks.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
   /// <summary>
   /// There are no JsonProperty attributes, so under Newtonsoft.Json's default naming the camelCase
   /// property names are the JSON keys as written.
   /// </summary>
   public class BagPrintUploadRequest
    {
        /// <summary>
        /// Every value here, even times such as printTime and expireDatetime, is a string, so this
        /// type neither checks nor converts any format.
        /// </summary>
        public string waybillNo { get; set; }
        //今天打印的第几个包
        public string printSequence { get; set; }
        //打印时间
        public string printTime { get; set; }
        //失效时间
        public string expireDatetime { get; set; }
        //拆解始发网点编码
        public string createOrgCode { get; set; }
        //拆解始发网点名称
        public string createOrgName { get; set; }
        //集包袋名称
        public string packageName { get; set; }
        //子袋归属网点编码
        public string takeApartOrgCode { get; set; }
        //子袋归属网点名称
        public string takeApartOrgName { get; set; }
        //集包袋类型
        public string packageType { get; set; }
        //产品类型
        public string productType { get; set; }
        //操作人工号
        public string createUserCode { get; set; }
        //操作人名称
        public string createUserName { get; set; }
        //操作网点类型
        public string opOrgType { get; set; }
        //操作时间
        public string uploadTime { get; set; }
        //打印的监控抓拍通道id
        public string channel { get; set; }
        //备用字段1
        public string ext1 { get; set; }
        //备用字段2
        public string ext2 { get; set; }
        //备用字段3
        public string ext3 { get; set; }
        //备用字段4
        public string ext4 { get; set; }
        //小标中的区段号
        public string segmentCode { get; set; }
    }
}
