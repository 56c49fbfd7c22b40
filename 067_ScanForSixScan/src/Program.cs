using System;
using System.Windows.Forms;

namespace ScanForSixScan
{
    static class Program
    {

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles must be enabled before the first window is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks in the message loop until Form1 closes. Windows Forms needs the STAThread
            // mark.
            Application.Run(new Form1());
        }
    }
}
