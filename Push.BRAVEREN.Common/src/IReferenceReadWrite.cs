/*
 * Copies a reference record and reads or writes its fields by property name.
 */
using Push.Data;

namespace Push.BRAVEREN.Common
{
    public interface IReferenceReadWrite
    {
        object Copy();

        bool Exists(string propName);

        RecordField GetField(string propName);

        object this[string propName] { get; set; }
    }
}
