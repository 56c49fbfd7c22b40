/*
 * Collects general system settings in one object that implements INotifyPropertyChanged. These
 * cover image save type, path and per-camera list, several time-named values, output mode, day
 * counts, frame and package limits, site and line names, memory and disk thresholds, and
 * compression and raw-save values. All eighteen properties share one pattern: the setter assigns
 * the private field, then RaisePropertyChanged sends the property name to the current subscribers
 * synchronously. No property validates, clamps or compares, so a negative threshold or an
 * unchanged value is stored and announced the same way. Integers start at zero and strings at
 * null.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyriVo.Configs
{
    class SystemParam : INotifyPropertyChanged
    {
        private string savePicType;
        private string cameraSavePicList;
        private int delayTime;
        private int trigerJudgeTime;
        private string savePicPath;
        private int outputMode;
        private int fileRmoveDay;
        private int waitMaxTime;
        private int packAgeFilterNum;
        private int maxFrame;
        private string siteName;
        private string lineName;
        private int misRecongation;
        private int memoryThreshold;
        private int diskThreshold;
        private int compressionRatio;
        private int saveRaw;
        private int clearImageDays;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is read once through ?., so a handler that unsubscribes during notification
        /// causes no null reference. With no handlers attached, the setter just stores the value.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName]string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
        public string SavePicType
        {
            get { return savePicType; }
            set
            {
                savePicType = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Kept as a single unparsed string. Whatever list format readers expect is not checked
        /// here, so a malformed list is accepted silently.
        /// </summary>
        public string CameraSavePicList
        {
            get { return cameraSavePicList; }
            set
            {
                cameraSavePicList = value;
                RaisePropertyChanged();
            }
        }
        public int DelayTime
        {
            get { return delayTime; }
            set
            {
                delayTime = value;
                RaisePropertyChanged();
            }
        }
        public int TrigerJudgeTime
        {
            get { return trigerJudgeTime; }
            set
            {
                trigerJudgeTime = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Stored as given, with no existence check, path normalization or trailing-separator
        /// handling on assignment.
        /// </summary>
        public string SavePicPath
        {
            get { return savePicPath; }
            set
            {
                savePicPath = value;
                RaisePropertyChanged();
            }
        }
        public int OutputMode
        {
            get { return outputMode; }
            set
            {
                outputMode = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// FileRmoveDay and ClearImageDays are separate fields, and setting one never updates the
        /// other.
        /// </summary>
        public int FileRmoveDay
        {
            get { return fileRmoveDay; }
            set
            {
                fileRmoveDay = value;
                RaisePropertyChanged();
            }
        }
        public int WaitMaxTime
        {
            get { return waitMaxTime; }
            set
            {
                waitMaxTime = value;
                RaisePropertyChanged();
            }
        }
        public int PackAgeFilterNum
        {
            get { return packAgeFilterNum; }
            set
            {
                packAgeFilterNum = value;
                RaisePropertyChanged();
            }
        }
        public int MaxFrame
        {
            get { return maxFrame; }
            set
            {
                maxFrame = value;
                RaisePropertyChanged();
            }
        }
        public string SiteName
        {
            get { return siteName; }
            set
            {
                siteName = value;
                RaisePropertyChanged();
            }
        }
        public string LineName
        {
            get { return lineName; }
            set
            {
                lineName = value;
                RaisePropertyChanged();
            }
        }
        public int MisRecongation
        {
            get { return misRecongation; }
            set
            {
                misRecongation = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Both thresholds are plain integers with no enforced range or relation to each other, and
        /// they read zero until assigned.
        /// </summary>
        public int MemoryThreshold
        {
            get { return memoryThreshold; }
            set
            {
                memoryThreshold = value;
                RaisePropertyChanged();
            }
        }
        public int DiskThreshold
        {
            get { return diskThreshold; }
            set
            {
                diskThreshold = value;
                RaisePropertyChanged();
            }
        }
        public int CompressionRatio
        {
            get { return compressionRatio; }
            set
            {
                compressionRatio = value;
                RaisePropertyChanged();
            }
        }
        public int SaveRaw
        {
            get { return saveRaw; }
            set
            {
                saveRaw = value;
                RaisePropertyChanged();
            }
        }
        public int ClearImageDays
        {
            get { return clearImageDays; }
            set
            {
                clearImageDays = value;
                RaisePropertyChanged();
            }
        }
    }
}
