// Stand-in for PostSharp (not served): the named-log setting of the PostSharp trace log.
namespace PostSharp.Patterns.Diagnostics
{
    /// <summary>Sends the marked class's trace to the named log at the given level; like <see cref="LogAttribute"/>, it does nothing here.</summary>
    public class NamedLogAttribute : LogAttribute
    {
        public NamedLogAttribute(string name, LogLevel level)
        {
            Name = name;
            Level = level;
        }

        public string Name { get; }

        public LogLevel Level { get; }

        public bool IncludeLocation { get; set; }
    }
}
