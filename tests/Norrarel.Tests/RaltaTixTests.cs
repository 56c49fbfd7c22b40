using System;
using System.IO;
using System.Linq;
using System.Threading;
using Gateway;
using Newtonsoft.Json.Linq;
using RaltaTix;
using RaltaTix.DataCollector;
using Xunit;

namespace Norrarel.Tests
{
    // MainMonitor.OnStart as the station starts it, against the gateway stand-in on the address of App.config
    // (127.0.0.1:18653): the first collection runs at once and uploads the inventory; the first heartbeat fetches the
    // commands queued for the org (gateway-data.json: "hostname" for 310000), runs them through cmd.exe (stubs/cmd, in
    // the test folder, the current directory) and uploads and feeds back the answer.
    [Collection("RunAlone")]
    public class RaltaTixTests : IClassFixture<RaltaTixTests.Started>
    {
        public class Started : IDisposable
        {
            public readonly GatewayServer Gateway;

            public Started()
            {
                Gateway = GatewayServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-data.json"));
                Gateway.Start(18653);
                MainMonitor.OnStart("", "zhangsan", "codevision", "310000", "上海转运中心", "");
            }

            public JToken WaitFor(string path)
            {
                for (int i = 0; i < 600; i++)
                {
                    var upload = Gateway.UploadsOf(path).FirstOrDefault();
                    if (upload != null) return upload.Body;
                    Thread.Sleep(100);
                }
                throw new TimeoutException("nothing posted to " + path);
            }

            public void Dispose()
            {
                MainMonitor.OnStop();
                Gateway.Stop();
            }
        }

        private readonly Started started;

        public RaltaTixTests(Started started)
        {
            this.started = started;
        }

        [Fact]
        public void InventoryIsCollectedAndUploadedWithAToken()
        {
            var body = started.WaitFor("/logUp/uploadBasis/upload")["body"];

            Assert.Equal("codevision", (string)body["ApplicationCode"]);
            Assert.Equal("条码威视", (string)body["ApplicationName"]);
            Assert.Equal("310000", (string)body["OrgCode"]);
            Assert.Equal("zhangsan", (string)body["LoginUserName"]);
            Assert.Equal(NetworkUtility.GetMacAddress(), (string)body["MacAddress"]);
        }

        [Fact]
        public void RemoteCommandIsReceivedRunAndAnswered()
        {
            var heartbeat = started.WaitFor("/openApi/client/heartbeat");
            var output = started.WaitFor("/openApi/client/upload");
            var feedback = started.WaitFor("/openApi/client/feedback");

            Assert.Equal("310000", (string)heartbeat["orgCode"]);
            Assert.Equal("1", (string)output["commandId"]);
            Assert.Contains(Environment.MachineName, (string)output["result"]);
            Assert.Equal("1", (string)feedback["commandId"]);
            Assert.Equal("1", (string)feedback["status"]);
            Assert.Equal((string)heartbeat["macAddress"], (string)feedback["macAddress"]);
        }
    }

    // Run after the parallel tests, on their own: the collector forks processes and reads every process and interface
    // of the machine, and the shared-memory reads force a full collection; the timing of the device tests suffers.
    [CollectionDefinition("RunAlone", DisableParallelization = true)]
    public class RunAloneCollection
    {
    }
}
