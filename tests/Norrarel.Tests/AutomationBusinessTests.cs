using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using common;
using Gateway;
using Global;
using HttpTransport;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.DAL;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using Xunit;

namespace Norrarel.Tests
{
    // The upload queues (031) against the gateway stand-in in-process on a free port, with the local
    // store of AutomationStoreTests.
    [Collection("Gateway")]
    public class AutomationBusinessTests : IDisposable
    {
        private const string OperationTotals = "/Norrarel_Monitor/Adapter/operationTotals";
        private readonly GatewayServer gateway;
        private readonly string address;

        public AutomationBusinessTests()
        {
            // Reading Folder runs AutomationStoreTests' static constructor first, which opens the
            // store and empties its tables.
            Assert.True(Directory.Exists(AutomationStoreTests.Folder));
            gateway = GatewayServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-data.json"));
            int port = FreePort();
            gateway.Start(port);
            address = "127.0.0.1:" + port;
            // A static address shared with the other Gateway-collection classes, which is why they
            // do not run in parallel.
            MyHttpTransport.strServerIpAndPort = address;
            Monitor(port);
            // Login must succeed before any upload; a failure shows here rather than as a callback
            // timeout.
            Assert.True(new HttpFacade().Login(new BaseRequest<LoginRequest> { devMac = "00-11", devType = "0", body = new LoginRequest { userName = "zhangsan", password = "123456", mac = "00-11" } }).isSuccess);
            GlobalConfig.bIsMonitorConnect = true;
        }

        public void Dispose()
        {
            gateway.Stop();
        }

        private static void Monitor(int port)
        {
            ToolsSystemConfig.GetConfig().MonitorConfig.MonitorIP = "127.0.0.1";
            ToolsSystemConfig.GetConfig().MonitorConfig.MonitorPort = port.ToString();
            ServiceConfigHelper.InitServerMonitorIP();
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick an unused port; the listener is stopped so the gateway can
            // bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string NewWaybill()
        {
            // Ticks has 18 digits today, so this gives "YT" plus the last 12; the last digit also
            // picks the store table (see 414).
            return "YT" + DateTime.Now.Ticks.ToString().Substring(6);
        }

        private static JObject Scan(string waybillNo, int opCode)
        {
            // Unix time in milliseconds.
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            return new JObject
            {
                { "body", new JObject { { "opRecord", new JObject
                {
                    { "waybillNo", waybillNo }, { "opCode", opCode }, { "containerNo", "C0001" }, { "createTime", now },
                    { "desOrgCode", "320100" }, { "pkgLength", "10" }, { "pkgWidth", "20" }, { "pkgHeight", "30" }, { "weighWeight", "1.5" }
                } } } }
            };
        }

        private static ExpWayBillCheckCallBackEntity Upload(string waybillNo, OpCodeEnum opCode)
        {
            // The callback runs on the queue's thread; TrySetResult ignores any second callback
            // instead of throwing.
            var done = new TaskCompletionSource<ExpWayBillCheckCallBackEntity>();
            ExpWayBillCheckBLL.EnqueueFacade(new ExpWayBillCheckQueueEntity
            {
                Id = Guid.NewGuid().ToString(), WaybillNo = waybillNo, OpCode = opCode, Request = Scan(waybillNo, (int)opCode), devType = "0",
                sourceOrgCode = "310000", destOrgCode = "320100", CallBack = result => done.TrySetResult(result)
            });
            // Up to 10 s for the callback.
            Assert.True(done.Task.Wait(10000), "no callback for " + waybillNo);
            return done.Task.Result;
        }

        private bool Seen(string path, string waybillNo, int timeoutMs = 10000)
        {
            // Polls the gateway's record of uploads every 50 ms until the waybill shows up or the
            // time runs out.
            var until = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now < until)
            {
                if (gateway.UploadsOf(path).Any(u => GatewayServer.Find(u.Body, "waybillNo") == waybillNo))
                {
                    return true;
                }
                Thread.Sleep(50);
            }
            return false;
        }

        [Fact]
        public void ACollectALoadAndAnUnloadEachReachTheGatewayAndAreCounted()
        {
            foreach (var (opCode, path) in new[]
            {
                (OpCodeEnum.Collect, "/Norrarel_BusiGateway/client/collect"),
                (OpCodeEnum.Loading, "/Norrarel_BusiGateway/cv/truckLoading"),
                (OpCodeEnum.Unloading, "/Norrarel_BusiGateway/cv/truckUnloading"),
            })
            {
                string waybillNo = NewWaybill();

                var result = Upload(waybillNo, opCode);

                Assert.True(result.IsSuccess, opCode + ": " + result.Code);
                Assert.Equal("000", result.Code);
                Assert.True(Seen(path, waybillNo), opCode + " not at " + path);
                Assert.True(Seen(OperationTotals, waybillNo), opCode + " not counted");
                // Last match, the newest upload for this waybill.
                var count = gateway.UploadsOf(OperationTotals).Last(u => GatewayServer.Find(u.Body, "waybillNo") == waybillNo).Body;
                // The count carries the opCode as its numeric value, e.g. "171".
                Assert.Equal(((int)opCode).ToString(), GatewayServer.Find(count, "opCode"));
                Assert.Equal("10001", GatewayServer.Find(count, "userCode"));
            }
        }

