// Stand-in for PostSharp (not served): PostSharp.Extensibility.MulticastAttributes.
using System;

namespace PostSharp.Extensibility
{
    /// <summary>Visibility and scope a pointcut selects; no flag of a group means any of that group.</summary>
    [Flags]
    public enum MulticastAttributes
    {
        Default = 0,
        Public = 64,
        Static = 128,
    }
}
