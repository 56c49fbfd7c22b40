/*
 * Holds three integer watermark settings in a bindable object. Each setter overwrites its field
 * and then raises PropertyChanged naming that property, without validation or an equality check.
 * All three read zero until assigned.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyriVo.Configs
{
    class WaterMaskConfig : INotifyPropertyChanged
    {
        private int waterMaskFlag;
        private int waterMaskNum;
        private int waterMaskType;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no subscribers attached, the null-conditional call skips the event. Values can
        /// therefore be set before any listener exists and are simply stored.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName]string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
        public int WaterMaskFlag
        {
            get { return waterMaskFlag; }
            set
            {
                waterMaskFlag = value;
                RaisePropertyChanged();
            }
        }
        public int WaterMaskNum
        {
            get { return waterMaskNum; }
            set
            {
                waterMaskNum = value;
                RaisePropertyChanged();
            }
        }
        public int WaterMaskType
        {
            get { return waterMaskType; }
            set
            {
                waterMaskType = value;
                RaisePropertyChanged();
            }
        }
    }
}
