// Stand-in for PostSharp (not served): PostSharp.Patterns.Diagnostics.LogLevel.
namespace PostSharp.Patterns.Diagnostics
{
    public enum LogLevel
    {
        Off = 0,
    }
}
