/*
 * Declares a converter from a string to its GB2312-encoded bytes.
 */
namespace SyraZo
{
    public interface IEncodeHelper
    {
        byte[] GetGB2312(string str);
    }
}
