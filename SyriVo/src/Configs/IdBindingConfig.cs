/*
 * Holds three id-binding settings, two integers and a default id string, in a change-notifying
 * object. Its setters store the value unchecked and then raise PropertyChanged with the property
 * name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyriVo.Configs
{
    class IdBindingConfig : INotifyPropertyChanged
    {
        private int useIdBinding;
        private int timeOffset;
        private string defaultBindId;


        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged([CallerMemberName]string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
        
        public int UseIdBinding
        {
            get { return useIdBinding; }
            set
            {
                useIdBinding = value;
                RaisePropertyChanged();
            }
        }
        public int TimeOffset
        {
            get { return timeOffset; }
            set
            {
                timeOffset = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Stays null until assigned. An empty string is stored and announced like any other value,
        /// so readers must tell null, empty and set apart themselves.
        /// </summary>
        public string DefaultBindId
        {
            get { return defaultBindId; }
            set
            {
                defaultBindId = value;
                RaisePropertyChanged();
            }
        }
    }
}
