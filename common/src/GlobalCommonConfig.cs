namespace common
{
    /// <summary>
    /// Process-wide flags the screens set and read while running.
    /// </summary>
    public static class GlobalCommonConfig
    {
        public static bool isCrossBelt;
        public static string currentCode;
        public static string schemeId;
        public static bool ElectronicScreenConnectStatus;
        public static string rfidBaseUrl;
        public static string token;
        public static object osdDataInfo;
    }
}
