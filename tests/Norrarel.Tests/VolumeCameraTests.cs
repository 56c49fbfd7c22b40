using System;
using System.Threading;
using PritaRel;
using VolumeCamera3D;
using Xunit;

namespace Norrarel.Tests
{
    // VolumeCamera finds the stand-in camera by its UDP discovery (fixed ports 8106/8105), opens the WZIP control and
    // data channels, puts the camera into work mode and reports each measured parcel.
    public class VolumeCameraTests
    {
        [Fact]
        public void DiscoversTheCameraSetsItWorkingAndReadsOneVolume()
        {
            var camera = new StandInCamera();
            camera.Start();
            var vc = VolumeCamera.GetInstance();
            bool? state = null;
            VolumeMeasureData got = null;
            var arrived = new ManualResetEvent(false);
            EventHandler<bool?> onState = (s, e) => state = e;
            EventHandler<VolumeMeasureData> onVolume = (s, d) => { got = d; arrived.Set(); };
            vc.VolumeCameraState += onState;
            vc.GetVolumeMeasureData += onVolume;
            try
            {
                Assert.Equal(VOLUME_CAMERA_STATE.CAMERA_WORK, vc.InitVolumeCamera("127.0.0.1"));
                Assert.True(state);
                Assert.Equal(new byte[] { 3 }, camera.Value(0));   // running mode: work
                Assert.Equal(new byte[] { 0 }, camera.Value(5));   // laser open
                Assert.Equal(new byte[] { 0 }, camera.Value(8));   // grabbing

                Assert.Equal(1, camera.SendVolume(300, 200, 150));
                Assert.True(arrived.WaitOne(5000));
                Assert.Equal(30f, got.Length);
                Assert.Equal(20f, got.Width);
                Assert.Equal(15f, got.Height);
                Assert.Equal(9000f, got.Volume);
            }
            finally
            {
                vc.VolumeCameraState -= onState;
                vc.GetVolumeMeasureData -= onVolume;
                vc.CloseVolumeCamera();
                camera.Stop();
            }
        }
    }
}
