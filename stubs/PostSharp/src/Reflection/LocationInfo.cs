// Stand-in for PostSharp (not served): PostSharp.Reflection.LocationInfo, the property an aspect intercepts.
using System;
using System.Reflection;

namespace PostSharp.Reflection
{
    public sealed class LocationInfo
    {
        internal LocationInfo(PropertyInfo property)
        {
            PropertyInfo = property;
        }

        public PropertyInfo PropertyInfo { get; }

        public string Name => PropertyInfo.Name;

        public Type LocationType => PropertyInfo.PropertyType;
    }
}
