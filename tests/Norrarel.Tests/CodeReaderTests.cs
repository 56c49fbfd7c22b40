using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Camera;
using Xunit;

namespace Norrarel.Tests
{
    // Camera.CodeReader is one per process over the vslb code-reader library (stand-in libLogisticsBase64.so, fed
    // through the file in $VSLB_FEED); it shares LogisticsWrapper with LogisticsWrapperTests, hence the collection.
    [Collection("LogisticsWrapper")]
    public class CodeReaderTests
    {
        private static readonly string Feed = Path.Combine(Path.GetTempPath(), "codereader_feed_" + Guid.NewGuid().ToString("N") + ".txt");

        private static CodeReader Reader()
        {
            if (!File.Exists(Feed)) File.WriteAllText(Feed, "");
            Environment.SetEnvironmentVariable("VSLB_FEED", Feed);
            return CodeReader.GetInstance();
        }

        [Fact]
        public void ACodeReadByACameraReachesTheSubscribersWithItsCameraKey()
        {
            var reader = Reader();
            var got = new List<Data>();
            var done = new AutoResetEvent(false);
            CodeReader.ReceiveDataDelegate onData = d => { lock (got) got.Add(d); done.Set(); };
            reader.SetOperationType("揽收").SetOrg("S001").ReceiveDataEvent += onData;
            try
            {
                File.AppendAllText(Feed, "code 192.168.7.31 YT9876543210001\n");
                Assert.True(done.WaitOne(5000));
                Assert.Equal("YT9876543210001", got[0].CodeInfo);
                Assert.Equal("192.168.7.31", got[0].CameraKey);
                Assert.Equal("揽收", reader.OperationType);
            }
            finally
            {
                reader.ReceiveDataEvent -= onData;
            }
        }

        [Fact]
        public void CameraGoingOfflineAndBackRaisesTheStateEvent()
        {
            var reader = Reader();
            var seen = new List<List<CameraState>>();
            CodeReader.CameraStateChangedHandler onState = s => { lock (seen) seen.Add(s); };
            reader.CameraStateChangedEvent += onState;
            // The event whose list shows camera 192.168.7.32 in the given state, once it comes.
            Func<bool, CameraState> raised = ok =>
            {
                for (int i = 0; i < 250; i++, Thread.Sleep(20))
                    lock (seen)
                    {
                        var cam = seen.SelectMany(l => l).LastOrDefault(c => c.CameraKey == "192.168.7.32");
                        if (cam != null && cam.OK == ok) { seen.Clear(); return cam; }
                    }
                return null;
            };
            try
            {
                File.AppendAllText(Feed, "online 192.168.7.32\n");
                var online = raised(true);
                Assert.NotNull(online);
                Assert.Equal("192.168.7.32", CodeReader.GetTheCamera(online.CameraPtr).chSerialNumber);

                File.AppendAllText(Feed, "offline 192.168.7.32\n");
                Assert.NotNull(raised(false));
                Assert.False(reader.WorkingCameras.Single(s => s.CameraKey == "192.168.7.32").OK);

                File.AppendAllText(Feed, "online 192.168.7.32\n");
                Assert.NotNull(raised(true));
            }
            finally
            {
                reader.CameraStateChangedEvent -= onState;
            }
        }

        [Fact]
        public void TheCodeReaderCamerasAreListedAsType0Cameras()
        {
            Reader();
            File.AppendAllText(Feed, "online 192.168.7.33\n");
            List<BizEntity.HK_DEVICE_INFO> found = null;
            for (int i = 0; i < 250 && (found == null || !found.Any(d => d.SerialNumber == "192.168.7.33")); i++, Thread.Sleep(20))
                found = DHCarmerManage.ManageCarmer.FindLocalCarmerInfo("0");
            var cam = found.Single(d => d.SerialNumber == "192.168.7.33");
            Assert.Equal("stand-in", cam.ModelName);
            Assert.Equal("192.168.7.33", cam.UserDefinedName);
        }
    }
}
