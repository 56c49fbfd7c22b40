/*
 * Two plain data holders: one carries a package's dimensions and weights as text, along with three
 * per-dimension boolean flags, and the other carries two type codes as text. Both wrap private
 * fields in get/set properties with no logic, so any conversion, validation or coordination
 * between values is left to the code that uses them.
 */
namespace ScanForOutbound_GetOff
{
    /// <summary>
    /// Every measurement stays a string exactly as assigned: nothing here parses units, checks
    /// ranges or rejects empty or null text. A new instance starts with each string null.
    /// </summary>
    public class PackageSize
    {
        private string length;
        private string width;
        private string height;
        /// <summary>
        /// Weight, InputWeight and VolumnWeight are stored separately, and none is derived from
        /// another, so callers must keep any relation between them in step.
        /// </summary>
        private string weight;
        private string inputWeight;
        private string volumnWeight;
        /// <summary>
        /// The three lock flags default to false and are independent of the dimension values;
        /// setting one does not stop the matching dimension from being reassigned.
        /// </summary>
        private bool lengthLock;
        private bool widthLock;
        private bool heightLock;
        public string Length
        {
            get
            {
                return this.length;
            }
            set
            {
                this.length = value;
            }
        }
        public string Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }
        public string Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }
        public string Weight
        {
            get
            {
                return this.weight;
            }
            set
            {
                this.weight = value;
            }
        }
        public string InputWeight
        {
            get
            {
                return this.inputWeight;
            }
            set
            {
                this.inputWeight = value;
            }
        }
        public string VolumnWeight
        {
            get
            {
                return this.volumnWeight;
            }
            set
            {
                this.volumnWeight = value;
            }
        }
        public bool LengthLock
        {
            get
            {
                return this.lengthLock;
            }
            set
            {
                this.lengthLock = value;
            }
        }
        public bool WidthLock
        {
            get
            {
                return this.widthLock;
            }
            set
            {
                this.widthLock = value;
            }
        }
        public bool HeightLock
        {
            get
            {
                return this.heightLock;
            }
            set
            {
                this.heightLock = value;
            }
        }
    }

    /// <summary>
    /// Both codes start null and are stored as given, with no set of allowed values enforced.
    /// </summary>
    public class ReqIoType
    {
        private string changeAddressType;
        private string returnType;
        public string ChangeAddressType
        {
            get
            {
                return this.changeAddressType;
            }
            set
            {
                this.changeAddressType = value;
            }
        }
        public string ReturnType
        {
            get
            {
                return this.returnType;
            }
            set
            {
                this.returnType = value;
            }
        }
    }
}
