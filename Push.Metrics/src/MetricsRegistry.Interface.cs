/*
 * Stores counters and summed values keyed by metric name and label-set string, and returns the
 * stored series for a company, account and corp.
 */
namespace Push.Metrics
{
    /// <summary>
    /// 监控注册器
    /// </summary>
    public interface IMetricsRegistry
    {
        void IncCount(string metrics, string key, long value = 1);

        void IncValue(string metrics, string key, double value);

        void Submit();

        MetricsValue[] GetMetrics(string companyId, string accountId, string corpId, string metrics);
    }

    /// <summary>
    /// 监控注册器生成器
    /// </summary>
    public interface IMetricsRegistryBuilder
    {
        IMetricsRegistry Create();
    }
}
