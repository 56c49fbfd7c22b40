using System;
using System.Windows.Forms;

namespace ScanForResolveCar
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks on this STA thread until the main form closes.
            Application.Run(new Form1());
        }
    }
}
