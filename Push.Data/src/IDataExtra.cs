/*
 * Declares access to a data object's array of ExtraSettings.
 */
namespace Push.Data
{
    public interface IDataExtra
    {
        ExtraSettings[] Extras { get; } 
    }
}
