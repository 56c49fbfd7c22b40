/*
 * Declares a QR image renderer that returns encoded bytes, and a method that builds a string from
 * a prefix, a value dictionary and a secret key.
 */
using System.Collections.Generic;

namespace SyraZo
{
    public interface IBarcodePainter
    {
        /// <summary>
        /// QR二维码(256位RSA签名的长度大约是342)
        /// </summary>
        byte[] QR(string content, int width, int height);

        string GetEncryptSign(string prefix, Dictionary<string, object> values, string secret_key);
    }
}
