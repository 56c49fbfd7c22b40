using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace FenbeviaConfig
{
    /// <summary>Names the file (beside the program) a settings class is kept in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NorrarelSettingAttribute : Attribute
    {
        public NorrarelSettingAttribute(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }

    /// <summary>A settings class loaded from its file once (Default) and written back by NorrarelSetting.Instance.Save().</summary>
    public abstract class NorrarelSettingBase
    {
        internal string FilePath { get; set; }

        /// <summary>Loads the settings class whose static initializer calls this; a missing file gives the defaults.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static dynamic LoadConfig()
        {
            var type = new StackFrame(1).GetMethod().DeclaringType;
            var attr = (NorrarelSettingAttribute)Attribute.GetCustomAttribute(type, typeof(NorrarelSettingAttribute));
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, attr.FileName);
            NorrarelSettingBase config;
            if (File.Exists(path))
            {
                using (var stream = File.OpenRead(path))
                {
                    config = (NorrarelSettingBase)new XmlSerializer(type).Deserialize(stream);
                }
            }
            else
            {
                config = (NorrarelSettingBase)Activator.CreateInstance(type);
            }
            config.FilePath = path;
            NorrarelSetting.Instance.Add(config);
            return config;
        }
    }

    public class NorrarelSetting
    {
        public static NorrarelSetting Instance { get; } = new NorrarelSetting();

        private readonly List<NorrarelSettingBase> _configs = new List<NorrarelSettingBase>();

        internal void Add(NorrarelSettingBase config)
        {
            lock (_configs) _configs.Add(config);
        }

        /// <summary>Writes every loaded settings class back to its file.</summary>
        public void Save()
        {
            lock (_configs)
            {
                foreach (var config in _configs)
                {
                    using (var stream = File.Create(config.FilePath))
                    {
                        new XmlSerializer(config.GetType()).Serialize(stream, config);
                    }
                }
            }
        }
    }
}
