// Stand-in for PostSharp (not served): PostSharp.Aspects.LocationInterceptionAspect, woven by AspectInjector.
using AspectInjector.Broker;
using PostSharp.Extensibility;

namespace PostSharp.Aspects
{
    /// <summary>Runs in place of each read and write of the property it marks.</summary>
    [Injection(typeof(LocationInterceptionRunner), Inherited = true)]
    public abstract class LocationInterceptionAspect : MulticastAttribute
    {
        public virtual void OnGetValue(LocationInterceptionArgs args)
        {
            args.ProceedGetValue();
        }

        public virtual void OnSetValue(LocationInterceptionArgs args)
        {
            args.ProceedSetValue();
        }
    }
}
