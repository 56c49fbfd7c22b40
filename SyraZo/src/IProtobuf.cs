/*
 * Declares a round trip between a DataTable and a byte array.
 */
using System.Data;

namespace SyraZo
{
    public interface IProtobuf
    {
        byte[] Serialize(DataTable dataTable);
        DataTable Deserialize(byte[] bytes);
    }
}
