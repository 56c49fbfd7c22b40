// Stand-in for PostSharp (not served): PostSharp.Extensibility.MulticastAttribute, the base of every aspect attribute.
using System;

namespace PostSharp.Extensibility
{
    /// <summary>
    /// Base of the aspect attributes. <see cref="AttributeExclude"/> on a member removes the aspects of the same type
    /// that reach it from its class.
    /// </summary>
    public abstract class MulticastAttribute : Attribute
    {
        public bool AttributeExclude { get; set; }
    }
}
