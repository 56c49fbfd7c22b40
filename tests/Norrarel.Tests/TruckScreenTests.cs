using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CefSharp;
using common;
using DeviceService;
using Gateway;
using LannoZo;
using MyTcpSocket;
using MyWebSocket;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Norrarel.Tests
{
    // The truck screens (059 arrive, 062 depart, 065 unseal, 066 seal) as their Program starts them, through the shared
    // screen start against the gateway and device-service stand-ins in-process; the page's calls through the CefSharp
    // stand-in. One screen a class, in the station's collection.
    public abstract class TruckScreen : IDisposable
    {
        public readonly GatewayServer Gateway;
        public readonly DeviceServiceServer Device;
        public readonly Form Form;
        public readonly NorrarelWebView View;
        private readonly StationGateway station;

        protected TruckScreen(string address, Func<NorrarelWebView, Form> createForm, Action<MyWebSocketClass, Form> registerCallBacks)
        {
            station = new StationGateway();
            Gateway = station.Gateway;
            var config = ToolsSystemConfig.GetConfig();
            // The device service listens on the port from the same config the screen reads.
            Device = new DeviceServiceServer(int.Parse(config.DwsTcpConfig.DWStcpPort)) { Log = TextWriter.Null };
            Device.Start();

            Form = ScreenStart.Start(new[] { "zhangsan", "123456" }, address, url => createForm(new NorrarelWebView(url)), registerCallBacks);
            // Single throws unless the form holds exactly one web view.
            View = Form.Controls.OfType<NorrarelWebView>().Single();
            Form.Show();
        }

        public void Dispose()
        {
            // The device socket lives on: the screen start gave it the form's handler.
            HKSocket.GetHKSocket().OnReceiveData -= (EventHandler<ReceiveDataEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<ReceiveDataEventArgs>), Form, Form.GetType().GetMethod("ReceiveDataEvent"));
            // Teardown runs in reverse order of setup: the screen, its links, the device service,
            // then the gateway.
            Form.Close();
            Form.Dispose();
            StationGateway.StopScreenLinks();
            Device.Stop();
            station.Dispose();
        }

        /// <summary> The page calls the screen's core (and registers its callbacks under the names given). </summary>
        public object Page(string name, string method, string jsonArguments = "[]")
        {
            return View.webBrowser.JavascriptObjectRepository.Invoke(name, method, jsonArguments);
        }

        public void RegisterCallbacks(string core)
        {
            // Each callback is registered under its own name, which is the name PageCalls searches
            // for.
            foreach (var callback in new[] { "errormsgcallback", "datahistorycallback", "statisticaldata", "updateformdata" })
            {
                Page(core, "regist_" + callback, new JArray(callback).ToString());
            }
        }

        public List<string> PageCalls(string function)
        {
            // The list is read under a lock on itself and copied, so the result cannot change
            // after the lock is released.
            lock (View.webBrowser.PageCalls)
            {
                return View.webBrowser.PageCalls.Where(c => c.Name == function).Select(c => c.Json).ToList();
            }
        }

        /// <summary> The truck operations the gateway holds for this car and op code. </summary>
        public List<JToken> Operations(string car, int opCode)
        {
            // Uploads without a body.opRecord are skipped. Only records matching both the waybill
            // number and the op code are returned.
            return Gateway.UploadsOf("/Norrarel_BusiGateway/client/generic")
                .Select(u => u.Body["body"]?["opRecord"])
                .Where(r => r != null && (string)r["waybillNo"] == car && (int)r["opCode"] == opCode).ToList();
        }
    }

    public class ArriveCarScreen : TruckScreen
    {
        /// <summary>
        /// Each screen wires its websocket callbacks to its own form. Only the registrations differ
        /// between the screens.
        /// </summary>
        public ArriveCarScreen() : base(WebAddress.GetScanForArriveCarFrm(), view => new ScanForArriveCar.Form_ScanForArriveCar(view), (webSocket, form) =>
        {
            var screen = (ScanForArriveCar.Form_ScanForArriveCar)form;
            webSocket.RegisterArriveCarCallBack(screen.OutboundGetoffCallBack);
            webSocket.RegisterPortCallBack(screen.OutboundGetoffPortCallBack);
            webSocket.RegisterRankCallBack(screen.SetRank);
        }) { }
    }

    public class DepartScreen : TruckScreen
    {
        public DepartScreen() : base(WebAddress.GetScanForDepartFrm(), view => new ScanForDepart.Form_ScanForDepart(view), (webSocket, form) =>
        {
            var screen = (ScanForDepart.Form_ScanForDepart)form;
            webSocket.RegisterDepartCallBack(screen.OutboundGetoffCallBack);
            webSocket.RegisterPortCallBack(screen.OutboundGetoffPortCallBack);
            webSocket.RegisterRankCallBack(screen.SetRank);
        }) { }
    }

    public class ResolveCarScreen : TruckScreen
    {
        public ResolveCarScreen() : base(WebAddress.GetScanForResolveCarFrm(), view => new ScanForResolveCar.Form_ScanForResolveCar(view), (webSocket, form) =>
        {
            var screen = (ScanForResolveCar.Form_ScanForResolveCar)form;
            webSocket.RegisterResolveCarCallBack(screen.OutboundGetoffCallBack);
            webSocket.RegisterPortCallBack(screen.OutboundGetoffPortCallBack);
            webSocket.RegisterRankCallBack(screen.SetRank);
        }) { }
    }

    public class SealCarScreen : TruckScreen
    {
        public SealCarScreen() : base(WebAddress.GetScanForSealCarFrm(), view => new ScanForSealCar.Form_ScanForSealCar(view), (webSocket, form) =>
        {
            var screen = (ScanForSealCar.Form_ScanForSealCar)form;
            webSocket.RegisterSealCarCallBack(screen.OutboundGetoffCallBack);
            webSocket.RegisterPortCallBack(screen.OutboundGetoffPortCallBack);
            webSocket.RegisterRankCallBack(screen.SetRank);
        }) { }
    }

    /// <summary>
    /// Classes in one xUnit collection never run at the same time, so the station state is never
    /// shared between two running screens. The fixture gives one screen to all of the class's
    /// tests.
    /// </summary>
    [Collection("Station state")]
    public class ArriveCarScreenTests : IClassFixture<ArriveCarScreen>
    {
        private const string Core = "obj_ScanForArriveCar";
        private readonly ArriveCarScreen screen;

        public ArriveCarScreenTests(ArriveCarScreen screen)
        {
            this.screen = screen;
            // xUnit builds the class anew for each test, so the callbacks are registered again on
            // the shared screen.
            screen.RegisterCallbacks(Core);
        }

        [Fact]
        public void AScannedCarSignArrivesAtTheGateway()
        {
            screen.Page(Core, "scanAreaKeyPress", "[{\"input_ScanCode\":\"9000000002\"}]");

            // Exactly one upload must exist for this car and op code.
            var arrival = Assert.Single(screen.Operations("9000000002", 160));
            Assert.Equal("NEW", (string)arrival["auxOpCode"]);
            Assert.Equal("310000", (string)arrival["orgCode"]);
            // Page calls pile up across the class's tests, so only the latest entry is checked.
            Assert.Contains("9000000002", screen.PageCalls("datahistorycallback").Last());
        }

        [Fact]
        public void AnUnknownCodeIsRefusedAndNothingIsUploaded()
        {
            screen.Page(Core, "scanAreaKeyPress", "[{\"input_ScanCode\":\"8000000009\"}]");

            // An unknown code gets an error message on the page, and no operation is uploaded for
            // it.
            Assert.Contains("条码不存在:8000000009", screen.PageCalls("errormsgcallback").Last());
            Assert.Empty(screen.Operations("8000000009", 160));
        }
    }

    [Collection("Station state")]
    public class DepartScreenTests : IClassFixture<DepartScreen>
    {
        private const string Core = "obj_ScanForDepart";
        private readonly DepartScreen screen;

        public DepartScreenTests(DepartScreen screen)
        {
            this.screen = screen;
            screen.RegisterCallbacks(Core);
        }

        [Fact]
        public void AScannedCarSignDepartsToItsLinesNextOrg()
        {
            screen.Page(Core, "scanAreaClick", "[{\"input_ScanCode\":\"9000000001\"}]");

            var departure = Assert.Single(screen.Operations("9000000001", 140));
            Assert.Equal("320100", (string)departure["nextOrgCode"]);
            Assert.Contains("9000000001", screen.PageCalls("datahistorycallback").Last());
        }

        [Fact]
        public void AnUnknownCodeIsRefusedAndNothingIsUploaded()
        {
            screen.Page(Core, "scanAreaClick", "[{\"input_ScanCode\":\"8000000009\"}]");

            Assert.Contains("条码不存在:8000000009", screen.PageCalls("errormsgcallback").Last());
            Assert.Empty(screen.Operations("8000000009", 140));
        }

        [Fact]
        public void WithTheSiteLockedTheSiteAndLineStayOnTheFormAfterADeparture()
        {
            // checked_NextOrgCode set to true locks the site. This car code differs from the other
            // departure's, because the gateway's uploads are shared by the class.
            var form = new JObject { { "input_ScanCode", "9000000002" }, { "checked_NextOrgCode", true }, { "input_LineNo", "L310000320100" },
                { "input_LineName", "L310000320100" }, { "input_OrgName", "南京" }, { "input_NextOrgCode", "320100" } };
            screen.Page(Core, "scanAreaClick", new JArray(form).ToString());

            var departure = Assert.Single(screen.Operations("9000000002", 140));
            Assert.Equal("320100", (string)departure["nextOrgCode"]);
            // The page's form for the next scan.
            form = (JObject)JArray.Parse(screen.PageCalls("updateformdata").Last())[0];
            // The next scan's form has the car sign cleared, while the locked site and line are
            // kept.
            Assert.Equal("", (string)form["input_CarSignNum"]);
            Assert.Equal("320100", (string)form["input_NextOrgCode"]);
            Assert.Equal("L310000320100", (string)form["input_LineNo"]);
        }

        [Fact]
        public void ThePageGetsALinesNextOrg()
        {
            // The last argument names the page function the answer is sent to.
            screen.Page(Core, "getNextOrg", "[\"L310000320100\", \"\", \"onNextOrg\"]");

            var nextOrg = JArray.Parse(screen.PageCalls("onNextOrg").Last())[0];
            Assert.Equal("320100", (string)nextOrg["nextOrgCode"]);
        }
    }

    [Collection("Station state")]
    public class ResolveCarScreenTests : IClassFixture<ResolveCarScreen>
    {
        private const string Core = "obj_ScanForResolveCar";
        private readonly ResolveCarScreen screen;

        public ResolveCarScreenTests(ResolveCarScreen screen)
        {
            this.screen = screen;
            screen.RegisterCallbacks(Core);
        }

        [Fact]
        public void AScannedCarSignIsUnsealedAtTheGateway()
        {
            screen.Page(Core, "scanAreaClick", "[{\"input_ScanCode\":\"9000000001\",\"input_SignatureStatue\":\"正常\"}]");

            var unsealing = Assert.Single(screen.Operations("9000000001", 169));
            Assert.Equal("NEW", (string)unsealing["auxOpCode"]);
            Assert.Contains("9000000001", screen.PageCalls("datahistorycallback").Last());
        }

        [Fact]
        public void ThePageGetsTheSealStatesOfTheGateway()
        {
            screen.Page(Core, "checkIoType", "[\"onIoTypes\"]");

            Assert.Equal(new[] { "正常", "换轨" }, JArray.Parse(screen.PageCalls("onIoTypes").Last())[0]["ioTypes"].ToObject<string[]>());
        }

        [Fact]
        public void AnUnknownCodeIsRefusedAndNothingIsUploaded()
        {
            screen.Page(Core, "scanAreaClick", "[{\"input_ScanCode\":\"8000000009\"}]");

            Assert.Contains("条码不存在:8000000009", screen.PageCalls("errormsgcallback").Last());
            Assert.Empty(screen.Operations("8000000009", 169));
        }

        [Fact]
        public void TheServersResultForAnUnsealedCarIsShownInItsHistory()
        {
            screen.Page(Core, "scanAreaClick", "[{\"input_ScanCode\":\"9000000001\",\"input_SignatureStatue\":\"正常\"}]");

            ((ScanForResolveCar.Form_ScanForResolveCar)screen.Form).OutboundGetoffCallBack(new Return_Data_Websocket { wayBillNo = "9000000001", message = "解封车完成" });

            Assert.Contains("解封车完成", screen.PageCalls("datahistorycallback").Last());
        }
    }

    [Collection("Station state")]
    public class SealCarScreenTests : IClassFixture<SealCarScreen>
    {
        private const string Core = "obj_ScanForSealCar";
        private readonly SealCarScreen screen;

        public SealCarScreenTests(SealCarScreen screen)
        {
            this.screen = screen;
            screen.RegisterCallbacks(Core);
        }

        [Fact]
        public void AScannedCarSignIsSealedOnItsLine()
        {
            // The rear seal and the car's plate typed in the page's form, then the car sign scanned.
            screen.Page(Core, "scanAreaClick", "[{\"input_ScanCode\":\"9000000001\",\"input_LastSignatureNum\":\"QF0000001\",\"input_CarCode\":\"沪A12345\"}]");

            var sealing = Assert.Single(screen.Operations("9000000001", 139));
            Assert.Equal("L310000320100", (string)sealing["lineNo"]);
            // input_LastSignatureNum is uploaded as customData.backGateSealNo.
            Assert.Equal("QF0000001", (string)sealing["customData"]["backGateSealNo"]);
            Assert.Contains("9000000001", screen.PageCalls("datahistorycallback").Last());
        }

        [Fact]
        public void AnUnknownCodeIsRefusedAndNothingIsUploaded()
        {
            screen.Page(Core, "scanAreaClick", "[{\"input_ScanCode\":\"8000000009\"}]");

            Assert.Contains("条码不存在:8000000009", screen.PageCalls("errormsgcallback").Last());
            Assert.Empty(screen.Operations("8000000009", 139));
        }
    }
}
