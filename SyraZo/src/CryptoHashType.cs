/*
 * Names the hash algorithm kinds, from MD5 through SHA512 plus SM3. Every member's EnumMember
 * value is spelled exactly like the member name.
 */
using System.Runtime.Serialization;

namespace SyraZo
{
    public enum CryptoHashType
    {
        [EnumMember(Value = "MD5")]
        MD5,
        [EnumMember(Value = "SHA1")]
        SHA1,
        [EnumMember(Value = "SHA256")]
        SHA256,
        [EnumMember(Value = "SHA384")]
        SHA384,
        [EnumMember(Value = "SHA512")]
        SHA512,
        [EnumMember(Value = "SM3")]
        SM3, //国密
    }
}
