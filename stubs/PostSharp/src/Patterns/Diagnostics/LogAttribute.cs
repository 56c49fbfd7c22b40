// Stand-in for PostSharp (not served): PostSharp.Patterns.Diagnostics.LogAttribute.
using PostSharp.Extensibility;

namespace PostSharp.Patterns.Diagnostics
{
    /// <summary>
    /// Marks a method for the PostSharp trace log. The project's own log helper lives in an assembly that uses this
    /// one, so the stand-in has nothing to write through: the mark changes no result and does nothing.
    /// </summary>
    public class LogAttribute : MulticastAttribute
    {
    }
}
