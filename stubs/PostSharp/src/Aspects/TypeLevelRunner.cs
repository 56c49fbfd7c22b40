// Stand-in for PostSharp (not served): the AspectInjector aspect that runs the advices of a TypeLevelAspect.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using AspectInjector.Broker;
using PostSharp.Aspects.Advices;
using PostSharp.Reflection;

namespace PostSharp.Aspects
{
    /// <summary>
    /// Woven around each property setter of a class a <see cref="TypeLevelAspect"/> marks: runs each
    /// <see cref="OnLocationSetValueAdvice"/> method whose <see cref="MulticastPointcut"/> selects the property, in
    /// place of the setter; the advice's <c>ProceedSetValue</c> runs the setter.
    /// </summary>
    [Aspect(Scope.Global)]
    public sealed class TypeLevelRunner
    {
        private static readonly ConcurrentDictionary<Type, Tuple<MethodInfo, MulticastPointcut>[]> advices =
            new ConcurrentDictionary<Type, Tuple<MethodInfo, MulticastPointcut>[]>();

        /// <summary>
        /// Only OnLocationSetValueAdvice runs here; PostSharp also weaves OnLocationGetValueAdvice
        /// and other advice kinds.
        /// </summary>
        [Advice(Kind.Around, Targets = Target.Setter)]
        public object Around(
            [Argument(Source.Instance)] object instance,
            [Argument(Source.Metadata)] MethodBase method,
            [Argument(Source.Arguments)] object[] arguments,
            [Argument(Source.Target)] Func<object[], object> target,
            [Argument(Source.Triggers)] Attribute[] triggers)
        {
            var property = LocationInterceptionRunner.PropertyOf(method);
            var location = new LocationInfo(property);
            Action<object> set = v => target(new[] { v });
            foreach (var aspect in AspectInstances.For<TypeLevelAspect>(method.DeclaringType, triggers).Reverse())
            {
                foreach (var advice in AdvicesOf(aspect.GetType()).Where(a => a.Item2 == null || a.Item2.Selects(property)).Reverse())
                {
                    var inner = set;
                    set = v =>
                    {
                        try
                        {
                            // GetCurrentValue reads the whole getter here; PostSharp reads from
                            // the next node.
                            advice.Item1.Invoke(aspect, new object[] { new LocationInterceptionArgs(instance, location, v, () => property.GetValue(instance), inner) });
                        }
                        catch (TargetInvocationException ex)
                        {
                            ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                        }
                    };
                }
            }
            set(arguments[0]);
            return null;
        }

        private static Tuple<MethodInfo, MulticastPointcut>[] AdvicesOf(Type aspectType)
        {
            return advices.GetOrAdd(aspectType, t => t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(m => m.IsDefined(typeof(OnLocationSetValueAdvice), true))
                .Select(m => Tuple.Create(m, m.GetCustomAttribute<MulticastPointcut>(true)))
                .ToArray());
        }
    }
}
