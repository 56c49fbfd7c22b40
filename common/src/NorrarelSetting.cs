using System;
using System.IO;

namespace common
{
    /// <summary>
    /// The station's own settings, in Config\NorrarelSetting.ini beside the program: one section
    /// per subject ("elrolin", "weight", or a config class's name), one key per setting.
    /// </summary>
    public class NorrarelSetting
    {
        private static NorrarelSetting _instance;
        private static readonly object locker = new object();

        public static NorrarelSetting Instance
        {
            get
            {
                lock (locker)
                {
                    return _instance ?? (_instance = new NorrarelSetting(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "NorrarelSetting.ini")));
                }
            }
        }

        private readonly Ini ini;

        internal NorrarelSetting(string path)
        {
            ini = new Ini(path);
        }

        /// <summary>
        /// The setting's text, or def when the file has none.
        /// </summary>
        public string Get(string section, string key, string def)
        {
            lock (ini)
            {
                return ini.GetValue(section, key, def);
            }
        }

        public void Set(string section, string key, string value)
        {
            lock (ini)
            {
                ini.Set(section, key, value ?? "");
            }
        }

        /// <summary>
        /// Writes every setting to the file.
        /// </summary>
        public void Save()
        {
            lock (ini)
            {
                ini.Save();
            }
        }
    }
}
