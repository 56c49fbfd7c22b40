using System.Collections.Generic;
using common;
using ElectronicScreen;
using LedBoard;
using MyWebSocket;
using Xunit;

namespace Norrarel.Tests
{
    // 008 LED board against stubs/LedBoard (TCP and UDP on a loopback port), set in NorrarelCommonConfig as the
    // station's settings give it; the monitor gateway's screen pushes reach the board through MyWebSocketClass.
    [Collection("Station state")]
    public class ElectronicScreenTests : System.IDisposable
    {
        // The settings file and the local store the program opens are made by their own tests' set-up first.
        static ElectronicScreenTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CommonTests).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(AutomationStoreTests).TypeHandle);
        }

        private readonly NorrarelCommonConfig shipped = new NorrarelCommonConfig
        {
            ElectronicScreenIp = NorrarelCommonConfig.Default.ElectronicScreenIp,
            ElectronicScreenPort = NorrarelCommonConfig.Default.ElectronicScreenPort,
            ElectronocScreenSuppplier = NorrarelCommonConfig.Default.ElectronocScreenSuppplier,
            ElectronocScreenCommunicationMode = NorrarelCommonConfig.Default.ElectronocScreenCommunicationMode,
        };

        // The shipped screen settings are put back for the other tests.
        public void Dispose()
        {
            NorrarelCommonConfig.Default.ElectronicScreenIp = shipped.ElectronicScreenIp;
            NorrarelCommonConfig.Default.ElectronicScreenPort = shipped.ElectronicScreenPort;
            NorrarelCommonConfig.Default.ElectronocScreenSuppplier = shipped.ElectronocScreenSuppplier;
            NorrarelCommonConfig.Default.ElectronocScreenCommunicationMode = shipped.ElectronocScreenCommunicationMode;
        }

        private static LedBoardDevice Board(int supplier, int mode)
        {
            var board = new LedBoardDevice();
            board.Start(0);
            NorrarelCommonConfig.Default.ElectronicScreenIp = "127.0.0.1";
            NorrarelCommonConfig.Default.ElectronicScreenPort = board.Port;
            NorrarelCommonConfig.Default.ElectronocScreenSuppplier = supplier;
            NorrarelCommonConfig.Default.ElectronocScreenCommunicationMode = mode;
            return board;
        }

        [Fact]
        public void TcpBoardShowsTheDefaultLinesThenPushedOrdersAndUnloaders()
        {
            var board = Board(0, 1);
            try
            {
                ElectronicScreenTcp.Init("", 0);
                Assert.Equal(1, ElectronicScreenTcp.ElectronicScreenTCPUDPState);
                Assert.NotNull(board.WaitFor("order area 02 colour 2 count 0"));

                MyWebSocketClass.DisplayOrder("KLB0001000000570010014000  57KLE00");
                Assert.NotNull(board.WaitFor("order area 01 colour 4 count 57"));

                MyWebSocketClass.DisplayUnloader(new List<string> { "张三", "欧阳明月清风" });
                Assert.Equal("page 4 add: 卸车员(9) | 张三(10) | 欧阳*风(10)", board.WaitFor("page 4"));
                Assert.Equal("page 5 delete", board.WaitFor("page 5"));
                Assert.DoesNotContain(board.Frames, f => f.StartsWith("bad"));
            }
            finally { board.Stop(); }
        }

        [Fact]
        public void TemplateBoardGetsTheOrderCountInItsLineSlot()
        {
            var board = Board(1, 1);
            try
            {
                ElectronicScreenTcp.Init("", 0);
                Assert.Equal("template: line 0 /@CG 0 | line 1 /@CG 0 | line 2 /@CG 0", board.WaitFor("template"));

                MyWebSocketClass.DisplayOrder("KLB0001000000570010011000  57KLE00");
                Assert.Equal("template: line 0 /@CG 0 | line 1 /@CR 57 | line 2 /@CG 0", board.WaitFor("template: line 0 /@CG 0 | line 1 /@CR"));
            }
            finally { board.Stop(); }
        }

        [Fact]
        public void TemplateBoardUnreachableAtStartGetsTheWholeTemplateOnceItAnswers()
        {
            var board = Board(1, 1);
            try
            {
                // As in a new process, and the first connect goes to a port nobody listens on.
                ElectronicScreenTcp.sendMelnonexData = new byte[211];
                var gone = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                gone.Start();
                NorrarelCommonConfig.Default.ElectronicScreenPort = ((System.Net.IPEndPoint)gone.LocalEndpoint).Port;
                gone.Stop();
                ElectronicScreenTcp.Init("", 0);
                Assert.Equal(2, ElectronicScreenTcp.ElectronicScreenTCPUDPState);

                NorrarelCommonConfig.Default.ElectronicScreenPort = board.Port;
                MyWebSocketClass.DisplayOrder("KLB0001000000570010011000  57KLE00");
                Assert.Equal("template: line 0 /@CG 0 | line 1 /@CR 57 | line 2 /@CG 0", board.WaitFor("template"));
            }
            finally { board.Stop(); }
        }

        [Fact]
        public void TextObjectThatNoLongerFitsTheRowStartsTheNextRow()
        {
            // 21 characters take 126 of the 128 dots, so "BB" goes to a second row at the left edge.
            var bytes = ScreenCommands.BuildTextObjects(new List<TextObject>
            {
                new TextObject { Text = new string('A', 21), Color = 1 },
                new TextObject { Text = "BB", Color = 2 },
            }, 0, 32);

            // Each item: scroll, x, y, width, colour, text, 0A.
            int second = System.Array.IndexOf(bytes, ScreenCommands.Separator) + 1;
            Assert.Equal("BB", System.Text.Encoding.ASCII.GetString(bytes, second + 5, 2));
            Assert.Equal(0, bytes[second + 1]);
            Assert.Equal(bytes[2] + ScreenCommands.CharHeight + 4, bytes[second + 2]);
        }

        [Fact]
        public void UdpBoardGetsTheLatestOrdersOnEachResend()
        {
            var board = Board(0, 0);
            try
            {
                ElectronicScreenUdp.Init("", 0);
                MyWebSocketClass.DisplayOrder("KLB0001000000570010022000 123KLE00");
                ElectronicScreenUdp.SendOrderToScreen(null, null);
                Assert.NotNull(board.WaitFor("order area 02 colour 2 count 123"));
                Assert.NotNull(board.WaitFor("order area 01 colour 2 count 0"));
            }
            finally { board.Stop(); }
        }
    }
}
