/*
 * Describes string helpers for GZip compression, a keyed SHA-256, and RSA and AES encryption. It
 * also declares DealRequest, which takes a source, a security key and a level.
 */
namespace SyraZo
{
    public interface IYonyouNcUtil
    {
        string GZipCompress(string rawString);
        string GZipDecompress(string zippedString);
        string Sha256(string str, string key);
        string RsaEncrypt(string pubkey, string data);
        byte[] RsaEncrypt(byte[] publickey, byte[] content);
        string AesEncrypt(string text, string key);

        string DealRequest(string source, string security_key, string level);
    }
}
