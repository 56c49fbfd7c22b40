/*
 * Adds to ISupportDetails a settable RecordTable of TDInfo detail records.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public interface ICommonLineInfo<TDInfo> : ISupportDetails where TDInfo: RecordInfo
    {
        RecordTable<TDInfo> Details { get; set; }
    }
}
