namespace AlteFen
{
    /// <summary>
    /// The one-to-X sorter settings (Setting124UC, Config\124.json), set up once at the driver start.
    /// </summary>
    public static class AlteFenSetting
    {
        /// <summary>
        /// The settings page has no host window in this code, and the settings are read from Config\124.json
        /// when a driver starts (DriverService.Init): nothing is left to set up here.
        /// </summary>
        public static void Init()
        {
        }
    }
}
