// Namespaces 058's files import and use nothing of.

namespace NORRAREL.Automation.Model.HardWareModel { internal static class NamespaceHolder { } }
namespace NORRAREL.Automation.Model.UnDelievModel { internal static class NamespaceHolder { } }
namespace NORRAREL.Automation.Model.NLS { internal static class NamespaceHolder { } }
namespace NORRAREL.Automation.Model.ConfigModel { internal static class NamespaceHolder { } }
namespace NORRAREL.Automation.Model.DispenserWebMsgModel { internal static class NamespaceHolder { } }
namespace NORRAREL.Automation.Model.IoCommandModel { internal static class NamespaceHolder { } }
namespace NORRAREL.Automation.Business.HardWare { internal static class NamespaceHolder { } }
namespace MotorDriver.BLL { internal static class NamespaceHolder { } }
namespace MyTcpSocket.FxCore.SocketObject { internal static class NamespaceHolder { } }
namespace ScanForAcceptPacketGetOn.PropertyChanged { internal static class NamespaceHolder { } }
namespace BizEntity.TruckOutWayBillBizEntity { internal static class NamespaceHolder { } }
