/*
 * Carries one weighbridge scan record as a flat set of string auto-properties, with no validation,
 * defaults or conversion applied.
 */
namespace ScanForWeighbridge
{
    public class inputDataModel_WeighbridgeItem
    {
        public string input_ScanCode { get; set; }//条码号
        public string input_IoStatus { get; set; }//入库标识
        public string input_LineCode { get; set; }//分拨线路
        public string input_LineName { get; set; }//分拨线路名称
        public string input_CQ { get; set; } //场地唯一标识
        public string input_SourceOrgCode { get; set; } //来源网点编码
        public string input_SourceOrgCodeName { get; set; } //来源网点编码名称
        public string input_CarNumber { get; set; }//车牌号码
        public string input_CarNumberExtend { get; set; }//挂车牌号
        /// <summary>
        /// All weights are strings, so no numeric format or unit is enforced here.
        /// </summary>
        public string input_RoughWeight { get; set; }//毛重
        public string input_TareWeight { get; set; }//皮重
        /// <summary>
        /// Nothing links this to input_NetWeight; each is set on its own.
        /// </summary>
        public string input_SuttleWeight { get; set; }//净重
        public string input_LoadingWeight { get; set; }//装货重量
        public string input_UnloadingWeight { get; set; }//卸货重量
        /// <summary>
        /// The date is also a string with no fixed format.
        /// </summary>
        public string input_WeightDate { get; set; }//称重日期
        public string input_NetWeight { get; set; }//净重
    }
}
