using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using BizEntity;
using Gateway;
using HttpTransport;
using HttpTransport.DataService;
using NORRAREL.Automation.Model.HttpModel;
using Xunit;

namespace Norrarel.Tests
{
    // The client's gateway calls (049) against the gateway stand-in, started in-process on a free
    // port. The gateway address is static state: all in one class.
    [Collection("Gateway")]
    public class HttpTransportTests : IDisposable
    {
        private readonly GatewayServer gateway;
        private readonly string address;

        /// <summary>
        /// Each test gets a new gateway, loaded fresh from gateway-data.json on a new port, so data
        /// stored in one test is not seen by another.
        /// </summary>
        public HttpTransportTests()
        {
            gateway = GatewayServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-data.json"));
            int port = FreePort();
            gateway.Start(port);
            address = "127.0.0.1:" + port;
            MyHttpTransport.strServerIpAndPort = address;
            // Both addresses are static, which is why these tests share the "Gateway" collection.
            MyHttpTransport.strDwsSortQueryIpAndPort = address;
        }

        public void Dispose()
        {
            gateway.Stop();
        }

        /// <summary>
        /// Binds port 0 so the OS assigns a free port, then releases it for the caller.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static BaseRequest<LoginRequest> Login(string user, string password)
        {
            return new BaseRequest<LoginRequest> { devMac = "00-11", devType = "0", body = new LoginRequest { userName = user, password = password, mac = "00-11" } };
        }

        private static Code_Check_Input Check(string code, string queryType = "0")
        {
            return new Code_Check_Input { devMac = "00-11", devType = "0", body = new Code_Check_Body { queryValue = code, queryType = queryType, viewType = "1" } };
        }

        [Fact]
        public void LoginWithTheSeedUsersPasswordRecordsTheOperator()
        {
            var response = new HttpFacade().Login(Login("zhangsan", "123456"));

            Assert.True(response.isSuccess);
            Assert.Equal("10001", ServiceConfigHelper.CurrentUserInfo.userCode);
            Assert.Equal("上海转运中心", ServiceConfigHelper.CurrentUserInfo.orgName);
            Assert.False(string.IsNullOrEmpty(ServiceConfigHelper.GetUserToken()));
        }

        [Fact]
        public void LoginWithAWrongPasswordOrUnknownUserIsRefused()
        {
            var wrong = new HttpFacade().Login(Login("zhangsan", "000000"));
            var unknown = new HttpFacade().Login(Login("nobody", "123456"));

            Assert.False(wrong.isSuccess);
            // A refused login comes back with respcode "999" and this message.
            Assert.Equal("999", wrong.respcode);
            Assert.Equal("用户名或密码错误", wrong.respMessage);
            Assert.False(unknown.isSuccess);
        }

        [Fact]
        public void CheckCodeGivesTheCodeTypeAndRefusesAnUnknownCode()
        {
            var transport = new MyHttpTransport();
            var car = new Code_Check_Return_Data();
            var line = new Code_Check_Return_Data();
            var unknown = new Code_Check_Return_Data();

            // CheckCode returns "OK" on success. For an unknown code it returns another string,
            // with respcode "999".
            Assert.Equal("OK", transport.CheckCode(Check("9000000001"), ref car));
            Assert.Equal("CODE0004", car.data.queryNoType);
            Assert.Equal("南京网点", car.data.nextOrgCodeName);
            Assert.Equal("OK", transport.CheckCode(Check("L310000330100"), ref line));
            Assert.Equal("CODE0021", line.data.queryNoType);
            Assert.NotEqual("OK", transport.CheckCode(Check("XX404"), ref unknown));
            Assert.Equal("999", unknown.respcode);
        }

