using System;

namespace WifiJet.Core
{
    public class WifiJetServiceConfig
    {
        private static WifiJetServiceConfig _default;

        public static WifiJetServiceConfig Default
        {
            get { return _default ?? (_default = new WifiJetServiceConfig()); }
        }

        public string Skip { get; set; }
        public string ServerPort { get; set; }
        public string PCodeRegex { get; set; }
        public string UseCom { get; set; }

        public string[] GetSkip()
        {
            // Reads the shared Default instance, not this one; a missing Skip gives an empty
            // array, and entries keep surrounding spaces.
            return Default.Skip?.Split(',') ?? new string[0];
        }
    }
}
