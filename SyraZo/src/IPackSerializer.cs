/*
 * Declares a byte-array serializer; MsgSerializer implements it with MessagePack.
 */
namespace SyraZo
{
    public interface IPackSerializer
    {
        byte[] Serialize(object obj);
        T Deserialize<T>(byte[] bytes);
    }
}
