/*
 * Opens an IRedisCounter for a server; db is -1 when the caller omits it.
 */
namespace SyraZo
{
    public interface IRedisFactory
    {
        IRedisCounter ConnectCounter(string server, int db = -1);
    }
}
