// Stand-in for PostSharp (not served): PostSharp.Serialization.PSerializableAttribute.
using System;

namespace PostSharp.Serialization
{
    /// <summary>
    /// Marks an aspect whose build-time state PostSharp serializes; here aspects are made at run time from their
    /// attribute data, so the mark needs no work.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
    public sealed class PSerializableAttribute : Attribute
    {
    }
}
