/*
 * Holds a set of reader settings as plain read-write properties, plus one shared instance created
 * on first use; nothing here checks or clamps the values.
 */
namespace DalreNo.Sense
{
    public class SenseConfig
    {
        /// <summary>
        /// Stays null until Default is first read.
        /// </summary>
        private static SenseConfig _default;

        private bool _isPower;
        private int _readerPower;
        private int _clearTime;
        private int _readTimeMax;
        private int _readMode;
        private int _readCount;
        private bool _isLog;

        public static SenseConfig Default
        {
            // The first read builds an instance whose fields are all false or 0, and later reads
            // return that same object, so a change made through Default is seen by every caller.
            get { return _default ?? (_default = new SenseConfig()); }
        }
        public bool IsPower
        {
            get { return _isPower; }
            set { _isPower = value; }
        }
        /// <summary>
        /// Any int is accepted, including zero and negative values.
        /// </summary>
        public int ReaderPower
        {
            get { return _readerPower; }
            set { _readerPower = value; }
        }
        public int ClearTime
        {
            get { return _clearTime; }
            set { _clearTime = value; }
        }
        public int ReadTimeMax
        {
            get { return _readTimeMax; }
            set { _readTimeMax = value; }
        }
        public int ReadMode
        {
            get { return _readMode; }
            set { _readMode = value; }
        }
        public int ReadCount
        {
            get { return _readCount; }
            set { _readCount = value; }
        }
        public bool IsLog
        {
            get { return _isLog; }
            set { _isLog = value; }
        }

    }
}
