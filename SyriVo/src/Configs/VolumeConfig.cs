/*
 * Holds four integer volume settings in a change-notifying object: an enable value plus three
 * offset- and delay-named values. Each setter stores the value and then raises PropertyChanged
 * with the property's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyriVo.Configs
{
    class VolumeConfig : INotifyPropertyChanged
    {
        private int useVolume;
        private int volumeOffset;
        private int volumeBarcodeCameraTriggerOffset;
        private int volumeDelayTimeSinceLeaveLaserLine;

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged([CallerMemberName]string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
        /// <summary>
        /// UseVolume is an int rather than a bool, so any integer is accepted here. It reads zero
        /// until set, and this class gives no meaning to particular values.
        /// </summary>
        public int UseVolume
        {
            get { return useVolume; }
            set
            {
                useVolume = value;
                RaisePropertyChanged();
            }
        }
        public int VolumeOffset
        {
            get { return volumeOffset; }
            set
            {
                volumeOffset = value;
                RaisePropertyChanged();
            }
        }
        public int VolumeBarcodeCameraTriggerOffset
        {
            get { return volumeBarcodeCameraTriggerOffset; }
            set
            {
                volumeBarcodeCameraTriggerOffset = value;
                RaisePropertyChanged();
            }
        }

        public int VolumeDelayTimeSinceLeaveLaserLine
        {
            get { return volumeDelayTimeSinceLeaveLaserLine; }
            set
            {
                volumeDelayTimeSinceLeaveLaserLine = value;
                RaisePropertyChanged();
            }
        }
    }
}
