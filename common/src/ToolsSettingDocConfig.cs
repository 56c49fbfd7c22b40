namespace common
{
    /// <summary>
    /// Image folders of the station configuration.
    /// </summary>
    public static class ToolsSettingDocConfig
    {
        public static string GetFullViewCamSavImgPath()
        {
            // Null when the configuration has no ImageParam.
            return ToolsSystemConfig.GetConfig().ImageParam?.FullViewCamSavImgPath;
        }

        public static string GetImageSavePath()
        {
            return ToolsSystemConfig.GetConfig().ImageParam?.ImageSavePath;
        }
    }
}
