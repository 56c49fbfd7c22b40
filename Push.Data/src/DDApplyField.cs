/*
 * Pairs a RecordField with a BaseInfoProperty; both are set in the constructor and are read-only
 * outside the class.
 */
using Push.Utils;

namespace Push.Data
{
    public class DDApplyField
    {
        public DDApplyField(RecordField field, BaseInfoProperty property)
        {
            Field = field;
            Property = property;
        }

        public RecordField Field
        {
            get;
            private set;
        }
        
        public BaseInfoProperty Property
        {
            get;
            private set;
        }
    }
}
