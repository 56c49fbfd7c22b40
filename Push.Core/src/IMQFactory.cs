/*
 * Factory contract that opens a new IMQChannel, which the caller must dispose.
 */
namespace Push.Core
{
    public interface IMQFactory
    {
        IMQChannel CreateChannel();
    }
}
