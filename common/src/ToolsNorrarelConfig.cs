namespace common
{
    /// <summary>
    /// Settings of the background waybill-check and OSD workers, from the "Norrarel" section of
    /// the station settings.
    /// </summary>
    public static class ToolsNorrarelConfig
    {
        public static int ExpWayBillCheckThreadCount()
        {
            return NorrarelSetting.Instance.Get("Norrarel", "ExpWayBillCheckThreadCount", "1").ToInt(1);
        }

        public static int ExpWayBillCheckRetainDay()
        {
            return NorrarelSetting.Instance.Get("Norrarel", "ExpWayBillCheckRetainDay", "7").ToInt(7);
        }

        public static int OsdThreadCount()
        {
            return NorrarelSetting.Instance.Get("Norrarel", "OsdThreadCount", "1").ToInt(1);
        }

        public static bool TaskExpWayBillCheckStartup()
        {
            return NorrarelSetting.Instance.Get("Norrarel", "TaskExpWayBillCheckStartup", "0") == "1";
        }
    }
}
