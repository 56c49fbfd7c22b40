namespace SyraZo
{
    /// <summary>
    /// RSA signing, verification, key conversion and encryption used in bank integration.
    /// </summary>
    public interface INbcbRSAUtil
    {
        /// <summary>
        /// 验证签名
        /// </summary>
        /// <param name="str">原文</param>
        /// <param name="sign">Base64签名</param>
        /// <param name="publicKey">PublicKey</param>
        /// <param name="encoding">编码(UTF-8,default ASCII)</param>
        bool SignCheck(string str, string sign, string publicKey, string encoding);
        /// <summary>
        /// 计算签名
        /// </summary>
        /// <param name="data">原文字节数组</param>
        /// <param name="privateKey">XmlPrivateKey</param>
        string Sign(byte[] data, string privateKey);

        /// <summary>
        /// 转换密钥
        /// </summary>
        string PrivateKeyToXml(string privateKey);

        /// <summary>
        /// 转换公钥
        /// </summary>
        string PublicKeyToXml(string publicKey);

        /// <summary>
        /// 私钥解密
        /// </summary>
        /// <param name="xmlPrivateKey">私钥XML</param>
        /// <param name="rgb">数据字节数组</param>
        byte[] Decrypt(string xmlPrivateKey, byte[] rgb);
        /// <summary>
        /// 公钥加密
        /// </summary>
        /// <param name="xmlPublicKey">公钥XML</param>
        /// <param name="rgb">数据字节数组</param>
        byte[] Encrypt(string xmlPublicKey, byte[] rgb);
        /// <summary>
        /// 私钥解密
        /// </summary>
        /// <param name="xmlPrivateKey">私钥</param>
        /// <param name="source">数据base64</param>
        string Decrypt(string xmlPrivateKey, string source);
        /// <summary>
        /// 公钥加密
        /// </summary>
        /// <param name="xmlPublicKey">公钥</param>
        /// <param name="source">数据</param>
        /// <returns>数据base64</returns>
        string Encrypt(string xmlPublicKey, string source);
    }
}
