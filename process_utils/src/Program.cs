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
                    // Under Mono a program started as `mono X.exe` bears the runtime's name; its command line names X.exe.
                    .Concat(Process.GetProcessesByName("mono-sgen").Where(p => Path.GetFileName(File.ReadAllText("/proc/" + p.Id + "/cmdline")
                        .Split('\0').Skip(1).FirstOrDefault(a => !a.StartsWith("-"))) == Path.GetFileName(runExePath)))
                    .FirstOrDefault();

                if (runningProcess != null)
                {
                    int timeout = 10000;
                    // Non-numeric input keeps the 10-second default.
                    if (args.Length >= 2 && int.TryParse(args[1], out int t))
                        timeout = t;

                    // The program starts even if this wait times out. Polls HasExited: under Mono,
                    // WaitForExit(timeout) returns at once for a process this program did not start.
                    System.Threading.Tasks.Task.Run(() => { while (!runningProcess.HasExited) System.Threading.Thread.Sleep(100); }).Wait(timeout);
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
