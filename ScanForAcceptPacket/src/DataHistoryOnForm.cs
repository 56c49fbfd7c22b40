/*
 * Holds one history row of fourteen text values, one per private field, for a form to show or
 * fill. Each public property passes its get and set through a matching private Get or Set method,
 * which reads or writes its field directly. Nothing is parsed, checked or converted, so every
 * value comes back exactly as it was stored. Each property and the constructor carry a
 * ForAllMethodsAdvice attribute with a pointcut expression, and the private methods give each
 * access a separate method.
 */
using PostSharp.Patterns.Diagnostics;
using NORRAREL.Accept.RoutedEvents.PacketConditionAspect;

namespace ScanForAcceptPacket
{
    public class DataHistoryOnForm
    {
        /// <summary>
        /// Every field starts as null and stays null until its property is set; no field is
        /// assigned by the constructor.
        /// </summary>
        private string _index;
        private string _code;
        private string _employeeName;
        private string _customerName;
        private string _cbxFee;
        private string _destOrgName;
        /// <summary>
        /// Weight, volumnWeight and the three dimensions are kept as text, so values such as
        /// "12.5", "" or non-numeric input are stored unchanged and any arithmetic must parse them
        /// first.
        /// </summary>
        private string _weight;
        private string _volumnWeight;
        private string _length;
        private string _width;
        private string _height;
        /// <summary>
        /// The scan time is a plain string with no date format enforced, so callers that sort or
        /// compare rows by time must agree on a format themselves.
        /// </summary>
        private string _scanTime;
        private string _state;
        private string _info;
        /// <summary>
        /// The pointcut text selects setters and getters of string type, which matches both
        /// accessors of this property; the same expression is repeated on all fourteen properties.
        /// </summary>
        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string index
        {
            get
            {
                // Reading goes through GetIndex, not the field, so both accessors pass through a
                // method call.
                return this.GetIndex();
            }
            set
            {
                // Assigning null or an empty string is accepted and overwrites any earlier value.
                this.SetIndex(value);
            }
        }
        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string code
        {
            get
            {
                return this.GetCode();
            }
            set
            {
                // Only the matching field changes, so the fourteen values can be set in any order.
                this.SetCode(value);
            }
        }
        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string strEmployeeName
        {
            get
            {
                return this.GetEmployeeName();
            }
            set
            {

                // Only _employeeName changes; no other field depends on it.
                this.SetEmployeeName(value);
            }
        }
        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string strCustomerName
        {
            get
            {
                return this.GetCustomerName();
            }
            set
            {
                this.SetCustomerName(value);
            }
        }

        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string strCbxFee
        {
            get
            {
                return this.GetCbxFee();
            }
            set
            {
                // The fee value is stored as given, with no numeric conversion.
                this.SetCbxFee(value);
            }
        }
        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string strDestOrgName
        {
            get
            {
                return this.GetDestOrgName();
            }
            set
            {
                this.SetDestOrgName(value);
            }
        }
        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string weight
        {
            get
            {
                return this.GetWeight();
            }
            set
            {
                this.SetWeight(value);
            }
        }
        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string volumnWeight
        {
            get
            {
                return this.GetVolumnWeight();
            }
            set
            {
                // volumnWeight is stored on its own; it is never worked out from length, width and
                // height here, so setting the dimensions leaves it unchanged.
                this.SetVolumnWeight(value);
            }
        }
        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string length
        {
            get
            {
                return this.GetLength();
            }
            set
            {
                this.SetLength(value);
            }
        }
        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string width
        {
            get
            {
                return this.GetWidth();
            }
            set
            {
                this.SetWidth(value);
            }
        }
        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string height
        {
            get
            {
                return this.GetHeight();
            }
            set
            {
                this.SetHeight(value);
            }
        }
        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string scanTime
        {
            get
            {
                return this.GetScanTime();
            }
            set
            {
                // Replaces the earlier scan time outright; no history of earlier values is kept.
                this.SetScanTime(value);
            }
        }
        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string state
        {
            get
            {
                return this.GetState();
            }
            set
            {
                // Any text is taken as a state, since no set of allowed values is checked.
                this.SetState(value);
            }
        }
        [ForAllMethodsAdvice(PointcutExpression = "where(set(string *)) || where(get(string *))")]
        public string info
        {
            get
            {
                return this.GetInfo();
            }
            set
            {
                this.SetInfo(value);
            }
        }
        /// <summary>
        /// The pointcut "execution(* *(..))" uses wildcards for any return type, any name and any
        /// parameter list, so it selects every method execution.
        /// </summary>
        [ForAllMethodsAdvice(PointcutExpression = "execution(* *(..))")]
        public DataHistoryOnForm()
        {
        }

        /// <summary>
        /// The private Get methods return the field reference as stored, so a property read right
        /// after a write returns the same string.
        /// </summary>
        private string GetIndex()
        {
            return _index;
        }

        /// <summary>
        /// The private Set methods assign with no guard, so the last write wins and a null value
        /// clears the field.
        /// </summary>
        private void SetIndex(string value)
        {
            _index = value;
        }

        private string GetCode()
        {
            return _code;
        }

        private void SetCode(string value)
        {
            _code = value;
        }

        private string GetEmployeeName()
        {
            return _employeeName;
        }

        private void SetEmployeeName(string value)
        {
            _employeeName = value;
        }

        private string GetCustomerName()
        {
            return _customerName;
        }

        private void SetCustomerName(string value)
        {
            _customerName = value;
        }

        private string GetCbxFee()
        {
            return _cbxFee;
        }

        private void SetCbxFee(string value)
        {
            _cbxFee = value;
        }

        private string GetDestOrgName()
        {
            return _destOrgName;
        }

        private void SetDestOrgName(string value)
        {
            _destOrgName = value;
        }

        private string GetWeight()
        {
            // Returns the stored text, for example "3.2" if that was assigned, never a number.
            return _weight;
        }

        private void SetWeight(string value)
        {
            _weight = value;
        }

        private string GetVolumnWeight()
        {
            return _volumnWeight;
        }

        private void SetVolumnWeight(string value)
        {
            _volumnWeight = value;
        }

        private string GetLength()
        {
            return _length;
        }

        private void SetLength(string value)
        {
            _length = value;
        }

        private string GetWidth()
        {
            return _width;
        }

        private void SetWidth(string value)
        {
            _width = value;
        }

        private string GetHeight()
        {
            return _height;
        }

        private void SetHeight(string value)
        {
            // Like the other dimensions, height keeps whatever unit or format the caller wrote.
            _height = value;
        }

        private string GetScanTime()
        {
            return _scanTime;
        }

        private void SetScanTime(string value)
        {
            _scanTime = value;
        }

        private string GetState()
        {
            return _state;
        }

        private void SetState(string value)
        {
            _state = value;
        }

        private string GetInfo()
        {
            // _info has no length limit here, so any string size is kept.
            return _info;
        }

        private void SetInfo(string value)
        {
            // Last private setter; like the other thirteen, it only assigns the value and does
            // nothing else.
            _info = value;
        }
    }
}
