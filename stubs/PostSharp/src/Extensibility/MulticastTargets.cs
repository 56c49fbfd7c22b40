// Stand-in for PostSharp (not served): PostSharp.Extensibility.MulticastTargets.
using System;

namespace PostSharp.Extensibility
{
    /// <summary>Kinds of element a pointcut selects.</summary>
    [Flags]
    public enum MulticastTargets
    {
        Default = 0,
        Property = 512,
    }
}
