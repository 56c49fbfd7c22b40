/*
 * Immutable bundle of a record, an untyped operation and an operation message, all set once in the
 * constructor.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public class OpData<TInfo> where TInfo : RecordInfo
    {
        public OpData(TInfo info, object operation, string opMsg)
        {
            Info = info;
            Operation = operation;
            OpMsg = opMsg;
        }

        public TInfo Info { get; }

        public object Operation { get; }

        public string OpMsg { get; }
    }
}
