// Stand-in for PostSharp (not served): the namespace PostSharp.Patterns.Contracts, which the code imports and uses
// nothing of.
namespace PostSharp.Patterns.Contracts
{
    internal static class NamespaceHolder
    {
    }
}
