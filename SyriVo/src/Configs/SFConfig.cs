/*
 * Keeps storage paths, site and line names, device identity fields, a save type and a clear-day
 * count in one bindable object. Every property follows one pattern: the setter writes its private
 * field and then calls RaisePropertyChanged. That sends PropertyChanged with the property's name
 * to whichever handlers are attached at that moment. The fields are read and written without any
 * locking, so callers that share an instance across threads must coordinate access themselves.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyriVo.Configs
{
    /// <summary>
    /// Settings with the SYDENOR prefix for a storage path and device identity. Strings stay null
    /// and ints zero until assigned. Setters neither validate nor compare before notifying.
    /// </summary>
    class SFConfig : INotifyPropertyChanged
    {
        
        private string sFPath;
        private string sFCachePath;
        private string sFSite;
        private string sFLine;
        private int sFSaveType;
        private string sFDeviceType;
        private string sFDeviceUser;
        private int sFClearDay;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Passing no argument lets the compiler supply the calling member's name, and an explicit
        /// argument would override it. Calls must stay inside the matching setter for listeners to
        /// receive the right name.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName]string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
        
        public string SFPath
        {
            get { return sFPath; }
            set
            {
                sFPath = value;
                RaisePropertyChanged();
            }
        }
        public string SFCachePath
        {
            get { return sFCachePath; }
            set
            {
                sFCachePath = value;
                RaisePropertyChanged();
            }
        }
        public string SFSite
        {
            get { return sFSite; }
            set
            {
                sFSite = value;
                RaisePropertyChanged();
            }
        }
        public string SFLine
        {
            get { return sFLine; }
            set
            {
                sFLine = value;
                RaisePropertyChanged();
            }
        }
        public int SFSaveType
        {
            get { return sFSaveType; }
            set
            {
                sFSaveType = value;
                RaisePropertyChanged();
            }
        }
        public string SFDeviceType
        {
            get { return sFDeviceType; }
            set
            {
                sFDeviceType = value;
                RaisePropertyChanged();
            }
        }
        public string SFDeviceUser
        {
            get { return sFDeviceUser; }
            set
            {
                sFDeviceUser = value;
                RaisePropertyChanged();
            }
        }
        public int SFClearDay
        {
            get { return sFClearDay; }
            set
            {
                sFClearDay = value;
                RaisePropertyChanged();
            }
        }
    }
}
