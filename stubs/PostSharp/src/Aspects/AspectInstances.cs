// Stand-in for PostSharp (not served): keeps one aspect instance per marked member, as PostSharp does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PostSharp.Extensibility;

namespace PostSharp.Aspects
{
    /// <summary>
    /// AspectInjector builds the trigger attributes anew on each call; the aspects keep state between calls (their
    /// caches), so the first ones built for a member are kept and used for every later call. Aspects excluded on the
    /// member by <see cref="MulticastAttribute.AttributeExclude"/> are left out.
    /// </summary>
    internal static class AspectInstances
    {
        private static readonly ConcurrentDictionary<Tuple<MemberInfo, Type>, object> cache =
            new ConcurrentDictionary<Tuple<MemberInfo, Type>, object>();

        public static T[] For<T>(MemberInfo member, Attribute[] triggers) where T : class
        {
            return (T[])cache.GetOrAdd(Tuple.Create(member, typeof(T)), _ =>
            {
                var excluded = new HashSet<Type>(triggers.OfType<MulticastAttribute>().Where(t => t.AttributeExclude).Select(t => t.GetType()));
                return triggers.OfType<T>().Where(t => !excluded.Contains(t.GetType())).ToArray();
            });
        }

        /// <summary>What a method returns when an aspect gave no value: null, or the default of a value type.</summary>
        public static object Result(object value, Type returnType)
        {
            if (value == null && returnType != null && returnType != typeof(void) && returnType.IsValueType)
                return Activator.CreateInstance(returnType);
            return value;
        }
    }
}
