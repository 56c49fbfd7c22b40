// Namespaces 081's files import and use nothing of.

namespace LannoZo.BZJL
{
    internal static class NamespaceHolder
    {
    }
}

namespace BizEntity.Modles.ViewModel
{
    internal static class NamespaceHolder
    {
    }
}

namespace BizEntity.Modles.DBModel
{
    internal static class NamespaceHolder
    {
    }
}

namespace NORRAREL.Core.Common
{
    internal static class NamespaceHolder
    {
    }
}
