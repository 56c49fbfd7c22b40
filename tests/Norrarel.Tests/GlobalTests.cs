using System;
using System.IO;
using Configuration;
using Global;
using HttpTransport;
using Xunit;

namespace Norrarel.Tests
{
    // 046 Global: process-wide static state, all in one class; InitialConfig reads from the working
    // folder, so these run apart from the other tests.
    [Collection("alone")]
    public class GlobalTests
    {
        [Fact]
        public void SettingAGlobalConfigPropertyFillsTheDataForThePage()
        {
            // The setter also copies the value into GlobalDataToVue.GlobalData under the
            // property's name.
            GlobalConfig.CompName = "station-7";

            Assert.Equal("station-7", GlobalConfig.CompName);
            Assert.Equal("station-7", GlobalDataToVue.GlobalData["CompName"]);
        }

        [Fact]
        public void InitParamAndSetConfigDataStoreTheLoginAddressAndSounds()
        {
            var login = new LoginData_Return { orgCode = "S001", orgName = "North", userCode = "10001", employeeName = "Zhang" };
            // LocalMacIPv4 gets the third argument, the combined "mac|ip", not the IP alone.
            GlobalConfig.InitParam("00-11-22-33-44-55", "127.0.0.1", "00-11-22-33-44-55|127.0.0.1", 3, IntPtr.Zero, login);
            GlobalConfig.SetConfigData(new SoundPath { strWarnVoice = "warn.wav" }, 2, "off", "on");

            Assert.Equal("Zhang", GlobalConfig.LoginInfoData.userName);
            Assert.Equal("S001", common.GlobalData.orgCode);
            Assert.Equal("127.0.0.1", common.GlobalData.LocalIPv4);
            Assert.Equal("00-11-22-33-44-55|127.0.0.1", GlobalDataToVue.GlobalData["LocalMacIPv4"]);
            Assert.Equal("warn.wav", GlobalConfig.SoundInfo.strWarnVoice);
            Assert.Equal(2, GlobalDataToVue.GlobalData["ScanSystemType"]);
        }

        [Fact]
        public void InitialConfigLoadsTheShippedScaleAndCameraSettings()
        {
            // These values differ from the shipped ones, so the asserts below prove that Init
            // replaced them.
            GlobalConfig.WeighConfig = new WeighSerialConfigModel { On = true, PortName = "COM9", BaudRate = 1, SampleCount = 99 };
            GlobalConfig.CameraConfig = new CameraConfigModel { On = true, ScanSpanLimit = 99, AcquisitionFrameRate = 1f };
            string cwd = Environment.CurrentDirectory;
            // Init reads from the current directory, which is process-wide. It is pointed at the
            // output folder and restored in finally.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                InitialConfig.Init();
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }

            Assert.False(GlobalConfig.WeighConfig.On);
            Assert.Equal("/dev/ttyS0", GlobalConfig.WeighConfig.PortName);
            Assert.Equal(9600, GlobalConfig.WeighConfig.BaudRate);
            // VarianceThreshold is not set above, so 0.5 can only come from the shipped file.
            Assert.Equal(0.5m, GlobalConfig.WeighConfig.VarianceThreshold);
            Assert.Equal(10, GlobalConfig.WeighConfig.SampleCount);
            Assert.False(GlobalConfig.CameraConfig.On);
            Assert.Equal(1, GlobalConfig.CameraConfig.ScanSpanLimit);
            Assert.Equal(10f, GlobalConfig.CameraConfig.AcquisitionFrameRate);
        }
    }
}