        [Fact]
        public void ARepeatedScanIsRefusedAndMarkedAsRepeat()
        {
            string waybillNo = NewWaybill();
            Assert.True(Upload(waybillNo, OpCodeEnum.Unloading).IsSuccess);

            var again = Upload(waybillNo, OpCodeEnum.Unloading);

            Assert.False(again.IsSuccess);
            // A repeat is refused with code 101 and extend1 "2".
            Assert.Equal("101", again.Code);
            Assert.Equal("2", again.extend1);
        }

        [Fact]
        public void ACountTheMonitorCannotTakeIsKeptAndSentAgainFromTheStore()
        {
            string waybillNo = NewWaybill();
            // Check rows are split over tables by the waybill's last digit: "YT…5" lands in
            // t_exp_waybill_check_5.
            int table = waybillNo.Last() - '0';
            // The monitor now points at a port nobody listens on, so the count fails and must be
            // kept in the store.
            Monitor(FreePort());

            Assert.True(Upload(waybillNo, OpCodeEnum.Loading).IsSuccess);
            // Only generated letters and digits are concatenated, so no quoting is needed.
            string countOf = "select count(*) from t_exp_waybill_check_" + table + " where WaybillNo = '" + waybillNo + "' and ExecuteSubject = 1 and Status = 0";
            var until = DateTime.Now.AddSeconds(10);
            // The failed count is written asynchronously; wait up to 10 s for its row.
            while (SQLiteHelper.SearchResult(countOf) == 0 && DateTime.Now < until)
            {
                Thread.Sleep(50);
            }
            Assert.Equal(1, SQLiteHelper.SearchResult(countOf));
            Assert.False(Seen(OperationTotals, waybillNo, 0));

            // Six minutes later, with the monitor back, the retry picks the row and sends its count.
            SQLiteHelper.ExecuteNonQuery("update t_exp_waybill_check_" + table + " set CreateTime = @t where WaybillNo = @w",
                new[] { new SQLiteParameter("@t", DateTime.Now.AddMinutes(-6).ToString("yyyy-MM-dd HH:mm:ss.fff")), new SQLiteParameter("@w", waybillNo) });
            // Back to the live gateway's port.
            Monitor(int.Parse(address.Split(':')[1]));
            var row = ExpWayBillCheckDAL.QueryCompensate(table, true).Single(r => r.WaybillNo == waybillNo);

            // The queue entity is rebuilt from the stored row, as the retry takes it.
            var retried = ExpWayBillCheckBLL.DataUpload(new ExpWayBillCheckQueueEntity { Id = row.Id, WaybillNo = row.WaybillNo, OpCode = (OpCodeEnum)row.OpCode, Request = row.Request, devType = row.DeviceType }, true);

            Assert.True(retried.IsSuccess);
            Assert.True(Seen(OperationTotals, waybillNo));
        }

        [Fact]
        public void AnExceptionAndAHandlingTimeAreDrainedToTheMonitor()
        {
            // Runs ExpWayBillCheckBLL's static constructor even when no earlier test has touched
            // the class, since this test uses it in no other way.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ExpWayBillCheckBLL).TypeHandle);
            string waybillNo = NewWaybill();

            ExceptionBLL.QueueException.Enqueue(new ExceptionEntity { waybillNo = waybillNo, unusualCode = "01", unusualMsg = "破损", opCode = 171, devType = "0", optTime = GatewayServer.Now() });
            ExceptionHandingTimeBLL.QueueException.Enqueue(new JObject { { "waybillNo", waybillNo }, { "handingTime", 35 } });

            Assert.True(Seen("/Norrarel_Monitor/automation/unusualExpress", waybillNo));
            var exception = gateway.UploadsOf("/Norrarel_Monitor/automation/unusualExpress").Last().Body;
            Assert.Equal("破损", GatewayServer.Find(exception, "unusualMsg"));
            Assert.Equal("310000", GatewayServer.Find(exception, "orgCode"));
            Assert.True(Seen("/Norrarel_MonitorGateway/exceptionDetail/add", waybillNo));
        }

        [Fact]
        public void ADeviceStatusIsStoredAtTheTimeItWasTaken()
        {
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            // Adding milliseconds to the epoch gives the UTC time to the second, so the row must
            // hold curTime as UTC, not local time.
            string saveTime = new DateTime(1970, 1, 1).AddMilliseconds(now).ToString("yyyy-MM-dd HH:mm:ss");

            DeviceStatusUploadBLL.InsertDeviceStatusToSqlite(new MyWebSocket.CameraInfoRequest { mac = "AA-05", type = "1", body = new MyWebSocket.CameraInfo { compMac = "AA-05", devType = "1", curTime = now } });

            Assert.Equal(1, SQLiteHelper.SearchResult("select count(*) from t_exp_device_status where SaveTime = '" + saveTime + "'"));
        }

        [Fact]
        public void TheWantedCheckFindsAWantedParcelAndPassesAnother()
        {
            var hit = new HttpBLL().CheckWanted("YT1000000009");
            var miss = new HttpBLL().CheckWanted("YT1000000001");
            var newestHit = new HttpBLL().NewestCheckWanted("YT1000000009");
            var newestMiss = new HttpBLL().NewestCheckWanted("YT1000000001");

            Assert.True(hit.IsSuccess);
            Assert.Equal("通缉件，请拦截", hit.Msg);
            Assert.False(miss.IsSuccess);
            Assert.True(newestHit.IsSuccess);
            // The newest check reports a hit with code -751.
            Assert.Equal("-751", newestHit.Code);
            Assert.False(newestMiss.IsSuccess);
        }
    }
}
