/*
 * Describes a keyed cache whose Set keeps a value for a given number of minutes.
 */
namespace SyraZo
{
    public interface IMemory
    {
        void Set(string key, object value, int minutes);
        object Get(string key);
        void Remove(string key);
        bool Contains(string key);
    }
}
