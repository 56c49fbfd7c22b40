using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Norrarel.Tests
{
    public class DHCarmerManageTests
    {
        // Type 1: the cameras the vendor library enumerates (stand-in: the lines of $THRIDLIBRAY_DEVICES), keys renamed.
        [Fact]
        public void Type1CamerasComeFromTheVendorLibraryWithTheirKeyRenamed()
        {
            string file = Path.Combine(Path.GetTempPath(), "thridlibray_" + Guid.NewGuid().ToString("N") + ".txt");
            // One device per line, with fields split by "|" in the order serial, model,
            // user-defined name. Only the part of the serial before the colon is expected to
            // change.
            File.WriteAllText(file, "Huaray Technology:A3600MG000(00112233)|A3600MG000|Left\n");
            // Environment variables are process-wide. It is cleared in finally so later
            // enumerations do not read this file.
            Environment.SetEnvironmentVariable("THRIDLIBRAY_DEVICES", file);
            try
            {
                var cam = DHCarmerManage.ManageCarmer.FindLocalCarmerInfo("1").Single();
                Assert.Equal("Melnonex Technology:A3600MG000(00112233)", cam.SerialNumber);
                Assert.Equal("A3600MG000", cam.ModelName);
                Assert.Equal("Left", cam.UserDefinedName);
                Assert.Equal(0x85A4u, cam.nMacAddrHigh);
            }
            finally
            {
                Environment.SetEnvironmentVariable("THRIDLIBRAY_DEVICES", null);
                File.Delete(file);
            }
        }

        // Type 2: the cameras that answer the ONVIF discovery probe (a responder on loopback in place of the multicast group).
        [Fact]
        public void Type2CamerasAreThoseAnsweringTheDiscoveryProbe()
        {
            // ProbeAddress is static. It is saved here and put back in finally.
            var saved = common.Server.zk.ZkEnumerator.ProbeAddress;
            using (var camera = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                var answer = Task.Run(() =>
                {
                    IPEndPoint from = null;
                    string probe = Encoding.UTF8.GetString(camera.Receive(ref from));
                    // Only a probe for NetworkVideoTransmitter gets an answer. Any other probe
                    // gets none, and the enumeration would find no camera.
                    if (!probe.Contains("NetworkVideoTransmitter")) return;
                    byte[] match = Encoding.UTF8.GetBytes("<s:Envelope><s:Body><d:ProbeMatches><d:ProbeMatch><d:Scopes>onvif://www.onvif.org/type/video_encoder "
                        + "onvif://www.onvif.org/name/ZK%20Gate</d:Scopes><d:XAddrs>http://127.0.0.1/onvif/device_service</d:XAddrs></d:ProbeMatch></d:ProbeMatches></s:Body></s:Envelope>");
                    camera.Send(match, match.Length, from);
                });
                // The discovery probe goes to this loopback socket instead of the multicast group.
                common.Server.zk.ZkEnumerator.ProbeAddress = (IPEndPoint)camera.Client.LocalEndPoint;
                try
                {
                    var cam = DHCarmerManage.ManageCarmer.FindLocalCarmerInfo("2").Single();
                    // The model and the serial both take the host of XAddrs. The user-defined name
                    // is the URL-decoded name scope, so %20 becomes a space.
                    Assert.Equal("127.0.0.1", cam.ModelName);
                    Assert.Equal("127.0.0.1", cam.SerialNumber);
                    Assert.Equal("ZK Gate", cam.UserDefinedName);
                }
                finally
                {
                    common.Server.zk.ZkEnumerator.ProbeAddress = saved;
                }
            }
        }
    }
}
