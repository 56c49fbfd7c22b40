using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
namespace AlteFen
{
    /// <summary>
    /// The one-to-X sorter settings, Config\124.json beside the program.
    /// </summary>
    public class FsConfig {
        public string SupplierType { get; set; }
        public string EquipmentType { get; set; }
        public int? EquipmentTypeIndex { get; set; }
        public string AgreementType { get; set; }
        /// <summary>
        /// Port the network controllers connect to.
        /// </summary>
        public int ServerPort { get; set; }
        public string ComName { get; set; }
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public int StopBits { get; set; }
        public int Parity { get; set; }
        public int CmdInterval { get; set; }
        public byte RotationInterval { get; set; }
        public int? MaxPool { get; set; }
        public byte Speed { get; set; }
        public string ZalraDorControlCmd { get; set; }
        public List<FsConfigItem> ConfigItems { get; set; }
        public GardaLiaSettingItem[] GardaLiaSettingItems { get; set; }
        public NorrarelSettingItem[] NorrarelSettingItems { get; set; }

        /// <summary>
        /// The settings in Config\124.json, or null when the file is absent.
        /// </summary>
        public static FsConfig ReadConfig() {
            var path = ConfigPath;
            if (!File.Exists(path)) {
                return null;
            }
            return JsonConvert.DeserializeObject<FsConfig>(File.ReadAllText(path));
        }

        /// <summary>
        /// Writes the settings back to Config\124.json, in the file's camelCase form.
        /// </summary>
        public void SaveConfig() {
            File.WriteAllText(ConfigPath, JsonConvert.SerializeObject(this, Formatting.Indented,
                new JsonSerializerSettings { ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver() }));
        }

        private static string ConfigPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "124.json");
    }
}
