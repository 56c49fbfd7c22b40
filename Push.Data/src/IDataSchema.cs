/*
 * Declares exposure of a data object's RecordSchema.
 */
namespace Push.Data
{
    public interface IDataSchema
    {
        RecordSchema Schema { get; }
    }
}
