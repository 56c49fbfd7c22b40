using MyWebSocket;
using System;
using System.Net.Sockets;

namespace ElectronicScreen {
    /// <summary>
    /// 颜色控制符
    /// </summary>
    public class MelnonexElectronicScreenColor {
        /// <summary>
        /// 红色
        /// </summary>
        public String Red;
        /// <summary>
        /// 绿色
        /// </summary>
        public String Green;
        /// <summary>
        /// 黄色
        /// </summary>
        public String Yellow;
        /// <summary>
        /// 蓝色
        /// </summary>
        public String Blue;
        /// <summary>
        /// 青色
        /// </summary>
        public String Cyan;
        /// <summary>
        /// 紫色
        /// </summary>
        public String Purple;
        /// <summary>
        /// White has no XML doc like the other colours; it is the same kind of inline control code.
        /// </summary>
        public String White;
        /// <summary>
        /// Every field is a public, writable instance field, so callers can replace a code; each
        /// instance starts with these defaults.
        /// </summary>
        public MelnonexElectronicScreenColor() {
            Red = "/@CR";
            Green = "/@CG";
            Yellow = "/@CY";
            Blue = "/@CB";
            Cyan = "/@CQ";
            Purple = "/@CZ";
            White = "/@CW";
        }
    }
}
