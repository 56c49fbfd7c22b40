// Stand-in for PostSharp (not served): PostSharp.Aspects.Advices.OnLocationSetValueAdvice.
using System;

namespace PostSharp.Aspects.Advices
{
    /// <summary>
    /// Marks a method of a <see cref="TypeLevelAspect"/> that runs, with a <see cref="LocationInterceptionArgs"/>, in
    /// place of each property setter its <see cref="MulticastPointcut"/> selects in the marked class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class OnLocationSetValueAdvice : Attribute
    {
    }
}
