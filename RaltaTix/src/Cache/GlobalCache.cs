/*
 * Caches one MAC address from NetworkUtility.GetMacAddress in a static field. A double-checked
 * lock fills it on first use, so concurrent first callers query the adapters once. The value is
 * never replaced afterwards, because that call never returns null.
 */
using RaltaTix.DataCollector;

namespace RaltaTix.Cache {
    public static class GlobalCache {
        private static readonly object _lock = new object();
        private static string _macAddress;

        public static string GetMacAddress() => _macAddress ?? RefreshMacAddress();

        public static string RefreshMacAddress() {
            if (_macAddress == null)
                lock (_lock)
                    if (_macAddress == null)
                        _macAddress = NetworkUtility.GetMacAddress();
            return _macAddress;
        }
    }
}
