/*
 * Holds four SDK-related settings, two integers and two strings, in a change-notifying object.
 * Each setter replaces its field and then raises PropertyChanged with its own name, so a bound
 * view or listener can react to exactly that setting.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyriVo.Configs
{
    class SdkConfigs : INotifyPropertyChanged
    {
        private int sendResultEveryFrame;
        private int logFlushCount;
        private string setLogLevel;
        private string readCodeSystemID;
        
        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged([CallerMemberName]string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
        public int SendResultEveryFrame
        {
            get { return sendResultEveryFrame; }
            set
            {
                sendResultEveryFrame = value;
                RaisePropertyChanged();
            }
        }
        public int LogFlushCount
        {
            get { return logFlushCount; }
            set
            {
                logFlushCount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This property only stores a string and notifies. Assigning it triggers no other work in
        /// this class, and it reads null until set.
        /// </summary>
        public string SetLogLevel
        {
            get { return setLogLevel; }
            set
            {
                setLogLevel = value;
                RaisePropertyChanged();
            }
        }
        
        public string ReadCodeSystemID
        {
            get { return readCodeSystemID; }
            set
            {
                readCodeSystemID = value;
                RaisePropertyChanged();
            }
        }
        
    }
}
