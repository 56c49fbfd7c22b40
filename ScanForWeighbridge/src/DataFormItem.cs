/*
 * Holds one record as seventeen public string properties, each a plain get/set over its own
 * private field. No member reads or writes another, so there is no shared state, no derived value
 * and no required order of assignment: callers fill and read each property on its own. Every field
 * is null until it is assigned, and the setters accept null, empty or any text without checks or
 * trimming.
 */
namespace ScanForWeighbridge
{
    /// <summary>
    /// Only the implicit parameterless constructor exists, so a new instance has every property
    /// null and is filled by assigning properties one at a time.
    /// </summary>
    public class DataFormItem
    {
        private string _containerNo;

        /// <summary>
        /// The value is stored exactly as given, with no case or whitespace normalisation, so code
        /// that compares container numbers sees whatever text the caller wrote.
        /// </summary>
        public string containerNo
        {
            get
            {
                return _containerNo;
            }
            set
            {
                _containerNo = value;
            }
        }

        //-------------------------------------------------------------------

        private string _ioStatus;

        /// <summary>
        /// This is independent of the status property further down; setting one never changes the
        /// other.
        /// </summary>
        public string ioStatus
        {
            get
            {
                return _ioStatus;
            }
            set
            {
                _ioStatus = value;
            }
        }

        //-------------------------------------------------------------------

        private string _roughWeight;

        /// <summary>
        /// Weights are kept as strings rather than numbers, and nothing here parses or validates
        /// them, so "12.5", "" and non-numeric text are all accepted; any arithmetic must parse the
        /// value first and handle failure.
        /// </summary>
        public string roughWeight
        {
            get
            {
                return _roughWeight;
            }
            set
            {
                _roughWeight = value;
            }
        }

        //-------------------------------------------------------------------

        private string _tareWeight;

        public string tareWeight
        {
            get
            {
                return _tareWeight;
            }
            set
            {
                _tareWeight = value;
            }
        }

        //-------------------------------------------------------------------

        private string _suttleWeight;

        /// <summary>
        /// Assigning roughWeight or tareWeight does not update this property. It holds only what
        /// was last assigned, so it can disagree with those two unless the caller keeps them
        /// consistent.
        /// </summary>
        public string suttleWeight
        {
            get
            {
                return _suttleWeight;
            }
            set
            {
                _suttleWeight = value;
            }
        }

        //-------------------------------------------------------------------

        private string _loadingWeight;

        public string loadingWeight
        {
            get
            {
                return _loadingWeight;
            }
            set
            {
                _loadingWeight = value;
            }
        }

        //-------------------------------------------------------------------

        private string _unloadingWeight;

        /// <summary>
        /// As with loadingWeight, this is a separate field; no code here relates it to the other
        /// weight properties.
        /// </summary>
        public string unloadingWeight
        {
            get
            {
                return _unloadingWeight;
            }
            set
            {
                _unloadingWeight = value;
            }
        }

        //-------------------------------------------------------------------

        private string _weighingTimeStr;

        /// <summary>
        /// The time is held as text with no enforced format, so a reader converting it to a
        /// DateTime must expect and handle strings that do not parse.
        /// </summary>
        public string weighingTimeStr
        {
            get
            {
                return _weighingTimeStr;
            }
            set
            {
                _weighingTimeStr = value;
            }
        }

        //-------------------------------------------------------------------

        private string _lineName;

        public string lineName
        {
            get
            {
                return _lineName;
            }
            set
            {
                _lineName = value;
            }
        }

        //-------------------------------------------------------------------

        private string _sourceOrgCodeName;

        public string sourceOrgCodeName
        {
            get
            {
                return _sourceOrgCodeName;
            }
            set
            {
                _sourceOrgCodeName = value;
            }
        }

        //-------------------------------------------------------------------

        private string _carNumber;

        public string carNumber
        {
            get
            {
                return _carNumber;
            }
            set
            {
                _carNumber = value;
            }
        }

        //-------------------------------------------------------------------

        private string _carNumberExtend;

        /// <summary>
        /// This is stored separately from carNumber; assigning either leaves the other unchanged,
        /// so a caller that needs both must set both.
        /// </summary>
        public string carNumberExtend
        {
            get
            {
                return _carNumberExtend;
            }
            set
            {
                _carNumberExtend = value;
            }
        }

        //-------------------------------------------------------------------

        private string _serialNumber;

        public string serialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                _serialNumber = value;
            }
        }

        //-------------------------------------------------------------------

        private string _opOrgName;

        public string opOrgName
        {
            get
            {
                return _opOrgName;
            }
            set
            {
                _opOrgName = value;
            }
        }

        //-------------------------------------------------------------------

        private string _opUserName;

        public string opUserName
        {
            get
            {
                return _opUserName;
            }
            set
            {
                _opUserName = value;
            }
        }

        //-------------------------------------------------------------------

        private string _status;

        /// <summary>
        /// This is free text with no fixed set of allowed values enforced, so any string, including
        /// null, is accepted.
        /// </summary>
        public string status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        //-------------------------------------------------------------------

        private string _memo;

        /// <summary>
        /// This holds free-form text, and stays null when it is never assigned, so readers should
        /// not assume it is an empty string.
        /// </summary>
        public string memo
        {
            get
            {
                return _memo;
            }
            set
            {
                _memo = value;
            }
        }
    }
}
