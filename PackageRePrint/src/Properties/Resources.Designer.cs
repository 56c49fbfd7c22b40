namespace PackageRePrint.Properties {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PackageRePrint.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static byte[] GJ {
            get {
                return ((byte[])(ResourceManager.GetObject("GJ", resourceCulture)));
            }
        }
        
        internal static byte[] GJ_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("GJ_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] GJ航空 {
            get {
                return ((byte[])(ResourceManager.GetObject("GJ航空", resourceCulture)));
            }
        }
        
        internal static byte[] GJ航空_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("GJ航空_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] InboundVirtualPacketLabel {
            get {
                return ((byte[])(ResourceManager.GetObject("InboundVirtualPacketLabel", resourceCulture)));
            }
        }
        
        internal static byte[] InboundVirtualPacketLabelNew {
            get {
                return ((byte[])(ResourceManager.GetObject("InboundVirtualPacketLabelNew", resourceCulture)));
            }
        }
        
        internal static byte[] InboundVirtualPacketLabelNew_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("InboundVirtualPacketLabelNew_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] InboundVirtualPacketLabelNormal {
            get {
                return ((byte[])(ResourceManager.GetObject("InboundVirtualPacketLabelNormal", resourceCulture)));
            }
        }
        
        internal static byte[] InboundVirtualPacketLabelNormalNew {
            get {
                return ((byte[])(ResourceManager.GetObject("InboundVirtualPacketLabelNormalNew", resourceCulture)));
            }
        }
        
        internal static byte[] InboundVirtualPacketLabelNormalNew_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("InboundVirtualPacketLabelNormalNew_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] LatticeNoPrint {
            get {
                return ((byte[])(ResourceManager.GetObject("LatticeNoPrint", resourceCulture)));
            }
        }
        
        internal static byte[] LatticeNoPrintNew {
            get {
                return ((byte[])(ResourceManager.GetObject("LatticeNoPrintNew", resourceCulture)));
            }
        }
        
        internal static byte[] LatticeNoPrintNew_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("LatticeNoPrintNew_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] VIP {
            get {
                return ((byte[])(ResourceManager.GetObject("VIP", resourceCulture)));
            }
        }
        
        internal static byte[] VIP_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("VIP_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] VIP航空 {
            get {
                return ((byte[])(ResourceManager.GetObject("VIP航空", resourceCulture)));
            }
        }
        
        internal static byte[] VIP航空_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("VIP航空_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] WJ {
            get {
                return ((byte[])(ResourceManager.GetObject("WJ", resourceCulture)));
            }
        }
        
        internal static byte[] WJ_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("WJ_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] WJ航空 {
            get {
                return ((byte[])(ResourceManager.GetObject("WJ航空", resourceCulture)));
            }
        }
        
        internal static byte[] WJ航空_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("WJ航空_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] YX {
            get {
                return ((byte[])(ResourceManager.GetObject("YX", resourceCulture)));
            }
        }
        
        internal static byte[] YX_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("YX_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] YX航空 {
            get {
                return ((byte[])(ResourceManager.GetObject("YX航空", resourceCulture)));
            }
        }
        
        internal static byte[] YX航空_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("YX航空_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] 圆准达 {
            get {
                return ((byte[])(ResourceManager.GetObject("圆准达", resourceCulture)));
            }
        }
        
        internal static byte[] 圆准达_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("圆准达_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] 圆准达航空 {
            get {
                return ((byte[])(ResourceManager.GetObject("圆准达航空", resourceCulture)));
            }
        }
        
        internal static byte[] 圆准达航空_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("圆准达航空_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] 新包签打印 {
            get {
                return ((byte[])(ResourceManager.GetObject("新包签打印", resourceCulture)));
            }
        }
        
        internal static byte[] 普通 {
            get {
                return ((byte[])(ResourceManager.GetObject("普通", resourceCulture)));
            }
        }
        
        internal static byte[] 普通_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("普通_100x70", resourceCulture)));
            }
        }
        
        internal static byte[] 航空 {
            get {
                return ((byte[])(ResourceManager.GetObject("航空", resourceCulture)));
            }
        }
        
        internal static byte[] 航空_100x70 {
            get {
                return ((byte[])(ResourceManager.GetObject("航空_100x70", resourceCulture)));
            }
        }
    }
}
