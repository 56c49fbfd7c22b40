using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using IxraNia;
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

        // The data channel reads a result frame whose header comes in two TCP reads.
        [Fact]
        public void AResultFrameWhoseHeaderArrivesInTwoPiecesIsStillRead()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var channel = new DataChanel("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, "standin-1.0");
            byte[] got = null;
            var arrived = new ManualResetEvent(false);
            channel.DetectResultHandler += (s, d) => { got = d; arrived.Set(); };
            channel.Start();
            try
            {
                using (var peer = listener.AcceptTcpClient())
                {
                    var stream = peer.GetStream();
                    // "WZIP", body length 5 (big-endian), command 1 (measure result), then status 0, reserved, 7 7 7.
                    var frame = new byte[] { 0x57, 0x5A, 0x49, 0x50, 0, 0, 0, 5, 1, 0, 0, 0, 0, 0, 7, 7, 7 };
                    stream.Write(frame, 0, 6);
                    stream.Flush();
                    Thread.Sleep(500);
                    stream.Write(frame, 6, frame.Length - 6);

                    Assert.True(arrived.WaitOne(5000));
                    Assert.Equal(new byte[] { 7, 7, 7 }, got);
                }
            }
            finally
            {
                channel.Close(false);
                listener.Stop();
            }
        }

        // With multi-velocity calibration on, Close also closes the channel to the camera's port 9020.
        [Fact]
        public void CloseAlsoClosesTheMultiVelocityChannel()
        {
            var camera = new StandInCamera();
            camera.Start();
            var velocity = new TcpListener(IPAddress.Loopback, 9020);
            velocity.Start();
            var config = Tools.XmlHelper.XmlPath;
            Tools.XmlHelper.XmlPath = Path.GetTempFileName();
            File.WriteAllText(Tools.XmlHelper.XmlPath, "<Config><cameraParam><IsUseMultiVelocityCalib>true</IsUseMultiVelocityCalib></cameraParam></Config>");
            var zynq = new IxraNia.IxraNia(new CameraInfoKey { IpAddress = "127.0.0.1", DataChanelPort = (ushort)camera.DataPort, ControlChanelPort = (ushort)camera.ControlPort, SoftVersion = camera.SoftVersion });
            try
            {
                zynq.Open();
                using (var peer = velocity.AcceptTcpClient())
                {
                    zynq.Close(false);
                    peer.ReceiveTimeout = 3000;
                    Assert.Equal(0, peer.GetStream().Read(new byte[1], 0, 1));
                }
            }
            finally
            {
                File.Delete(Tools.XmlHelper.XmlPath);
                Tools.XmlHelper.XmlPath = config;
                velocity.Stop();
                camera.Stop();
            }
        }
    }
}
