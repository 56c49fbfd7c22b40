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
            File.WriteAllText(script, "#!/bin/sh\necho started > " + mark + "\n");
            Process.Start("chmod", "+x " + script).WaitForExit();

            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "process_utils.exe");
            var p = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" \"{script}\" 100") { UseShellExecute = false });
            Assert.True(p.WaitForExit(20000));

            for (int i = 0; i < 100 && !File.Exists(mark); i++) Thread.Sleep(100);
            Assert.Equal("started", File.ReadAllText(mark).Trim());
        }
    }
}
