// Stand-in for PostSharp (not served): PostSharp.Aspects.Advices.MulticastPointcut.
using System;
using System.Reflection;
using PostSharp.Extensibility;

namespace PostSharp.Aspects.Advices
{
    /// <summary>Selects the members of the marked class an advice applies to.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MulticastPointcut : Attribute
    {
        public MulticastTargets Targets { get; set; }

        public MulticastAttributes Attributes { get; set; }

        internal bool Selects(PropertyInfo property)
        {
            if (Targets != MulticastTargets.Default && (Targets & MulticastTargets.Property) == 0)
                return false;
            var accessor = property.GetGetMethod(true) ?? property.GetSetMethod(true);
            var isPublic = property.GetGetMethod() != null || property.GetSetMethod() != null;
            // Only Public and Static filter here; PostSharp honours every bit.
            if ((Attributes & MulticastAttributes.Public) != 0 && !isPublic)
                return false;
            if ((Attributes & MulticastAttributes.Static) != 0 && !accessor.IsStatic)
                return false;
            return true;
        }
    }
}
