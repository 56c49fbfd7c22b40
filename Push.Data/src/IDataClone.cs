/*
 * Declares cloning an object, either by default or as steered by CloneSettings.
 */
namespace Push.Data
{
    public interface IDataClone
    {
        object Clone();

        object Clone(CloneSettings settings);
    }
}
