/*
 * Names the symmetric cipher kinds DES, AES, TripleDES and SM4. Each has an EnumMember value equal
 * to its name.
 */
using System.Runtime.Serialization;

namespace SyraZo
{
    public enum CryptoSymmetricType
    {
        [EnumMember(Value = "DES")]
        DES,
        [EnumMember(Value = "AES")]
        AES,
        [EnumMember(Value = "TripleDES")]
        TripleDES,
        [EnumMember(Value = "SM4")]
        SM4,//国密
    }
}
