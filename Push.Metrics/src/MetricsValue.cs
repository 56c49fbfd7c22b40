/*
 * One series read back: its metric name, label-set key and numeric value.
 */
namespace Push.Metrics
{
    public class MetricsValue
    {
        #region 接口实现

        public string Metrics { get; set; }
        public string Key { get; set; }
        public double Value { get; set; }
        #endregion
    }
}
