/*
 * Declares an item that can be identified by its name.
 */
namespace Push.Data
{
    public interface INamedItem
    {
        string Name { get; }
    }
}
