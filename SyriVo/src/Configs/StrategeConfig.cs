/*
 * Groups eight integer strategy settings and one string list into a bindable object. Each setter
 * stores the raw value and then raises PropertyChanged naming that property. There is no range
 * check and no comparison with the old value, so even an unchanged assignment reaches every
 * listener. The integers read zero and the list reads null until set, so a setting that was never
 * loaded looks like an explicit zero rather than a missing value.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyriVo.Configs
{
    class StrategeConfig : INotifyPropertyChanged
    {
        private int useMRFileter;
        private int waitNextTime;
        private string filterCameraList;
        private int waitPacakgeNumForImage;
        private int useDNReboot;
        private int lineScanFrequency;
        private int timesToReboot;
        private int offsetThreshold;
        private int sDSMaxWaitBarcodeTime;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no subscribers the null-conditional call skips the event and the setter just stores
        /// the value.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName]string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
        /// <summary>
        /// Listeners receive the name "UseMRFileter" exactly as spelled here, so binding paths must
        /// match it character for character.
        /// </summary>
        public int UseMRFileter
        {
            get { return useMRFileter; }
            set
            {
                useMRFileter = value;
                RaisePropertyChanged();
            }
        }
        public int WaitNextTime
        {
            get { return waitNextTime; }
            set
            {
                waitNextTime = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The camera list is one raw string, not split or validated here. Whatever format readers
        /// expect is not enforced on assignment.
        /// </summary>
        public string FilterCameraList
        {
            get { return filterCameraList; }
            set
            {
                filterCameraList = value;
                RaisePropertyChanged();
            }
        }
        public int WaitPacakgeNumForImage
        {
            get { return waitPacakgeNumForImage; }
            set
            {
                waitPacakgeNumForImage = value;
                RaisePropertyChanged();
            }
        }
        public int UseDNReboot
        {
            get { return useDNReboot; }
            set
            {
                useDNReboot = value;
                RaisePropertyChanged();
            }
        }
        public int LineScanFrequency
        {
            get { return lineScanFrequency; }
            set
            {
                lineScanFrequency = value;
                RaisePropertyChanged();
            }
        }
        public int TimesToReboot
        {
            get { return timesToReboot; }
            set
            {
                timesToReboot = value;
                RaisePropertyChanged();
            }
        }
        public int OffsetThreshold
        {
            get { return offsetThreshold; }
            set
            {
                offsetThreshold = value;
                RaisePropertyChanged();
            }
        }

        public int SDSMaxWaitBarcodeTime
        {
            get { return sDSMaxWaitBarcodeTime; }
            set
            {
                sDSMaxWaitBarcodeTime = value;
                RaisePropertyChanged();
            }
        }
    }
}
