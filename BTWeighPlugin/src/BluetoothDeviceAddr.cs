/*
 * Holds one discovered device: its name, the 17-character ShortMac used as the list key and status
 * text, and the full Mac passed to Connect.
 */
using System;

namespace BTWeighPlugin
{
    public class BluetoothDeviceAddr
    {
        public static BluetoothDeviceAddr Build(String name, string shortMac, string mac)
        {
            BluetoothDeviceAddr address = new BluetoothDeviceAddr()
            {
                Name = name,
                ShortMac = shortMac,
                Mac = mac
            };

            return address;
        }

        public String Name { get; set; }

        public String ShortMac { get; set; }

        public String Mac { get; set; }
    }
}
