/*
 * Factory methods that build OpData<TInfo> with type inference, leaving unused parts null.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public class OpData
    {
        public static OpData<TInfo> Build<TInfo>(TInfo info) where TInfo : RecordInfo
            => new OpData<TInfo>(info, null, null);

        public static OpData<TInfo> Build<TInfo>(TInfo info, object operation) where TInfo : RecordInfo
            => new OpData<TInfo>(info, operation, null);

        /// <summary>
        /// A separate name is needed because a string passed to Build would bind to its object
        /// operation parameter instead of the message.
        /// </summary>
        public static OpData<TInfo> BuildWithMsg<TInfo>(TInfo info, string opMsg) where TInfo : RecordInfo
            => new OpData<TInfo>(info, null, opMsg);

        public static OpData<TInfo> BuildWithMsg<TInfo>(TInfo info, object operation, string opMsg) where TInfo : RecordInfo
            => new OpData<TInfo>(info, operation, opMsg);
    }
}
