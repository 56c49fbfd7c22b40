using System;
using System.IO;
using System.Threading;
using SyriVo;
using Xunit;

namespace Norrarel.Tests
{
    // CameraBLL is a singleton over the native barcode library: the stand-in libBarcodeSdk.so delivers what is appended
    // to its feed file ($BARCODESDK_FEED) through the callbacks CameraBLL registers.
    public class SyriVoCameraTests
    {
        [Fact]
        public void CodesAndCameraStateFromTheReadCodeSystemReachTheEvents()
        {
            // The feed file gets a unique name, so nothing from another run is read as input.
            string feed = Path.Combine(Path.GetTempPath(), "barcodesdk_feed_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(feed, "");
            // The feed path is set and the file is created empty before InitCamera.
            Environment.SetEnvironmentVariable("BARCODESDK_FEED", feed);
            var bll = CameraBLL.Instance;
            GW_ReadCodeResultModel result = null;
            string camera = null;
            bool? cameraState = null, systemState = null;
            // One event serves the code callback and the state callback. Each WaitOne consumes one
            // Set, so the code is waited for and then the state.
            var got = new AutoResetEvent(false);
            Action<GW_ReadCodeResultModel> onResult = r => { result = r; got.Set(); };
            CameraBLL.UpdateCameraStateHandler onCamera = (name, state) => { camera = name; cameraState = state; got.Set(); };
            Action<bool> onSystem = s => systemState = s;
            bll.GetGwReadCodeResultModelEvent += onResult;
            bll.UpdateCamera += onCamera;
            bll.ReadCodeSystemStateEvent += onSystem;
            try
            {
                Assert.True(bll.InitCamera(false));
                // onSystem sets no event, so the system state must be raised before InitCamera
                // returns.
                Assert.True(systemState);

                File.AppendAllText(feed, "code Cam_Top YT1234567890123\n");
                Assert.True(got.WaitOne(5000));
                Assert.Equal(new[] { "YT1234567890123" }, result.Barcode);
                Assert.Equal(new[] { "Cam_Top" }, result.CameraNames);
                Assert.Equal("YT1234567890123", result.ReadCodeDetails[0].Code);
                Assert.Equal("GR", result.PackResult);
                Assert.Equal(new[] { "Cam_Top" }, bll.GetAllCameraNames());

                File.AppendAllText(feed, "state Cam_Top 0\n");
                Assert.True(got.WaitOne(5000));
                Assert.Equal("Cam_Top", camera);
                Assert.False(cameraState);
            }
            finally
            {
                // CloseCamera runs while onSystem is still attached, so the closed system state
                // reaches it and is checked after the finally.
                bll.CloseCamera();
                bll.GetGwReadCodeResultModelEvent -= onResult;
                bll.UpdateCamera -= onCamera;
                bll.ReadCodeSystemStateEvent -= onSystem;
                File.Delete(feed);
            }
            Assert.False(systemState);
        }
    }
}
