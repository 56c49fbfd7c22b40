using System;
using System.Linq;
using BizEntity;
using PostSharp.Patterns.Diagnostics;
namespace CommonUserControl
{
    public class DeviceDisplayItem
    {
        private string _displayName;
        public string DisplayName
        {
            get => _displayName;
            set => _displayName = value;
        }

        private string _mac;
        public string Mac
        {
            get => _mac;
            set => _mac = value;
        }

        public static string GetMac(HK_DEVICE_INFO item)
        {
            // Both halves are written as uppercase hex, zero padded to 4 and 8 digits, then cut into pairs
            // from the left. High 0x1A2B and low 0x3C4D5E6F give "1A:2B:3C:4D:5E:6F". The padding
            // keeps every group at two digits.
            return string.Join(":", SplitByLength(string.Format("{0:X4}{1:X8}", item.nMacAddrHigh, item.nMacAddrLow).ToArray(), 2).Select(fx => new string(fx)));
        }

        /// <summary>
        /// List controls call ToString, so they show the display name.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }

        /// <summary>
        /// Consecutive chunks of at most length items, and the last one may be shorter. An empty
        /// source gives an empty array.
        /// </summary>
        private static T[][] SplitByLength<T>(T[] source, int length)
        {
            return
            source.Select((s, i) => new { Value = s, Index = i })
                .GroupBy(x => x.Index / length)
                .Select(grp => grp.Select(x => x.Value).ToArray())
                .ToArray();
        }
    }
}
