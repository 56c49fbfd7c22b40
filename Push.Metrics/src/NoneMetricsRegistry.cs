/*
 * A registry that discards every write and returns an empty array from GetMetrics, so Duration and
 * HighTime Output add no lines at all; its builder returns a fresh instance on each Create.
 */
namespace Push.Metrics
{
    public class NoneMetricsRegistry : IMetricsRegistry
    {
        #region 接口实现 IMetricsRegistry

        public void IncCount(string metrics, string key, long value = 1)
        {
        }

        public void IncValue(string metrics, string key, double value)
        {
        }

        public void Submit()
        {
        }

        public MetricsValue[] GetMetrics(string companyId, string accountId, string corpId, string metrics)
        {
            return new MetricsValue[] { } ;
        }
        #endregion
    }

    public class NoneMetricsRegistryBuilder : IMetricsRegistryBuilder
    {
        #region 接口实现 

        public IMetricsRegistry Create()
        {
            return new NoneMetricsRegistry();
        }

        #endregion
    }
}
