/*
 * Callback contract that receives a delivered message as MQDeliverEventArgs.
 */
namespace Push.Core
{
    public interface IMQConsumer
    {
        void Received(MQDeliverEventArgs args);
    }
}
