/*
 * Creates, clones, inserts, updates and deletes RecordInfo records, each returning a record, and
 * builds one from an object and an Edi result id.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public interface IBaseData<TInfo> where TInfo : RecordInfo
    {
        TInfo NewInfo();

        TInfo Clone(TInfo info);

        TInfo InsertEx(TInfo info);

        TInfo UpdateEx(TInfo info);

        TInfo DeleteEx(TInfo info);

        TInfo BuildFromEdi(object p, string ediResultId);
    }
}
