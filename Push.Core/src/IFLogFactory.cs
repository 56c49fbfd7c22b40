/*
 * Contract that exposes four named IFlog instances, FxLog, DbLog, ApiLog and CustLog, so each kind
 * of output can go to its own log.
 */
namespace Push.Core
{
    //支持不同的类型称，可以往不同的渠道输出日志，例如RedisLog，FileLog，MySqlLog，MongoDb，ES等等
    public interface IFLogFactory
    {
        IFlog FxLog { get; }
        IFlog DbLog { get; }
        IFlog ApiLog { get; }
        IFlog CustLog { get; }
    }
}
