using System;
using System.IO;
using System.Linq;
using System.Threading;
using LogisticsBaseCSharp;
using Xunit;

namespace Norrarel.Tests
{
    // LogisticsWrapper is a process-wide singleton over the native library: the stand-in libLogisticsBase64.so
    // delivers what is appended to its feed file ($VSLB_FEED) through the callbacks the wrapper registers.
    [Collection("LogisticsWrapper")]
    public class LogisticsWrapperTests
    {
        [Fact]
        public void CodeAndCameraStateFromTheReaderReachTheWrapperEvents()
        {
            string feed = Path.Combine(Path.GetTempPath(), "vslb_feed_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(feed, "");
            Environment.SetEnvironmentVariable("VSLB_FEED", feed);
            var w = LogisticsWrapper.Instance;
            LogisticsCodeEventArgs code = null;
            CameraStatusArgs state = null;
            // An AutoResetEvent resets after each WaitOne, so the second wait needs a new Set.
            var got = new AutoResetEvent(false);
            EventHandler<LogisticsCodeEventArgs> onCode = (s, e) => { code = e; got.Set(); };
            EventHandler<CameraStatusArgs> onState = (s, e) => { state = e; got.Set(); };
            // Handlers are attached before Start, so the first delivered line is not missed.
            w.CodeHandle += onCode;
            w.CameraDisconnectEventHandler += onState;
            try
            {
                // Initialization, then callback attachment, then Start. Zero is success.
                Assert.Equal(0, w.Initialization("./Cfg/LogisticsBase.cfg"));
                Assert.True(w.AttachCameraDisconnectCB());
                Assert.Equal(0, w.Start());

                // A feed line is "code", the camera id, then each code, separated by spaces.
                File.AppendAllText(feed, "code 192.168.1.20 YT1234567890123 JT0001\n");
                Assert.True(got.WaitOne(5000));
                Assert.Equal("192.168.1.20", code.CameraID);
                Assert.Equal(new[] { "YT1234567890123", "JT0001" }, code.CodeList);
                // A delivered code marks its camera online. The "offline" line below turns it off.
                Assert.True(w.GetCamerasStatus().Single().isOnline);

                File.AppendAllText(feed, "offline 192.168.1.20\n");
                Assert.True(got.WaitOne(5000));
                Assert.Equal("192.168.1.20", state.CameraKey);
                Assert.False(state.IsOnline);
                Assert.False(w.GetCamerasStatus().Single().isOnline);
            }
            finally
            {
                // The wrapper is a process-wide singleton, so the handlers are removed and the app
                // stopped even when an assert fails.
                w.CodeHandle -= onCode;
                w.CameraDisconnectEventHandler -= onState;
                w.StopApp();
                File.Delete(feed);
            }
        }
    }
}
