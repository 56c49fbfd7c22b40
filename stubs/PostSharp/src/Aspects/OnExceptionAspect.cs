// Stand-in for PostSharp (not served): PostSharp.Aspects.OnExceptionAspect, woven by AspectInjector.
using AspectInjector.Broker;
using PostSharp.Extensibility;

namespace PostSharp.Aspects
{
    /// <summary>Runs its handler when a method it marks throws.</summary>
    [Injection(typeof(MethodBoundaryRunner), Inherited = true)]
    public abstract class OnExceptionAspect : MulticastAttribute
    {
        public virtual void OnException(MethodExecutionArgs args)
        {
        }
    }
}
