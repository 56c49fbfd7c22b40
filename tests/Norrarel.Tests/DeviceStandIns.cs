using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Norrarel.Tests
{
    // Serial devices through a socat pseudo-terminal pair, and plug-ins run as the Electron host runs them (examples/PluginHost).
    internal static class DeviceStandIns
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        // socat links one end of a pty pair at `link`; the other end is `peer` (EXEC:cat echoes, SYSTEM:... feeds frames).
        public static Process StartSerialDevice(string link, string peer)
        {
            var p = Process.Start(new ProcessStartInfo("socat", $"PTY,link={link},raw,echo=0 \"{peer}\"") { UseShellExecute = false });
            // Until socat has made the link (slow on a loaded machine).
            for (int i = 0; i < 3000 && !File.Exists(link) && !p.HasExited; i++) Thread.Sleep(20);
            return p;
        }

        public static void Stop(Process p)
        {
            // SIGTERM, so that socat removes its link; waited for, so that the next device on the same link does not lose it
            // to this one's exit.
            try { if (!p.HasExited) Process.Start("kill", p.Id.ToString()).WaitForExit(); p.WaitForExit(60000); } catch { }
        }

        // Runs PluginHost under mono with the pty ioctl shim preloaded; returns every callback the plug-in made.
        public static List<string> RunPluginHost(string dll, string cls, params string[] json)
        {
            var psi = new ProcessStartInfo("mono", "PluginHost.exe " + dll + " " + cls + " -")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = Bin,
            };
            psi.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(Bin, "ptyshim.so");
            using (var p = Process.Start(psi))
            {
                foreach (var j in json) p.StandardInput.WriteLine(j);
                p.StandardInput.Close();
                var calls = new List<string>();
                p.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("callback: ")) lock (calls) calls.Add(e.Data.Substring(10)); };
                p.BeginOutputReadLine();
                // A plug-in that leaves its window open keeps the host running, as under Electron: stop it once every call
                // has answered (or after a minute).
                for (int i = 0; i < 600 && !p.WaitForExit(100); i++)
                {
                    lock (calls) if (calls.Count >= json.Length) break;
                }
                if (!p.HasExited) Stop(p);
                // Only the untimed wait also waits for the host's output to be read to its end.
                if (p.HasExited) p.WaitForExit();
                lock (calls) return new List<string>(calls);
            }
        }
    }
}
