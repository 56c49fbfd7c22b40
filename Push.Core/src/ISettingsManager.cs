/*
 * Read-only access to the configuration sections, including two separate RedisSettings instances,
 * Core_Redis and Cache_Redis.
 */
namespace Push.Core
{
    public interface ISettingsManager
    {
        SysSettings Sys { get; }
        MsgSrvSettings MsgSrv { get; }
        ProxySrvSettings ProxySrv { get; }
        IMSrvSettings IMSrv { get; }
        DomainProxySettings DomainProxy { get; }
        DbSettings Db_Manager { get; }
        RedisSettings Core_Redis { get; }
        RedisSettings Cache_Redis { get; }
    }
}
