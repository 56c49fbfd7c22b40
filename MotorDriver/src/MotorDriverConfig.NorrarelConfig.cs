/*
 * Configuration object loaded through the base LoadConfig, with a Customer setting and a check for
 * whether a floor key appears under the inherited Dictionary's "Floor" entry.
 */
using System.Collections.Generic;
using common;
using NorrarelSetting;

namespace MotorDriver
{
    public class MotorDriverConfig : NorrarelConfig
    {
        [LogMethod]
        public MotorDriverConfig()
        {
        }

        [NorrarelSettingAttribute]
        [LogMethod]
        public bool Customer { get; set; }

        [LogMethod]
        public bool TryGetFloorCmd(string floor)
        {
            if (!Dictionary.ContainsKey("Floor"))
            {
                return false;
            }

            var values = Dictionary["Floor"];

            // The cast throws InvalidCastException if the "Floor" value is not a Dictionary.
            var result = (Dictionary)values;

            return result.ContainsKey(floor);
        }

        [LogMethod]
        public static MotorDriverConfig Default => LoadConfig<MotorDriverConfig>();
    }
}
