// The CommonUserControl sub-namespaces the screens import and use nothing of (yet).

namespace CommonUserControl.CommonHelper
{
    /// <summary>
    /// An empty type makes its namespace exist so using directives for it compile; each holder
    /// below serves only that and is needed while any file imports its namespace.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace CommonUserControl.DTO
{
    internal static class NamespaceHolder
    {
    }
}

namespace CommonUserControl.EntryForceControl
{
    internal static class NamespaceHolder
    {
    }
}

namespace CommonUserControl.Http
{
    internal static class NamespaceHolder
    {
    }
}

namespace CommonUserControl.MapForceControl
{
    internal static class NamespaceHolder
    {
    }
}

namespace CommonUserControl.PageCommonUserControl
{
    internal static class NamespaceHolder
    {
    }
}

namespace CommonUserControl.Script.HttpRequestEntity
{
    internal static class NamespaceHolder
    {
    }
}

namespace CommonUserControl.ServerDataSyncSetting
{
    internal static class NamespaceHolder
    {
    }
}

namespace CommonUserControl.UserControls
{
    internal static class NamespaceHolder
    {
    }
}
