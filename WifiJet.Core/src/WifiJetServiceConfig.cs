/*
 * Holds string settings marked NorrarelSetting on one shared instance and splits the
 * comma-separated Skip value into an array.
 */
using common;
using System;

namespace WifiJet.Core
{
    public class WifiJetServiceConfig
    {
        private static WifiJetServiceConfig _default;

        public static WifiJetServiceConfig Default
        {
            // Created on the first read, then reused.
            get { return _default ?? (_default = new WifiJetServiceConfig()); }
        }

        [NorrarelSetting]
        public string Skip { get; set; }
        [NorrarelSetting]
        public string ServerPort { get; set; }
        [NorrarelSetting]
        public string PCodeRegex { get; set; }
        [NorrarelSetting]
        public string UseCom { get; set; }

        public string[] GetSkip()
        {
            // Reads Default rather than this instance; "a,,b" gives three entries, one empty, and
            // a null Skip gives an empty array.
            return Default.Skip?.Split(',') ?? new string[0];
        }
    }
}
