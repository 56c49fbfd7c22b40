using System;
using System.IO;
using System.Xml.Serialization;

namespace common
{
    /// <summary>
    /// Station-wide settings kept in Config\NorrarelCommonConfig.xml beside the program; Save()
    /// writes the current values back to that file.
    /// </summary>
    public class NorrarelCommonConfig
    {
        private static readonly string FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "NorrarelCommonConfig.xml");
        private static NorrarelCommonConfig _default;
        private static readonly object locker = new object();

        public static NorrarelCommonConfig Default
        {
            get
            {
                lock (locker)
                {
                    // The file is loaded once, on first use, and later edits to it are not seen. A
                    // missing file gives the initializer defaults.
                    return _default ?? (_default = Load(FilePath));
                }
            }
        }

        /// <summary>
        /// XmlSerializer matches elements by property name, so renaming any property here,
        /// misspelled ones included, stops existing files from filling it. Every property needs a
        /// public get and set, and the class needs a parameterless constructor.
        /// </summary>
        public string ElectronicScreenIp { get; set; } = "127.0.0.1";
        public int ElectronicScreenPort { get; set; }
        /// <summary>0: Hikvision screen.</summary>
        public int ElectronocScreenSuppplier { get; set; }
        /// <summary>0: UDP.</summary>
        public int ElectronocScreenCommunicationMode { get; set; }
        /// <summary>"1" when the electronic screen is used.</summary>
        public string IsElectronicScreenUsing { get; set; } = "0";
        public string InOutFlag { get; set; }
        public int HardWareTypes { get; set; }
        public int MonitorType { get; set; }
        public string CompName { get; set; }
        public int DeviceType { get; set; }
        public string LocalIp { get; set; } = "127.0.0.1";
        public bool Clound { get; set; }
        /// <summary>"1" turns on the SQL analysis of the local database.</summary>
        public string EnableSQLAnalysis { get; set; } = "0";
        public int GetBeforeWeightCount { get; set; }
        public bool SwingArmPLC { get; set; }
        public string PortForGetOn { get; set; }
        public string ComForGetOn { get; set; }
        /// <summary>"1" collects and uploads.</summary>
        public string CollectAndUpload { get; set; } = "0";

        internal static NorrarelCommonConfig Load(string path)
        {
            if (!File.Exists(path))
            {
                return new NorrarelCommonConfig();
            }
            using (var stream = File.OpenRead(path))
            {
                // An element absent from the file keeps its initializer value, because the
                // constructor runs first.
                return (NorrarelCommonConfig)new XmlSerializer(typeof(NorrarelCommonConfig)).Deserialize(stream);
            }
        }

        public void Save()
        {
            Save(FilePath);
        }

        internal void Save(string path)
        {
            lock (locker)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // File.Create truncates, so the file is rewritten whole. This is the same lock
                // Default takes, so a save cannot interleave with the first load.
                using (var stream = File.Create(path))
                {
                    new XmlSerializer(typeof(NorrarelCommonConfig)).Serialize(stream, this);
                }
            }
        }
    }
}
