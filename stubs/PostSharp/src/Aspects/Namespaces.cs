// Stand-in for PostSharp (not served): the namespaces PostSharp.Aspects.Configuration and
// PostSharp.Aspects.Serialization, which the code imports and uses nothing of.
namespace PostSharp.Aspects.Configuration
{
    internal static class NamespaceHolder
    {
    }
}

namespace PostSharp.Aspects.Serialization
{
    internal static class NamespaceHolder
    {
    }
}
