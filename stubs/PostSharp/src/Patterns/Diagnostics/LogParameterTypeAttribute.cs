// Stand-in for PostSharp (not served): the trace log's parameter-type hint.
using System;

namespace PostSharp.Patterns.Diagnostics
{
    /// <summary>Names the type the trace log formats a parameter as; like <see cref="LogAttribute"/>, it does nothing here.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class LogParameterTypeAttribute : Attribute
    {
        public LogParameterTypeAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
