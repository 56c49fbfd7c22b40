using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Norrarel.Tests
{
    public class ProcessUtilsTests
    {
        [Fact]
        public void RelaunchesGivenProgramAfterWait()
        {
            var dir = Path.Combine(Path.GetTempPath(), "relaunch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var script = Path.Combine(dir, "app.sh");
            var mark = Path.Combine(dir, "started.txt");
            // The started program writes "started" into the mark file, which shows it ran.
            File.WriteAllText(script, "#!/bin/sh\necho started > " + mark + "\n");
            // Made executable so it can be started as a program.
            Process.Start("chmod", "+x " + script).WaitForExit();

            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "process_utils.exe");
            // process_utils.exe gets the program to start and the wait.
            var p = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" \"{script}\" 100") { UseShellExecute = false });
            Assert.True(p.WaitForExit(20000));

            // The started program runs apart from process_utils, so the mark can appear after it
            // has exited. It is polled for up to 10 s.
            for (int i = 0; i < 100 && !File.Exists(mark); i++) Thread.Sleep(100);
            Assert.Equal("started", File.ReadAllText(mark).Trim());
        }

        // A program started as `mono X.exe` is found by its path and started again only once it has ended.
        [Fact]
        public void WaitsForTheRunningMonoProgramToEndBeforeStartingIt()
        {
            var dir = Path.Combine(Path.GetTempPath(), "relaunch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var app = Path.Combine(dir, "app.exe");
            var log = Path.Combine(dir, "log.txt");
            // The log path is relative, so both runs write into dir through WorkingDirectory.
            File.WriteAllText(app + ".cs", "class P { static void Main() { System.IO.File.AppendAllText(\"log.txt\", \"start \"); System.Threading.Thread.Sleep(1500); System.IO.File.AppendAllText(\"log.txt\", \"end \"); } }");
            Process.Start("mcs", $"-out:\"{app}\" \"{app}.cs\"").WaitForExit();
            Process.Start(new ProcessStartInfo("mono", $"\"{app}\"") { UseShellExecute = false, WorkingDirectory = dir });
            // Waits until the first run has written, so it is running when process_utils looks for
            // it.
            for (int i = 0; i < 100 && !File.Exists(log); i++) Thread.Sleep(50);

            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "process_utils.exe");
            Assert.True(Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" \"{app}\" 8000") { UseShellExecute = false }).WaitForExit(20000));

            // 20 characters is the full length of the expected log.
            for (int i = 0; i < 100 && File.ReadAllText(log).Length < 20; i++) Thread.Sleep(100);
            // "start end start end " shows the second run began only after the first had ended,
            // 1.5 s in.
            Assert.Equal("start end start end ", File.ReadAllText(log));
        }
    }
}
