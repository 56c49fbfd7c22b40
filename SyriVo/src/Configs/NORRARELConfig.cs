using System.ComponentModel;

namespace SyriVo.Configs
{
    class NORRARELConfig : INotifyPropertyChanged
    {
        /// <summary>
        /// Nothing in this class raises PropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
