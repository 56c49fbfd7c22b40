// Stand-in for PostSharp (not served): PostSharp.Aspects.OnMethodBoundaryAspect, woven by AspectInjector.
using AspectInjector.Broker;
using PostSharp.Extensibility;

namespace PostSharp.Aspects
{
    /// <summary>Runs its handlers before, after, on success of and on an exception in each method it marks.</summary>
    [Injection(typeof(MethodBoundaryRunner), Inherited = true)]
    public abstract class OnMethodBoundaryAspect : MulticastAttribute
    {
        public virtual void OnEntry(MethodExecutionArgs args)
        {
        }

        public virtual void OnSuccess(MethodExecutionArgs args)
        {
        }

        public virtual void OnException(MethodExecutionArgs args)
        {
        }

        public virtual void OnExit(MethodExecutionArgs args)
        {
        }
    }
}
