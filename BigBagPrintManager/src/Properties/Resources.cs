using System.IO;

namespace BigBagPrintManager.Properties
{
    /// <summary>
    /// 内嵌资源：格口号打印模板（PrintTemplate/LatticeNoPrint.frx）
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Reads the embedded template afresh on every access and returns a new array each time.
        /// </summary>
        internal static byte[] LatticeNoPrint
        {
            get
            {
                using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("BigBagPrintManager.Properties.LatticeNoPrint.frx"))
                using (var bytes = new MemoryStream())
                {
                    // GetManifestResourceStream returns null when the name does not match the
                    // embedded resource, and this line then throws.
                    stream.CopyTo(bytes);
                    return bytes.ToArray();
                }
            }
        }
    }
}
