// Stand-in for PostSharp (not served): the trace-log mark of the PostSharp trace log.
namespace PostSharp.Patterns.Diagnostics
{
    /// <summary>Traces the marked class's methods; like <see cref="LogAttribute"/>, it does nothing here.</summary>
    public class TraceAttribute : LogAttribute
    {
    }
}
