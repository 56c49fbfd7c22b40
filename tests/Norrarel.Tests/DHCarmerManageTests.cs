using System;
using System.IO;
using System.Linq;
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
            File.WriteAllText(file, "Huaray Technology:A3600MG000(00112233)|A3600MG000|Left\n");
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
    }
}
