/*
 * Names the asymmetric algorithm kinds; each member's EnumMember value is spelled exactly like its
 * own name.
 */
using System.Runtime.Serialization;

namespace SyraZo
{
    public enum CryptoAsymmetricType
    {
        [EnumMember(Value = "RSA")]
        RSA,
        [EnumMember(Value = "RSAJava")]
        RSAJava,
        [EnumMember(Value = "SM2")]
        SM2,//国密
    }
}
