/*
 * Gives static access to hash, symmetric and asymmetric algorithms. Each property asks
 * LocalOS.CryptoFactory for the matching algorithm type on every read and caches nothing, so two
 * reads are two separate factory calls. The Str* properties wrap a symmetric algorithm in
 * CryptoStringSymmetric, which moves text through UTF-8 bytes, the cipher and Base64, then back
 * again to decrypt. CryptoSymmetricKey bundles IV, key, padding and cipher mode for the keyed
 * overloads, and CryptoAsymmetricKey carries a public and a private key as strings.
 */
using Push;
using Push.Core;
using Push.Utils;
using System.Security.Cryptography;
namespace SyraZo {
    /// <summary>
    /// 密码学类
    /// </summary>
    public class Crypto {


        ///<summary>
        ///消息摘要MD5
        ///</summary>
        public static ICryptoHash MD5 { get => LocalOS.CryptoFactory.CreateHash(CryptoHashType.MD5); }

        ///<summary>
        ///消息摘要SHA1
        ///</summary>
        public static ICryptoHash SHA1 { get => LocalOS.CryptoFactory.CreateHash(CryptoHashType.SHA1); }

        ///<summary>
        ///消息摘要SHA256
        ///</summary>
        public static ICryptoHash SHA256 { get => LocalOS.CryptoFactory.CreateHash(CryptoHashType.SHA256); }

        ///<summary>
        ///消息摘要SHA384
        ///</summary>
        public static ICryptoHash SHA384 { get => LocalOS.CryptoFactory.CreateHash(CryptoHashType.SHA384); }

        ///<summary>
        ///消息摘要SHA512
        ///</summary>
        public static ICryptoHash SHA512 { get => LocalOS.CryptoFactory.CreateHash(CryptoHashType.SHA512); }

        ///<summary>
        ///消息摘要SM3
        ///</summary>
        public static ICryptoHash SM3 { get => LocalOS.CryptoFactory.CreateHash(CryptoHashType.SM3); }


        ///<summary>
        ///对称加密算法DES
        ///</summary>
        public static ICryptoSymmetric DES { get => LocalOS.CryptoFactory.CreateSymmetric(CryptoSymmetricType.DES); }

        ///<summary>
        ///对称加密算法AES
        ///</summary>
        public static ICryptoSymmetric AES { get => LocalOS.CryptoFactory.CreateSymmetric(CryptoSymmetricType.AES); }

        ///<summary>
        ///对称加密算法TripleDES
        ///</summary>
        public static ICryptoSymmetric TripleDES { get => LocalOS.CryptoFactory.CreateSymmetric(CryptoSymmetricType.TripleDES); }

        ///<summary>
        ///对称加密算法SM4
        ///</summary>
        public static ICryptoSymmetric SM4 { get => LocalOS.CryptoFactory.CreateSymmetric(CryptoSymmetricType.SM4); }


        ///<summary>
        ///字符串对称加密算法DES
        ///</summary>
        public static CryptoStringSymmetric StrDES { get => new CryptoStringSymmetric(DES); }

        ///<summary>
        ///字符串对称加密算法AES
        ///</summary>
        public static CryptoStringSymmetric StrAES { get => new CryptoStringSymmetric(AES); }

        ///<summary>
        ///字符串对称加密算法TripleDES
        ///</summary>
        public static CryptoStringSymmetric StrTripleDES { get => new CryptoStringSymmetric(TripleDES); }

        ///<summary>
        ///字符串对称加密算法SM4
        ///</summary>
        public static CryptoStringSymmetric StrSM4 { get => new CryptoStringSymmetric(SM4); }


        ///<summary>
        ///非对称加密算法RSA
        ///</summary>
        public static ICryptoAsymmetric RSA { get => LocalOS.CryptoFactory.CreateAsymmetric(CryptoAsymmetricType.RSA); }

        ///<summary>
        ///非对称加密算法RSA Java版本
        ///</summary>
        public static ICryptoAsymmetric RSAJava { get => LocalOS.CryptoFactory.CreateAsymmetric(CryptoAsymmetricType.RSAJava); }

        ///<summary>
        ///非对称加密算法SM2
        ///</summary>
        public static ICryptoAsymmetric SM2 { get => LocalOS.CryptoFactory.CreateAsymmetric(CryptoAsymmetricType.SM2); }

    }

    /// <summary>
    /// Holds no state apart from the wrapped algorithm, which is fixed at construction, and every
    /// call passes its own key.
    /// </summary>
    public class CryptoStringSymmetric {

        public CryptoStringSymmetric(ICryptoSymmetric symmetric) {
            this.Symmetric = symmetric;
        }

        public ICryptoSymmetric Symmetric { get; }

        /// <summary>
        /// The steps are UTF-8 encode, encrypt, then Base64 encode, so the result is printable
        /// text; the Decrypt overload taking the same kind of key runs these steps in reverse.
        /// </summary>
        public string Encrypt(string key, string text) {
            var bytes = text.ToUTF8Bytes();
            var val = Symmetric.Encrypt(key, bytes);
            return val.ToBase64String();
        }

        /// <summary>
        /// Uses the same steps as the string-key overload, but the key object also carries IV,
        /// padding and mode, and decryption needs the same four values to give back the original
        /// text.
        /// </summary>
        public string Encrypt(CryptoSymmetricKey key, string text) {
            var bytes = text.ToUTF8Bytes();
            var val = Symmetric.Encrypt(key, bytes);
            return val.ToBase64String();
        }

        /// <summary>
        /// The input must be Base64 as produced by Encrypt: it is decoded to cipher bytes,
        /// decrypted, and the plain bytes are read as UTF-8.
        /// </summary>
        public string Decrypt(string key, string encryptStr64) {
            var bytes = encryptStr64.ToBase64Bytes();
            var val = Symmetric.Decrypt(key, bytes);
            return val.ToUTF8String();
        }

        public string Decrypt(CryptoSymmetricKey key, string encryptStr64) {
            var bytes = encryptStr64.ToBase64Bytes();
            var val = Symmetric.Decrypt(key, bytes);
            return val.ToUTF8String();
        }
    }

    public class CryptoAsymmetricKey {
        public string PublicKey { get; set; }
        public string PrivateKey { get; set; }
    }

    /// <summary>
    /// Holds the key settings for one symmetric call; IV and Key are kept as plain strings with no
    /// checking here, while Padding and Mode use the .NET PaddingMode and CipherMode enums.
    /// </summary>
    public class CryptoSymmetricKey {
        public string IV { get; set; }
        public string Key { get; set; }

        public PaddingMode Padding { get; set; }
        public CipherMode Mode { get; set; }
    }

}
