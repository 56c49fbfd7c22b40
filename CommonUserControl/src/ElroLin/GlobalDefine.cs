using System;
using System.IO;

namespace ElroLin
{
    public static class GlobalDefine
    {
        /// <summary>The settings folder beside the program (no trailing separator).</summary>
        public static string ConfigLocalPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config");
    }
}
