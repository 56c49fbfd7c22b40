// Stand-in for PostSharp (not served): the trace log's include/exclude switch.
using System;

namespace PostSharp.Patterns.Diagnostics
{
    /// <summary>Keeps the marked member in or out of the trace log; like <see cref="LogAttribute"/>, it does nothing here.</summary>
    public class IncludeExcludeLogAttribute : Attribute
    {
        public bool IsIncluded { get; set; }
    }
}
