/*
 * Describes a symmetric cipher whose Encrypt and Decrypt accept either a key string or a
 * CryptoSymmetricKey produced by GenerateKey.
 */
namespace SyraZo
{
    public interface ICryptoSymmetric
    {
        CryptoSymmetricKey GenerateKey();
        byte[] Encrypt(string key, byte[] data);
        byte[] Encrypt(CryptoSymmetricKey key, byte[] data);
        byte[] Decrypt(string key, byte[] data);
        byte[] Decrypt(CryptoSymmetricKey key, byte[] data);
    }
}
