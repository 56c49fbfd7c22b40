using Xunit;

namespace Norrarel.Tests
{
    public class SerialPortPluginTests
    {
        private const string Port = "/dev/ttyUSB71";
        private const string Init = "\"SerialInitParam\":{\"PortName\":\"" + Port + "\",\"BaudRate\":9600}";

        [Fact]
        public void OpenWriteReadCloseAgainstEchoDevice()
        {
            var dev = DeviceStandIns.StartSerialDevice(Port, "EXEC:cat");
            try
            {
                var r = DeviceStandIns.RunPluginHost("SerialPortPlugin.dll", "SerialPortPlugin.SerialPlugin",
                    "{\"OpType\":\"Init\",\"InitCallback\":\"onInit\"," + Init + "}",
                    "{\"OpType\":\"Send\",\"SendCallback\":\"onSend\"," + Init + ",\"SerialExecParam\":{\"Data\":\"W12.50#\",\"EndSym\":\"#\",\"WaitMs\":2000}}",
                    "{\"OpType\":\"Send\",\"SendCallback\":\"onHex\"," + Init + ",\"SerialExecParam\":{\"Mode\":\"HEX\",\"Data\":\"41 0x42 23\",\"EndSym\":\"#\",\"WaitMs\":2000}}",
                    "{\"OpType\":\"IsOpen\",\"ConnectCallback\":\"onIsOpen\"," + Init + "}",
                    "{\"OpType\":\"List\",\"ListCallback\":\"onList\"}",
                    "{\"OpType\":\"Close\",\"CloseCallback\":\"onClose\"," + Init + "}");
                Assert.Equal(6, r.Count);
                Assert.StartsWith("window['onInit']({\"Success\":true", r[0]);
                Assert.Contains("\"Response\":\"W12.50#\"", r[1]);
                Assert.Contains("\"Response\":\"AB#\"", r[2]);
                Assert.Contains("\"IsOpen\":true", r[3]);
                Assert.Contains("\"" + Port + "\"", r[4]);
                Assert.Contains("\"Success\":true", r[5]);
            }
            finally { DeviceStandIns.Stop(dev); }
        }

        [Fact]
        public void ReplyAfterATimedOutSendHoldsOnlyItsOwnData()
        {
            var dev = DeviceStandIns.StartSerialDevice(Port, "EXEC:cat");
            try
            {
                var r = DeviceStandIns.RunPluginHost("SerialPortPlugin.dll", "SerialPortPlugin.SerialPlugin",
                    "{\"OpType\":\"Init\",\"InitCallback\":\"onInit\"," + Init + "}",
                    "{\"OpType\":\"Send\",\"SendCallback\":\"onFirst\"," + Init + ",\"SerialExecParam\":{\"Data\":\"W1\",\"WaitMs\":500}}",
                    "{\"OpType\":\"Send\",\"SendCallback\":\"onSecond\"," + Init + ",\"SerialExecParam\":{\"Data\":\"W2#\",\"EndSym\":\"#\",\"WaitMs\":2000}}");
                Assert.Equal(3, r.Count);
                Assert.Contains("\"Response\":\"W1\"", r[1]);
                Assert.Contains("\"Response\":\"W2#\"", r[2]);
            }
            finally { DeviceStandIns.Stop(dev); }
        }

        [Fact]
        public void ReplyWithoutItsTerminatorIsATimeout()
        {
            var dev = DeviceStandIns.StartSerialDevice(Port, "EXEC:cat");
            try
            {
                var r = DeviceStandIns.RunPluginHost("SerialPortPlugin.dll", "SerialPortPlugin.SerialPlugin",
                    "{\"OpType\":\"Init\",\"InitCallback\":\"onInit\"," + Init + "}",
                    "{\"OpType\":\"Send\",\"SendCallback\":\"onSend\"," + Init + ",\"SerialExecParam\":{\"Data\":\"W12.50\",\"EndSym\":\"#\",\"WaitMs\":300,\"Retry\":1}}");
                Assert.Equal(2, r.Count);
                Assert.Contains("{\"Success\":false,\"ErrorCode\":\"TIMEOUT\"", r[1]);
            }
            finally { DeviceStandIns.Stop(dev); }
        }

        [Fact]
        public void UnknownParityNameIsAFailedInit()
        {
            var r = DeviceStandIns.RunPluginHost("SerialPortPlugin.dll", "SerialPortPlugin.SerialPlugin",
                "{\"OpType\":\"Init\",\"InitCallback\":\"onInit\",\"SerialInitParam\":{\"PortName\":\"" + Port + "\",\"BaudRate\":9600,\"Parity\":\"Bogus\"}}");
            Assert.Single(r);
            Assert.StartsWith("window['onInit']({\"Success\":false", r[0]);
        }

        [Fact]
        public void OddHexFrameAndUnlistedPortAreRefused()
        {
            var dev = DeviceStandIns.StartSerialDevice(Port, "EXEC:cat");
            try
            {
                var r = DeviceStandIns.RunPluginHost("SerialPortPlugin.dll", "SerialPortPlugin.SerialPlugin",
                    "{\"OpType\":\"Init\",\"InitCallback\":\"i\",\"SerialInitParam\":{\"PortName\":\"/dev/ttyUSB79\",\"BaudRate\":9600}}",
                    "{\"OpType\":\"Init\",\"InitCallback\":\"i\"," + Init + "}",
                    "{\"OpType\":\"Send\",\"SendCallback\":\"s\"," + Init + ",\"SerialExecParam\":{\"Mode\":\"HEX\",\"Data\":\"ABC\",\"WaitMs\":10}}");
                Assert.Contains("\"Success\":false", r[0]);
                Assert.Contains("串口不存在", r[0]);
                Assert.Contains("{\"Success\":false,\"ErrorCode\":\"TIMEOUT\",\"Response\":\"HEX 长度错误\"}", r[2]);
            }
            finally { DeviceStandIns.Stop(dev); }
        }
    }
}
