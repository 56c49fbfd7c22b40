// Stand-in for PostSharp (not served): the namespace PostSharp.Patterns.Diagnostics.Audited, which the code
// imports and uses nothing of.
namespace PostSharp.Patterns.Diagnostics.Audited
{
    internal static class NamespaceHolder
    {
    }
}
