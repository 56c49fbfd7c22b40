using System;
using System.IO;
using System.Linq;
using common;
using Gateway;
using NORRAREL.Automation.AcceptData;
using Xunit;

namespace Norrarel.Tests
{
    // NORRARELHttpTransport's code checks against the gateway stand-in, started in-process on a free
    // port that the station configuration (main and backup address) is pointed at.
    public class AcceptDataTests : IDisposable
    {
        private readonly GatewayServer gateway;

        public AcceptDataTests()
        {
            gateway = GatewayServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-data.json"));
            // Main and backup both point at this one port, so a fallback to the backup address
            // also reaches this gateway.
            int port = StationGateway.FreePort();
            gateway.Start(port);
            var server = ToolsSystemConfig.GetConfig().ServerConfig;
            server.ServerIP = server.ServerBackIP = "127.0.0.1";
            server.ServerPort = server.ServerBackPort = port.ToString();
        }

        public void Dispose()
        {
            gateway.Stop();
        }

        [Fact]
        public void KnownCodesComeBackWithTheirType()
        {
            var waybill = NORRARELHttpTransport.CheckCodesAndType(new[] { "YT1000000001" }, "171", "9000000001", false);
            // Split() with no separator splits on white space, giving a one-element array for the
            // single-argument overload.
            var carSign = NORRARELHttpTransport.CheckCodesAndType("9000000001".Split());

            Assert.Equal("200", waybill.ResultCode);
            Assert.Equal("CODE0001", waybill.Type);
            Assert.Equal("YT1000000001", waybill.Info);
            Assert.Equal("200", carSign.ResultCode);
            Assert.Equal("CODE0004", carSign.Type);
        }

        [Fact]
        public void UnknownCodeIsRefusedWithTheGatewaysMessage()
        {
            var result = NORRARELHttpTransport.CheckCodesAndType(new[] { "YT1000000001", "XX0000000000" }, "310");

            Assert.Equal("404", result.ResultCode);
            // A refusal carries an empty type, not null.
            Assert.Equal("", result.Type);
            Assert.Contains("XX0000000000", result.Info);
        }

        [Fact]
        public void CheckCodesKeysTheAnswerByResultCode()
        {
            Assert.Equal("200", NORRARELHttpTransport.CheckCodes(new[] { "BG1000000001" }).Keys.Single());
            Assert.Equal("404", NORRARELHttpTransport.CheckCodes(new[] { "XX0000000000" }).Keys.Single());
        }

        [Fact]
        public void NoGatewayGivesResult500()
        {
            // With both addresses on this port, nothing answers once it stops; no fallback can
            // succeed.
            gateway.Stop();

            var result = NORRARELHttpTransport.CheckCodesAndType(new[] { "YT1000000001" });

            Assert.Equal("500", result.ResultCode);
            Assert.False(string.IsNullOrEmpty(result.Info));
        }
    }
}
