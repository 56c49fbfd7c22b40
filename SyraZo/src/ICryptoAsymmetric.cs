/*
 * Describes an asymmetric cipher contract in which keys come from GenerateKey. Public-key strings
 * encrypt and verify, and private-key strings decrypt and sign. The hash choice for signing is
 * passed as an untyped object.
 */
namespace SyraZo
{
    public interface ICryptoAsymmetric
    {
        CryptoAsymmetricKey GenerateKey();
        byte[] Encrypt(string publicKey, byte[] data);
        byte[] Decrypt(string privateKey, byte[] data);

        byte[] SignData(string privateKey, byte[] data, object halg);
        bool VerifyData(string publicKey, byte[] data, byte[] signature, object halg);
    }
}
