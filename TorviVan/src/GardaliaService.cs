/*
 * Reads a JSON config file, when it exists, into AlteFen.FsConfig and passes it to
 * ProtocolService.Init.
 */
using common;
using Newtonsoft.Json;
using System.IO;

namespace TorviVan
{
    [LogMethod]
    public class GardaliaService
    {
        [AutoCatch]
        public static void Init(string configPath)
        {
            // A missing file returns quietly, so ProtocolService.Init is skipped.
            if (!File.Exists(configPath))
            {
                return;
            }
            ProtocolService.Init(JsonConvert.DeserializeObject<AlteFen.FsConfig>(File.ReadAllText(configPath)));
        }
    }
}
