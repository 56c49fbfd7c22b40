using System.Collections.Generic;
using System.Linq;
using Push.Core;

namespace Push.Metrics
{
    /// <summary>
    /// Keeps the counts in memory. Each registry (one per request) buffers its writes and adds them
    /// to the builder's totals on Submit; the totals are kept per tenant (company, account, corp),
    /// which is empty outside SaaS mode.
    /// </summary>
    public class MemoryMetricsRegistry : IMetricsRegistry
    {
        private readonly MemoryMetricsRegistryBuilder _builder;
        private readonly string _tenant;
        private readonly Dictionary<string, double> _pending = new Dictionary<string, double>();

        public MemoryMetricsRegistry(MemoryMetricsRegistryBuilder builder, string companyId, string accountId, string corpId)
        {
            _builder = builder;
            _tenant = MemoryMetricsRegistryBuilder.TenantKey(companyId, accountId, corpId);
        }

        #region 接口实现 IMetricsRegistry

        public void IncCount(string metrics, string key, long value = 1)
        {
            IncValue(metrics, key, value);
        }

        public void IncValue(string metrics, string key, double value)
        {
            lock (_pending)
            {
                // Metric and key are joined by a newline that Add splits on again, so neither may
                // contain one.
                var id = metrics + "\n" + key;
                // A missing id reads as 0, so the first call stores the value itself.
                _pending.TryGetValue(id, out double old);
                _pending[id] = old + value;
            }
        }

        public void Submit()
        {
            lock (_pending)
            {
                // Takes the builder's lock while holding this one. The Clear that follows keeps a
                // second Submit from adding the same counts twice.
                _builder.Add(_tenant, _pending);
                _pending.Clear();
            }
        }

        /// <summary>
        /// Reads the builder's submitted totals for any tenant, not this registry's pending writes.
        /// </summary>
        public MetricsValue[] GetMetrics(string companyId, string accountId, string corpId, string metrics)
        {
            return _builder.Get(MemoryMetricsRegistryBuilder.TenantKey(companyId, accountId, corpId), metrics);
        }

        #endregion
    }

    public class MemoryMetricsRegistryBuilder : IMetricsRegistryBuilder
    {
        private readonly Dictionary<string, Dictionary<string, MetricsValue>> _totals = new Dictionary<string, Dictionary<string, MetricsValue>>();

        #region 接口实现

        public IMetricsRegistry Create()
        {
            // Outside SaaS mode all three ids are null, so every registry shares the tenant key
            // "::".
            var env = AppConfig.UseSaasMode ? SaasEnv.Current : null;
            return new MemoryMetricsRegistry(this, env?.CompanyID, env?.AccountID, env?.CorpID);
        }

        #endregion

        internal static string TenantKey(string companyId, string accountId, string corpId)
        {
            // Upper-cased so that ids differing only in case share totals. For example,
            // ("a","b","c") gives "A:B:C".
            return $"{companyId}:{accountId}:{corpId}".ToUpper();
        }

        internal void Add(string tenant, Dictionary<string, double> values)
        {
            lock (_totals)
            {
                if (!_totals.TryGetValue(tenant, out var totals))
                    _totals[tenant] = totals = new Dictionary<string, MetricsValue>();

                foreach (var kv in values)
                {
                    if (!totals.TryGetValue(kv.Key, out var val))
                    {
                        var parts = kv.Key.Split('\n');
                        totals[kv.Key] = val = new MetricsValue { Metrics = parts[0], Key = parts[1] };
                    }
                    val.Value += kv.Value;
                }
            }
        }

        internal MetricsValue[] Get(string tenant, string metrics)
        {
            lock (_totals)
            {
                if (!_totals.TryGetValue(tenant, out var totals))
                    return new MetricsValue[] { };

                // Returns new objects, so callers never hold the stored totals.
                return totals.Values.Where(v => v.Metrics == metrics)
                    .Select(v => new MetricsValue { Metrics = v.Metrics, Key = v.Key, Value = v.Value }).ToArray();
            }
        }
    }
}
