/*
 * Process-wide cache of tenant environments, keyed by the upper-cased company, account and corp
 * ids and created on first request.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Push.Core
{
    public class SaasEnvStore
    {
        static ConcurrentDictionary<string, Env> cDict;

        static SaasEnvStore()
        {
            cDict = new ConcurrentDictionary<string, Env>();
        }

        public static Env GetOrAdd(string companyId, string accountId, string corpId, Func<Env> valueFactory)
        {
            var key = CalcUniqueID(companyId, accountId, corpId);

            return cDict.GetOrAdd(key, (name) =>
            {
                return valueFactory?.Invoke();
            });
        }

        public static bool TryRemove(string companyId, string accountId, string corpId)
        {
            var key = CalcUniqueID(companyId, accountId, corpId);
            return cDict.TryRemove(key, out _);
        }

        /// <summary>
        /// 清空所有附加数据，一般用于切换SaaS平台账户时
        /// </summary>
        public static void Clear()
        {
            try
            {
                // Atomically swaps in an empty dictionary so new lookups start fresh while the old
                // entries are cleaned up. Only each old Env's Store is cleared, and any failure is
                // logged rather than thrown.
                var oldEnvCache = System.Threading.Interlocked.Exchange(ref cDict, new ConcurrentDictionary<string, Env>());

                foreach (var item in oldEnvCache)
                {
                    item.Value.Store.Clear();
                }
            }
            catch (Exception ex)
            {
                AppRoot.FLog_FX.Error($"SaasEnvStore.Clear", ex);
            }
        }

        static string CalcUniqueID(string companyId, string accountId, string corpId)
        {
            // Example: c1, a1 and x1 give "C1.A1.X1". This dot-joined key differs from
            // Env.CalcUniqueID, which joins with colons.
            return $"{companyId}.{accountId}.{corpId}".ToUpper();
        }

        /// <summary>
        /// 全部列表
        /// </summary>
        public static Env[] ALL
        {
            get
            {
                // Snapshot copy; entries added later are not reflected.
                return cDict.Values.ToArray();
            }
        }
    }
}
