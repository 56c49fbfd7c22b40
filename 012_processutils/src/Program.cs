using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace process_utils
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 0) return;

            try
            {
                var runExePath = args[0];
                // Matches by file name alone, so a same-named program elsewhere counts; only the
                // first match is awaited.
                Process runningProcess = Process
                    .GetProcessesByName(Path.GetFileNameWithoutExtension(runExePath))
                    .FirstOrDefault();

                if (runningProcess != null)
                {
                    int timeout = 10000;
                    // Non-numeric input keeps the 10-second default.
                    if (args.Length >= 2 && int.TryParse(args[1], out int t))
                        timeout = t;

                    // The program starts even if this wait times out.
                    runningProcess.WaitForExit(timeout);
                    StartExeProcess(runExePath);
                }
                else
                {
                    StartExeProcess(runExePath);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private static void StartExeProcess(string exePath)
        {
            Process.Start(new ProcessStartInfo(exePath)
            {
                UseShellExecute = true,
                WorkingDirectory = Path.GetDirectoryName(exePath)
            });
        }
    }
}
