using PostSharp.Patterns.Diagnostics;
using System;
using System.Windows.Forms;

namespace ScanForOutbound_GetOff
{
    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        [Log]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Runs the message loop on this STA thread until the window closes; visual styles and
            // text rendering must be set before any control is created.
            Application.Run(new Form1());
        }
    }
}
