using BizEntity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace common
{
    /// <summary>
    /// The station configuration (BizEntity.SystemConfig) in Config\SettingDoc_New.xml beside the
    /// program. Every caller shares the one loaded object, so a change made through GetConfig()
    /// is seen everywhere and SaveConfig writes it back.
    /// </summary>
    public static class ToolsSystemConfig
    {
        private static readonly string DefaultPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "SettingDoc_New.xml");
        private static readonly Dictionary<string, SystemConfig> configs = new Dictionary<string, SystemConfig>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Whether the current parcel's sorting layer is announced by voice; set by the screens.
        /// </summary>
        public static bool IsNeedLayerSound { get; set; }

        /// <summary>
        /// True while the connection is to the main server (ServerState 1; 2 is the backup, 0 none).
        /// </summary>
        public static bool IsMainServerOnline => GetConfig().ServerConfig?.ServerState == 1;

        /// <summary>
        /// The configuration in path (the default file when null).
        /// </summary>
        public static SystemConfig GetConfig(string path = null)
        {
            path = path ?? DefaultPath;
            lock (configs)
            {
                if (!configs.TryGetValue(path, out var config))
                {
                    using (var stream = File.OpenRead(path))
                    {
                        config = (SystemConfig)new XmlSerializer(typeof(SystemConfig)).Deserialize(stream);
                    }
                    configs[path] = config;
                }
                return config;
            }
        }

        public static void SaveConfig(SystemConfig config)
        {
            SaveConfig(config, DefaultPath);
        }

        internal static void SaveConfig(SystemConfig config, string path)
        {
            lock (configs)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var stream = File.Create(path))
                {
                    new XmlSerializer(typeof(SystemConfig)).Serialize(stream, config);
                }
                configs[path] = config;
            }
        }

        /// <summary>
        /// The automatic-mode number set for loading or unloading, from the "automode" section of
        /// the station settings; 0 when none is set.
        /// </summary>
        public static int GetAutoMode(GetonOrGetoff type)
        {
            return int.TryParse(NorrarelSetting.Instance.Get("automode", type.ToString(), "0"), out int mode) ? mode : 0;
        }
    }
}
