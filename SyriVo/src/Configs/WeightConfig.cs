/*
 * Holds weighing settings: an enable value, serial-port parameters and three time-named offsets.
 * Each property stores its value and then raises PropertyChanged by property name. The serial-port
 * values are kept as raw numbers and a port-name string. This class opens no port and does no
 * conversion or range check on them. Integers default to zero and the port name to null.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyriVo.Configs
{
    class WeightConfig : INotifyPropertyChanged
    {
        private int useWeight;
        private string serialPortName;
        private int serialPortBaudRate;
        private int serialPortDataBits;
        private int serialPortParity;
        private int serialPortStopBits;
        private int barcodeLightToWeightLeaveLightTime;
        private int weightBindingTimeOffset;
        private int weightDelayTimeSinceLeaveLight;

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged([CallerMemberName]string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
        public int UseWeight
        {
            get { return useWeight; }
            set
            {
                useWeight = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Null until set, and an empty string is stored and announced like any other name.
        /// </summary>
        public string SerialPortName
        {
            get { return serialPortName; }
            set
            {
                serialPortName = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// An unassigned instance reports zero here, so readers cannot tell a rate that was never
        /// set from an explicit zero.
        /// </summary>
        public int SerialPortBaudRate
        {
            get { return serialPortBaudRate; }
            set
            {
                serialPortBaudRate = value;
                RaisePropertyChanged();
            }
        }
        public int SerialPortDataBits
        {
            get { return serialPortDataBits; }
            set
            {
                serialPortDataBits = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Parity and stop bits are plain ints, not System.IO.Ports enum values. Any integer is
        /// accepted here, including ones with no matching enum member.
        /// </summary>
        public int SerialPortParity
        {
            get { return serialPortParity; }
            set
            {
                serialPortParity = value;
                RaisePropertyChanged();
            }
        }
        public int SerialPortStopBits
        {
            get { return serialPortStopBits; }
            set
            {
                serialPortStopBits = value;
                RaisePropertyChanged();
            }
        }
        public int BarcodeLightToWeightLeaveLightTime
        {
            get { return barcodeLightToWeightLeaveLightTime; }
            set
            {
                barcodeLightToWeightLeaveLightTime = value;
                RaisePropertyChanged();
            }
        }
        public int WeightBindingTimeOffset
        {
            get { return weightBindingTimeOffset; }
            set
            {
                weightBindingTimeOffset = value;
                RaisePropertyChanged();
            }
        }
        public int WeightDelayTimeSinceLeaveLight
        {
            get { return weightDelayTimeSinceLeaveLight; }
            set
            {
                weightDelayTimeSinceLeaveLight = value;
                RaisePropertyChanged();
            }
        }
    }
}
