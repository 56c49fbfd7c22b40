namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 获取车型信息应答模型
    /// </summary>
    public class GetCarInfoByCodeResponse
    {
        /// <summary>
        /// 车型
        /// </summary>
        public string carType { get; set; }
        /// <summary>
        /// 车标
        /// </summary>
        public string carSign { get; set; }
        /// <summary>
        /// 皮重
        /// </summary>
        public double tareWeight { get; set; }
    }
}
