/*
 * Gets and sets one mapped value on an untyped entity instance.
 */
namespace Push.Data.Server
{
    public interface IMapValue
    {
        object GetValue(object info);

        void SetValue(object info, object value);
    }
}
