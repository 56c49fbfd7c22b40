/*
 * Describes a factory that maps the hash, symmetric and asymmetric enum choices to algorithm
 * objects. It also offers an ECDSA signing helper that takes a standard HashAlgorithmName, and two
 * converters from Base64 RSA keys to XML key strings.
 */
using System.Security.Cryptography;

namespace SyraZo
{
    public interface ICryptoFactory
    {
        ICryptoHash CreateHash(CryptoHashType type);
        ICryptoSymmetric CreateSymmetric(CryptoSymmetricType type);
        ICryptoAsymmetric CreateAsymmetric(CryptoAsymmetricType type);

        byte[] ECDsaSignData(byte[] data, string privateKey,
            HashAlgorithmName algorithm);

        string ToRsaXmlPrivateKey(string base64_privateKey);
        string ToRsaXmlPublicKey(string base64_publicKey);
    }

}
