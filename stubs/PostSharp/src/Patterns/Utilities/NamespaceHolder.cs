// Stand-in for PostSharp (not served): the namespace PostSharp.Patterns.Utilities, which the code imports and uses
// nothing of.
namespace PostSharp.Patterns.Utilities
{
    internal static class NamespaceHolder
    {
    }
}
