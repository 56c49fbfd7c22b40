/*
 * Names the two text encodings, Hex and Base64, each with an EnumMember value equal to its name.
 */
using System.Runtime.Serialization;

namespace SyraZo
{
    public enum CryptoEncoding
    {
        [EnumMember(Value = "Hex")]
        Hex,
        [EnumMember(Value = "Base64")]
        Base64,
    }
}
