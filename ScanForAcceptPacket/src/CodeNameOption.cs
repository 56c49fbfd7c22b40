/*
 * Holds a value string and a label string, both null until set after construction.
 */
namespace ScanForAcceptPacket
{
    public class CodeNameOption
    {
        public CodeNameOption() { }
        public string value
        {
            get;
            set;
        }
        public string label
        {
            get;
            set;
        }
    }
}
