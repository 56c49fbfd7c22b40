/*
 * Declares converting a record to and from an object array laid out by its RecordSchema.
 */
namespace Push.Data
{
    public interface IDataMapping
    {
        RecordSchema Schema { get; }
        object[] Mapping();
        void Mapping(object[] listValues);
    }
}
