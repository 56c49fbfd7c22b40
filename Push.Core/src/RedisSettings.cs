/*
 * Holds Redis connection settings: an endpoint list, a user name and a password.
 */
namespace Push.Core
{
    public class RedisSettings
    {
        public string[] Endpoints { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }
}
