/*
 * Declares a single hash contract that turns a byte array into a digest.
 */
namespace SyraZo
{
    public interface ICryptoHash
    {
        byte[] Compute(byte[] data);
    }
}
