using System.IO;

namespace PrintPlugin.Properties
{
    /// <summary>
    /// 资源：预览中文语言文件（Resources/Chinese (Simplified).frl，嵌入程序集）
    /// </summary>
    internal class Resources
    {
        internal static byte[] Chinese__Simplified_
        {
            get
            {
                // A resource name that doesn't match the embedded name gives a null stream, and
                // CopyTo then throws. Each read copies a new array.
                using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("PrintPlugin.Resources.Chinese (Simplified).frl"))
                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }
    }
}
