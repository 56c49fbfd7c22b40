/*
 * Holds a single lazily created settings object with the Customer flag, which selects custom
 * commands in Drivers, and looks up per-floor command strings in NorrarelSetting.
 */
using PostSharp.Patterns.Diagnostics;
using System;
using System.Windows.Forms;

namespace MotorDriver
{
    public class MotorDriverConfig
    {
        static MotorDriverConfig _default;
		
        public static MotorDriverConfig Default
		{
            [Log]
			get
			{
				return _default ?? (_default = new MotorDriverConfig());
			}
		}

        bool _customer;
		
        [common.NorrarelSettingAttribute]
        public bool Customer
		{
            [Log]
            get
            {
                
                return _customer;
            }
            [Log(AttributeExclude = true)]
			set
			{
                
                _customer = value;
			}
		}
		
        [Log(AttributeExclude = true)]
        public string TryGetFloorCmd(string floor)
        {
            // The key is "F" plus the trimmed floor, so " 3 " reads F3 under MotorDriverConfig; a
            // missing entry returns "", which Drivers logs as not found.
            var cmd = common.NorrarelSetting.Instance.Get("MotorDriverConfig", $"F{floor.Trim()}", "");
            return cmd;
        }
    }
}
