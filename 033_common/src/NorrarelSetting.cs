using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;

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
        private readonly List<object> configs = new List<object>();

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
        /// Fills the public properties of a config object from the section named after its class;
        /// a property the file lacks keeps its value. Save writes the object's values back.
        /// </summary>
        public T Load<T>(T config)
        {
            string section = config.GetType().Name;
            foreach (var p in Properties(config))
            {
                string text = Get(section, p.Name, null);
                if (text != null)
                {
                    p.SetValue(config, TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString(text));
                }
            }
            lock (configs)
            {
                if (!configs.Contains(config))
                {
                    configs.Add(config);
                }
            }
            return config;
        }

        /// <summary>
        /// Writes every setting, with the current values of the loaded config objects, to the file.
        /// </summary>
        public void Save()
        {
            lock (configs)
            {
                foreach (var config in configs)
                {
                    foreach (var p in Properties(config))
                    {
                        object value = p.GetValue(config);
                        Set(config.GetType().Name, p.Name, value == null ? "" : TypeDescriptor.GetConverter(p.PropertyType).ConvertToInvariantString(value));
                    }
                }
            }
            lock (ini)
            {
                ini.Save();
            }
        }

        private static IEnumerable<PropertyInfo> Properties(object config)
        {
            foreach (var p in config.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && TypeDescriptor.GetConverter(p.PropertyType).CanConvertFrom(typeof(string)))
                {
                    yield return p;
                }
            }
        }
    }
}
