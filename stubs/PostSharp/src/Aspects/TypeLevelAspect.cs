// Stand-in for PostSharp (not served): PostSharp.Aspects.TypeLevelAspect, woven by AspectInjector.
using AspectInjector.Broker;
using PostSharp.Extensibility;

namespace PostSharp.Aspects
{
    /// <summary>
    /// An aspect on a class whose advice methods (<see cref="Advices.OnLocationSetValueAdvice"/> with a
    /// <see cref="Advices.MulticastPointcut"/>) run on the members of the class the pointcut selects.
    /// </summary>
    [Injection(typeof(TypeLevelRunner), Inherited = true)]
    public abstract class TypeLevelAspect : MulticastAttribute
    {
    }
}