        [Fact]
        public void ChuteQueryGivesTheDestinationsLatticeAndInterceptsAWantedWaybill()
        {
            var facade = new HttpFacade();
            var request = new BaseRequest<DwsSortQueryRequest> { devMac = "00-11", devType = "0", body = new DwsSortQueryRequest { autoMode = "1", wayBillNo = "YT1000000001" } };

            var sorted = facade.DwsSortQueryNew(request);
            request.body.wayBillNo = "YT1000000009";
            var wanted = facade.DwsSortQueryNew(request);

            Assert.True(sorted.isSuccess);
            Assert.Equal("12", sorted.data.LATTICE_NO);
            Assert.Equal("苏-南京", sorted.data.DA_TOU_BI);
            Assert.Equal("320-01-12", sorted.data.EXTEND5);
            // A wanted waybill is marked by a DA_TOU_BI starting with "-" and INTERCEPT_FLAG "1".
            Assert.StartsWith("-", wanted.data.DA_TOU_BI);
            Assert.Equal("1", wanted.data.INTERCEPT_FLAG);
        }

        [Fact]
        public void TruckOperationIsStoredReadBackByCodeAndARepeatIsFlagged()
        {
            var transport = new MyHttpTransport();
            var input = new ScanForTruckOperation_Input { devMac = "00-11", devType = "0" };
            input.body.mac = "00-11";
            input.body.opRecord.waybillNo = "9000000002";
            input.body.opRecord.opCode = "139";
            input.body.opRecord.nextOrgCode = "330100";
            input.body.opRecord.lineNo = "L310000330100";
            var result = new Return_Common();
            var repeat = new Return_Common();
            var record = new Record_Return_Data();

            Assert.Equal("OK", transport.TruckOperation(input, ref result));
            // serverTime is a positive number held as a string.
            Assert.True(long.Parse(result.data.serverTime) > 0);
            Assert.Equal("OK", transport.QueryRecordByCode(Check("9000000002", "9"), ref record));
            Assert.Equal("139", record.data.busiData.opCode);
            Assert.Equal("杭州转运中心", record.data.busiData.nextOrgName);
            Assert.Equal("L310000330100", record.data.busiData.lineNo);
            // Repeating the same operation is refused with respcode "101", and only the first
            // upload is recorded.
            Assert.NotEqual("OK", transport.TruckOperation(input, ref repeat));
            Assert.Equal("101", repeat.respcode);
            Assert.Single(gateway.UploadsOf("/Norrarel_BusiGateway/client/generic"));
        }

        [Fact]
        public void NoGatewayIsReportedAsNoAnswer()
        {
            // Nothing listens on this port. The next test's constructor sets the address again.
            MyHttpTransport.strServerIpAndPort = "127.0.0.1:" + FreePort();
            var data = new Code_Check_Return_Data();

            string checkResult = new MyHttpTransport().CheckCode(Check("9000000001"), ref data);
            var response = new HttpFacade().GetCqNoByCpNo(new BaseRequest<QuerySwitchRequest> { body = new QuerySwitchRequest { queryValue = "沪A12345", queryType = "30" } });

            Assert.NotEqual("OK", checkResult);
            // With no answer, respMessage stays empty.
            Assert.True(string.IsNullOrEmpty(data.respMessage)); // the screens show 服务器掉线
            // The facade reports a call with no answer as "-999", with a message starting
            // "请求出现错误:".
            Assert.Equal("-999", response.respcode);
            Assert.StartsWith("请求出现错误:", response.respMessage);
        }

        [Fact]
        public void AsyncGetWithNoGatewayStillAnswersTheCallback()
        {
            var client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + FreePort() + "/") };
            var answered = new ManualResetEvent(false);
            // The starting value "none" tells a callback that never ran apart from one that passed
            // null.
            object result = "none";

            // Even when the request fails, the callback still runs, and it receives null.
            HttpHelp.GetAsync(client, "Norrarel_BusiGateway/api/searchBusiness", new Dictionary<string, object>(), r => { result = r; answered.Set(); });

            Assert.True(answered.WaitOne(10000));
            Assert.Null(result);
        }
    }
}
