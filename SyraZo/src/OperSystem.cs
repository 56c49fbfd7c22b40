/*
 * String constants for the operating-system names "Windows" and "Linux".
 */
using Push.Core;
namespace SyraZo {
    ///<summary>
    ///操作系统类型
    ///</summary>
    public class OperSystem {
        public const string Windows = "Windows";
        public const string Linux = "Linux";
    }
}
