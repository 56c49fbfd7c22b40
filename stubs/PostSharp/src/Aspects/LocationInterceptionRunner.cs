// Stand-in for PostSharp (not served): the AspectInjector aspect that runs LocationInterceptionAspect.
using System;
using System.Reflection;
using AspectInjector.Broker;
using PostSharp.Reflection;

namespace PostSharp.Aspects
{
    /// <summary>
    /// Woven around the getter and setter of each property a <see cref="LocationInterceptionAspect"/> marks: calls
    /// <c>OnGetValue</c>/<c>OnSetValue</c> with a <see cref="LocationInterceptionArgs"/> whose Proceed calls reach
    /// the next aspect or the accessor itself. <c>SetNewValue</c> from a read goes to the property's own setter,
    /// past the location aspects.
    /// </summary>
    [Aspect(Scope.Global)]
    public sealed class LocationInterceptionRunner
    {
        [ThreadStatic]
        private static PropertyInfo writingPast;

        [Advice(Kind.Around, Targets = Target.Getter | Target.Setter)]
        public object Around(
            [Argument(Source.Instance)] object instance,
            [Argument(Source.Metadata)] MethodBase method,
            [Argument(Source.Arguments)] object[] arguments,
            [Argument(Source.Target)] Func<object[], object> target,
            [Argument(Source.ReturnType)] Type returnType,
            [Argument(Source.Triggers)] Attribute[] triggers)
        {
            var property = PropertyOf(method);
            var location = new LocationInfo(property);
            var aspects = AspectInstances.For<LocationInterceptionAspect>(property, triggers);
            if (method.Name.StartsWith("get_"))
            {
                // PostSharp routes SetNewValue to the next node's setter, not straight to the
                // property.
                Action<object> writeOwn = v => WritePast(property, instance, v);
                Func<object> get = () => target(arguments);
                for (var i = aspects.Length - 1; i >= 0; i--)
                {
                    var aspect = aspects[i];
                    var inner = get;
                    get = () =>
                    {
                        var args = new LocationInterceptionArgs(instance, location, null, inner, writeOwn);
                        aspect.OnGetValue(args);
                        return args.Value;
                    };
                }
                return AspectInstances.Result(get(), returnType);
            }

            if (ReferenceEquals(writingPast, property))
                return target(arguments);
            Action<object> set = v => target(new[] { v });
            for (var i = aspects.Length - 1; i >= 0; i--)
            {
                var aspect = aspects[i];
                var inner = set;
                // GetCurrentValue reads the whole getter here, location aspects included;
                // PostSharp reads only the next node.
                set = v => aspect.OnSetValue(new LocationInterceptionArgs(instance, location, v, () => property.GetValue(instance), inner));
            }
            set(arguments[0]);
            return null;
        }

        private static void WritePast(PropertyInfo property, object instance, object value)
        {
            if (!property.CanWrite)
                return;
            writingPast = property;
            try
            {
                property.SetValue(instance, value);
            }
            finally
            {
                writingPast = null;
            }
        }

        internal static PropertyInfo PropertyOf(MethodBase accessor)
        {
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            foreach (var property in accessor.DeclaringType.GetProperties(flags))
                if (property.GetGetMethod(true) == accessor || property.GetSetMethod(true) == accessor)
                    return property;
            return accessor.DeclaringType.GetProperty(accessor.Name.Substring(4), flags);
        }
    }
}
