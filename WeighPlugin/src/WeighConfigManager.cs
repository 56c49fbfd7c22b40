using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace WeighPlugin
{
    public class WeighConfigInfo
    {
        /// <summary>
        /// 窗口大小: Large / Middle / Small
        /// </summary>
        public string FormSize { get; set; }

        /// <summary>
        /// 称重仪型号，见 WeighingFactory
        /// </summary>
        public string ModelNo { get; set; }

        public string PortName { get; set; }

        public int BautRate { get; set; }

        public WeighingType WType { get; set; }

        /// <summary>
        /// 通用称重仪: 前缀、后缀、排除字符（空格分隔的16进制）
        /// </summary>
        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public string Excludes { get; set; }
    }

    public class WeighConfigManager
    {
        public static string ConfigFileDir
        {
            get { return Path.Combine(Application.StartupPath, "plugins", "weigh"); }
        }

        public static string ConfigFile
        {
            get { return Path.Combine(ConfigFileDir, "config.json"); }
        }

        public static WeighConfigInfo ReadConfig()
        {
            // These defaults apply only when the file is missing. An existing file replaces the
            // whole object, so any field it lacks takes its type default (null, 0), not these
            // values.
            WeighConfigInfo ret = new WeighConfigInfo() { FormSize = "Small", ModelNo = "", PortName = "COM1", BautRate = 9600, WType = WeighingType.kg };
            if (File.Exists(ConfigFile))
            {
                ret = JsonConvert.DeserializeObject<WeighConfigInfo>(File.ReadAllText(ConfigFile, Encoding.UTF8));
            }
            return ret;
        }

        public static void WriteConfig(WeighConfigInfo info)
        {
            // The first save creates plugins\weigh beside the program. The file is then
            // overwritten whole, as indented UTF-8 JSON.
            if (!Directory.Exists(ConfigFileDir)) Directory.CreateDirectory(ConfigFileDir);
            File.WriteAllText(ConfigFile, JsonConvert.SerializeObject(info, Formatting.Indented), Encoding.UTF8);
        }
    }
}
