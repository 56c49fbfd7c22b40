/*
 * Contract that yields an IRedisDb for a given RedisSettings.
 */
namespace Push.Core
{
    public interface IRedisDbFactory
    {
        IRedisDb Get(RedisSettings settings);
    }
}
