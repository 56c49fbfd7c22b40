// Namespaces 057's files import and use nothing of.

namespace TaskScheduler { internal static class NamespaceHolder { } }
namespace NORRAREL.Automation.Business.SignWeightUpload { internal static class NamespaceHolder { } }
namespace NORRAREL.Automation.Model.DeviceModel { internal static class NamespaceHolder { } }
namespace NORRAREL.Automation.Model.Common { internal static class NamespaceHolder { } }
namespace NORRAREL.Automation.SchemeService { internal static class NamespaceHolder { } }
namespace Camera.CCDCamera { internal static class NamespaceHolder { } }
