/*
 * Holds line-camera settings, three integers and one string, behind properties whose setters
 * overwrite the field and then notify listeners by property name. Nothing is checked or compared
 * first, and the integers start at zero.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyriVo.Configs
{
    class LineSystemParam : INotifyPropertyChanged
    {
        private int waitLineCameraTime;
        private int bLSameTrigger;
        private int posTime;
        private string lineCameraSpeedDelayTable;

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged([CallerMemberName]string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
        public int WaitLineCameraTime
        {
            get { return waitLineCameraTime; }
            set
            {
                waitLineCameraTime = value;
                RaisePropertyChanged();
            }
        }
        public int BLSameTrigger
        {
            get { return bLSameTrigger; }
            set
            {
                bLSameTrigger = value;
                RaisePropertyChanged();
            }
        }
        public int PosTime
        {
            get { return posTime; }
            set
            {
                posTime = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The table is kept as one raw string with no parsing or format check here. A malformed
        /// value is stored and announced like a valid one, and the property is null until set.
        /// </summary>
        public string LineCameraSpeedDelayTable
        {
            get { return lineCameraSpeedDelayTable; }
            set
            {
                lineCameraSpeedDelayTable = value;
                RaisePropertyChanged();
            }
        }
    }
}
