using System.Collections.Generic;

namespace common
{
    /// <summary>
    /// Prefixes that mark a scanned code as a line code.
    /// </summary>
    public static class LineCodePrefix
    {
        public static List<string> LineCodePreFixCollect = new List<string>();
    }
}
