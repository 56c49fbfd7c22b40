/*
 * Reads the device configuration from a JSON file and passes it to Drivers.Init; if the file is
 * missing, the driver is never started.
 */
using System.IO;
using System.Net.Sockets;
using System.Windows.Forms;
using Newtonsoft.Json;
using LannoZo;
using common;
using AlteFen;

namespace NorvoVel
{
    public class NorrarelProtocolService
    {
       
        public static void Init(string configPath)
        {
            if(File.Exists(configPath)==false) return;
            var fsConfig = JsonConvert.DeserializeObject<FsConfig>(File.ReadAllText(configPath));
            Drivers.Init(fsConfig);
        }
    }
}
