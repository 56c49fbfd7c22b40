/*
 * Immutable record of an operation type together with a master object and an item, fixed at
 * construction.
 */
namespace Push.BRAVEREN.Common
{
    public class OpEffect<MInfo, TInfo>
    {
        public OpEffect(OpType op, MInfo master, TInfo info)
        {
            Op = op;
            Master = master;
            Info = info;
        }

        public OpType Op { get; }

        public MInfo Master { get; }

        public TInfo Info { get; }
    }
}
