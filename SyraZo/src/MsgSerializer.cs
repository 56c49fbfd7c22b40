/*
 * Implements IPackSerializer with MessagePack. It uses the two custom DataTable and DataSet
 * formatters, a contractless resolver that includes private members for all other types, and LZ4
 * block-array compression.
 */
using MessagePack;
using MessagePack.Resolvers;

namespace SyraZo
{
    public class MsgSerializer : IPackSerializer
    {

        public MsgSerializer()
        {
            var resolver = MessagePack.Resolvers.CompositeResolver.Create(
                new MessagePack.Formatters.IMessagePackFormatter[]
                {
                    new MsgDataTableFormatter(),
                    new MsgDataSetFormatter()
                },
                new[] { ContractlessStandardResolverAllowPrivate.Instance });
            var msgpackoptions = MessagePackSerializerOptions.Standard.WithResolver(resolver).WithCompression(MessagePackCompression.Lz4BlockArray);
            // This sets the process-wide DefaultOptions, which Serialize and Deserialize below
            // rely on because they pass no options. An instance must be constructed before either
            // is called, and constructing one changes the defaults for every MessagePackSerializer
            // call.
            MessagePackSerializer.DefaultOptions = msgpackoptions;
        }

        public byte[] Serialize(object obj)
        {
            return MessagePackSerializer.Serialize(obj);
        }

        public T Deserialize<T>(byte[] bytes)
        {
            return MessagePackSerializer.Deserialize<T>(bytes);
        }
    }
}
