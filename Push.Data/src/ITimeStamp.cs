/*
 * Declares a long timestamp that can be both read and written.
 */
namespace Push.Data
{
    public interface ITimeStamp
    {
        long TimeStamp { get; set; }
    }
}
