/*
 * Holds FTP connection and upload settings in one INotifyPropertyChanged object: host, user,
 * password, root and image directory names, plus several integer counts and flags. Each setter
 * overwrites its field and then raises PropertyChanged with its own property name. There is no
 * validation, trimming or equality check, so listeners see every assignment, including repeats and
 * null strings. Until assigned, string settings are null and integer settings are zero, and
 * readers must handle both.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyriVo.Configs
{
    /// <summary>
    /// The class has no access modifier, so it is internal and visible only within its own
    /// assembly.
    /// </summary>
    class FTPConfig : INotifyPropertyChanged
    {
        private int ftpFlag;
        private int ftpCustomerType;
        private string ftpRootDir;
        private string ftpIP;
        private string ftpUser;
        private string ftpPwd;
        private int ftpTaskNum;
        private string ftpImag;
        private string ftpFullImageDirName;
        private string ftpBarcodeImageDirName;
        private int ftpCacheNum;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The ?. operator reads the event delegate once, so the call does nothing when there are
        /// no subscribers. Handlers run synchronously on the setter's thread before the setter
        /// returns.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName]string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public int FTPFlag
        {
            get { return ftpFlag; }
            set
            {
                ftpFlag = value;
                RaisePropertyChanged();
            }
        }
        public int FTPCustomerType
        {
            get { return ftpCustomerType; }
            set
            {
                ftpCustomerType = value;
                RaisePropertyChanged();
            }
        }
        public string FTPRootDir
        {
            get { return ftpRootDir; }
            set
            {
                ftpRootDir = value;
                RaisePropertyChanged();
            }
        }
        public string FTPIP
        {
            get { return ftpIP; }
            set
            {
                ftpIP = value;
                RaisePropertyChanged();
            }
        }
        public string FTPUser
        {
            get { return ftpUser; }
            set
            {
                ftpUser = value;
                RaisePropertyChanged();
            }
        }
        public string FTPPwd
        {
            get { return ftpPwd; }
            set
            {
                ftpPwd = value;
                RaisePropertyChanged();
            }
        }
        public int FTPTaskNum
        {
            get { return ftpTaskNum; }
            set
            {
                ftpTaskNum = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The backing field is named differently, but notifications carry "FTPImage" because
        /// CallerMemberName takes the property name, not the field's.
        /// </summary>
        public string FTPImage
        {
            get { return ftpImag; }
            set
            {
                ftpImag = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Notifies as "JDFtpFullImageDirName", the property name, although its field has no JD
        /// prefix, so bindings must use the property name.
        /// </summary>
        public string JDFtpFullImageDirName
        {
            get { return ftpFullImageDirName; }
            set
            {
                ftpFullImageDirName = value;
                RaisePropertyChanged();
            }
        }
        public string JDFtpBarcodeImageDirName
        {
            get { return ftpBarcodeImageDirName; }
            set
            {
                ftpBarcodeImageDirName = value;
                RaisePropertyChanged();
            }
        }
        public int FtpCacheNum
        {
            get { return ftpCacheNum; }
            set
            {
                ftpCacheNum = value;
                RaisePropertyChanged();
            }
        }
    }
}
