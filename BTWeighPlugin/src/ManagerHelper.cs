/*
 * Loads and saves the weighing settings as JSON in a btweigh folder under the application's
 * plugins directory, and decodes one scale reading with those settings. ReadConfig returns
 * WeighSettingData.Default() when no file exists, and WriteConfig creates the folder before
 * writing. Parse splits the reading into space-separated hex tokens. It picks tokens by 1-based
 * positions from the settings, turns each into characters with ConvertHextoASCII, and builds a
 * weight, a stable flag and a name.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;
using Newtonsoft.Json;
using System.Linq;
using System.Globalization;

namespace BTWeighPlugin
{

    public class ManagerHelper
    {
        public static string ConfigFileDir {
            get {
                return Path.Combine(Application.StartupPath, "plugins", "btweigh");
            }
        }
        public static string ConfigFile
        {
            get
            {
                return Path.Combine(ConfigFileDir,"config.json");
            }
        }
        /// <summary>
        /// When config.json exists, its deserialized contents replace the defaults entirely rather
        /// than being merged into them.
        /// </summary>
        public static WeighSettingData ReadConfig()
        {
            WeighSettingData ret = WeighSettingData.Default();
            if (File.Exists(ConfigFile))
            {
                string data = File.ReadAllText(ConfigFile, Encoding.UTF8);
                ret = JsonConvert.DeserializeObject<WeighSettingData>(data);
            }
            return ret;
        }

        public static void WriteConfig(WeighSettingData info)
        {
            var data = JsonConvert.SerializeObject(info);
            if (!Directory.Exists(ConfigFileDir)) Directory.CreateDirectory(ConfigFileDir);
            File.WriteAllText(ConfigFile, data, Encoding.UTF8);
        }

        /// <summary>
        /// Any exception, such as a position past the last token, makes this return null instead of
        /// a partial result.
        /// </summary>
        public static WeighResult Parse(string str,WeighSettingData settings) 
        {
            try {
                // Upper-casing applies to every token, so PositiveChar and StableChar only match
                // when they are given in upper case.
                str = str.ToUpper();
                var arrs = str.Split(' ').ToList();
                // Example: NumStart 3 and NumEnd 5 skip 2 tokens and take 3, giving tokens 3, 4
                // and 5; a shorter reading just yields fewer tokens.
                var numArrs = arrs.Skip(settings.NumStart-1).Take(settings.NumEnd-settings.NumStart+1).ToList();
                if (settings.NumReverse) numArrs.Reverse();

                string numStr = "";
                numArrs.ForEach(hex => { numStr += ConvertHextoASCII(hex); });
                decimal weight = 0;
                // If the decoded text is not a number, TryParse leaves weight at 0.
                decimal.TryParse(numStr, NumberStyles.Number, CultureInfo.InvariantCulture, out weight);
                // Each decimal place divides by 10, so "12345" with NumDot 2 becomes 123.45.
                if (settings.NumDot > 0) {
                    for (int i = 0; i < settings.NumDot; i++)
                    {
                        weight /= 10;
                    }
                }
                string numP = "";
                // With NumPositive 0, numP stays empty, so the weight is negated unless
                // PositiveChar is also empty.
                if (settings.NumPositive > 0) numP = arrs.Skip(settings.NumPositive-1).Take(1).First();
                weight *= numP == settings.PositiveChar ? 1 : -1;

                string itm = "";
                if (settings.NumStable > 0) itm = arrs.Skip(settings.NumStable-1).Take(1).First();
                bool stable = itm == settings.StableChar;

                var itmArrs = arrs.Skip(settings.ItmNumStart-1).Take(settings.ItmNumEnd-settings.ItmNumStart+1).ToList();
                if (settings.ItmNumReverse) itmArrs.Reverse();
                string itmStr = "";
                itmArrs.ForEach(hex => { itmStr += ConvertHextoASCII(hex); });
                return new WeighResult { Weight=weight,Name=itmStr,Stable=stable};
            }catch(Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Reads two hex digits per character, e.g. "3132" gives "12"; an odd length or a non-hex
        /// pair makes the whole result empty.
        /// </summary>
        public static string ConvertHextoASCII(string hexString)
        {
            try
            {
                string ascii = string.Empty;

                for (int i = 0; i < hexString.Length; i += 2)
                {
                    String hs = string.Empty;

                    hs = hexString.Substring(i, 2);
                    int decval = System.Convert.ToInt32(hs, 16);
                    char character = System.Convert.ToChar(decval);
                    ascii += character;

                }

                return ascii;
            }
            catch (Exception) { }

            return string.Empty;
        }

    }
}
