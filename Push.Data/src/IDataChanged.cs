/*
 * Declares change tracking by property name: whether a property has changed, its original value,
 * and accepting the current changes.
 */
namespace Push.Data
{
    public interface IDataChanged
    {
        void AcceptChanges();

        bool IsChanged(string property);
        object GetOrigValue(string property);
    }  
}
