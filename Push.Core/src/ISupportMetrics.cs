/*
 * Contract for objects that expose their MetricsInfo.
 */
namespace Push.Core
{
    public interface ISupportMetrics
    {
        MetricsInfo Metrics { get; }
    }
}
