using common.Models;
using System.Collections.Concurrent;

namespace common
{
    /// <summary>
    /// Data the screens share while running: the open sorting requests by waybill, and the weights
    /// the scale read by code.
    /// </summary>
    public static class CommonData
    {
        public static ConcurrentDictionary<string, ModeNewItem> ModeNewItems = new ConcurrentDictionary<string, ModeNewItem>();

        public static ConcurrentDictionary<string, double> Weights = new ConcurrentDictionary<string, double>();

        /// <summary>
        /// Set once the weigher has a stable weight.
        /// </summary>
        public static bool SafeTaskWeight;

        public static void SetWeight(string key, double weight)
        {
            Weights[key] = weight;
        }
    }
}
