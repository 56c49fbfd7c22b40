using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CefSharp;
using common;
using Gateway;
using Global;
using InboundVirtualPacketPrint;
using LannoZo;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.DAL;
using NORRAREL.Automation.Model.HttpModel;
using NorrarelControl;
using Xunit;

namespace Norrarel.Tests
{
    // 050's inbound virtual bag-label screen as Program starts it: the page form (#/print/inboundvirtualpacketprint,
    // Form_InboundVirtualPacketPrint through the CefSharp stand-in), against the gateway stand-in in-process; labels go to the FastReport stand-in's print folder and are
    // recorded in the local SQLite table t_bag_print_detail.
    [Collection("Station state")]
    public class InboundVirtualPacketPrintTests : IClassFixture<InboundVirtualPacketPrintTests.Screen>, IDisposable
    {
        public class Screen : IDisposable
        {
            public readonly GatewayServer Gateway;
            public readonly Form_InboundVirtualPacketPrint Form;
            public readonly NorrarelWebView View;
            private readonly StationGateway station;

            public Screen()
            {
                // An org whose code holds a letter (the label's UnpackOrgCode column takes it as text).
                station = new StationGateway(data => ((JArray)data["orgs"]).Add(new JObject { { "code", "32010A" }, { "name", "南京A网点" }, { "orgType", "网点" } }), httpHelp: true);
                Gateway = station.Gateway;
                // The factory reads GlobalConfig.LoginInfoData when ScreenStart calls it, not
                // here. The form therefore gets the login that the start has set by then.
                Form = (Form_InboundVirtualPacketPrint)ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetInboundVirtualPacketPrintFrm(),
                    (string url) => new Form_InboundVirtualPacketPrint(new NorrarelWebView(url), GlobalConfig.LoginInfoData));
                // Single throws unless the form holds exactly one web view.
                View = Form.Controls.OfType<NorrarelWebView>().Single();
                Form.Show();
            }

            public void Dispose()
            {
                Form.Close();
                Form.Dispose();
                StationGateway.StopScreenLinks();
                station.Dispose();
            }
        }

        private const string Busi = "/Norrarel_BusiGateway";
        private readonly Screen screen;
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own GUID folder.
        /// Printed() then counts only that test's labels.
        /// </summary>
        private readonly string printDir = Path.Combine(Path.GetTempPath(), "ivp-" + Guid.NewGuid().ToString("N"));

        public InboundVirtualPacketPrintTests(Screen screen)
        {
            this.screen = screen;
            Environment.SetEnvironmentVariable("FASTREPORT_PRINT_DIR", printDir);
        }

        public void Dispose()
        {
            // Cleared and removed after each test. The delete is recursive because labels may sit
            // in subfolders.
            Environment.SetEnvironmentVariable("FASTREPORT_PRINT_DIR", null);
            if (Directory.Exists(printDir)) Directory.Delete(printDir, true);
            // The templates the program writes beside itself on first use (as "PrintTemplate\<name>.frx").
            foreach (var file in Directory.GetFiles(Environment.CurrentDirectory, "PrintTemplate*InboundVirtualPacketLabel*.frx"))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Pumps window messages while polling, so work posted to the UI thread can run. It checks
        /// every 20 ms and returns false on timeout, so each caller asserts with its own message.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > until) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        private object Page(string method, string jsonArguments)
        {
            // Calls the bound object as the page would: the arguments are one JSON array, in the
            // method's parameter order.
            return screen.View.webBrowser.JavascriptObjectRepository.Invoke("obj_InboundVirtualPacketPrint", method, jsonArguments);
        }

        private List<JArray> PageCalls(string function)
        {
            // Takes the snapshot with ToList inside the lock, so a call recorded meanwhile cannot
            // change the list while it is being enumerated.
            lock (screen.View.webBrowser.PageCalls)
            {
                return screen.View.webBrowser.PageCalls.Where(c => c.Name == function).Select(c => JArray.Parse(c.Json)).ToList();
            }
        }

        private string[] Printed()
        {
            // No folder yet means nothing was printed, so this gives an empty array instead of
            // throwing.
            return Directory.Exists(printDir) ? Directory.GetFiles(printDir, "*.txt", SearchOption.AllDirectories) : new string[0];
        }

        /// <summary> The local print record of a bag number: its statuses (1 printed, 2 failed or repeated). </summary>
        private static List<long> Recorded(string bagNo)
        {
            // One row per print of the bag number. A reprint or failure therefore shows up as an
            // extra status.
            var table = SQLiteHelper.QueryDataTable("select Status from t_bag_print_detail where WaybillNo=@WaybillNo", new SQLiteParameter("@WaybillNo", bagNo));
            return table.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["Status"])).ToList();
        }

        /// <summary> Runs a call that shows the notice box on its own thread; gives the notice's text after OK. </summary>
        private static string Notice(Action call)
        {
            // The notice box is modal and blocks the thread that shows it. The call therefore runs
            // on its own thread, and that thread's WinForms timer ticks inside the box's message
            // loop to read the text and press OK.
            string text = null;
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    var frm = Application.OpenForms.OfType<MessageFrm>().FirstOrDefault();
                    if (frm != null && frm.Visible)
                    {
                        timer.Stop();
                        text = frm.Controls["MessageLabel"].Text;
                        ((Button)frm.Controls["OkBtn"]).PerformClick();
                    }
                };
                timer.Start();
                // If the call throws, text holds the exception, so the assertion shows the
                // exception instead of a null.
                try { call(); } catch (Exception ex) { text = ex.ToString(); }
                timer.Dispose();
            });
            // WinForms forms need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Fails instead of hanging when no box appears or the OK click does not close it.
            Assert.True(thread.Join(20000), "the notice box did not close");
            return text;
        }

        [Fact]
        public void DestinationsAreFoundByTheLoginCentreAndByNameOrCode()
        {
            // With no name and no code, the search lists the destinations of the login centre.
            var byCentre = JObject.Parse((string)Page("getOrgInfo", "[null, null]"));
            Assert.Equal("000", (string)byCentre["respcode"]);
            Assert.Equal(new[] { "320100", "320200", "330100" }, byCentre["data"].Select(o => (string)o["orgCode"]).OrderBy(c => c));
            Assert.Equal("320-01-12", (string)byCentre["data"].First(o => (string)o["orgCode"] == "320100")["matchCode"]);

            // A name search: "杭州" matches only 330100.
            var byName = JObject.Parse((string)Page("getOrgInfo", "[\"\", \"杭州\"]"));
            Assert.Equal("330100", (string)byName["data"].Single()["orgCode"]);
        }

        [Fact]
        public void LabelsArePrintedPerBagNumberRecordedAndReported()
        {
            // Both callbacks are registered before the submit, so the progress and the list reach
            // these names.
            Page("regist_PrintedCountCallback", "[\"onCount\"]");
            Page("regist_PrintedDataCallback", "[\"onData\"]");
            // Two items: two labels for 320100 and one for 32010A, three in all. Each item reports
            // its own "打印完成", so two are awaited.
            Page("submitPrint", "[[{\"countNum\":\"2\",\"orgCode\":\"320100\",\"matchCode\":\"320-01-12\",\"orgName\":\"南京网点\",\"subdivisionCode\":\"A1\",\"printKeyWord\":\"\"},"
                + "{\"countNum\":\"1\",\"orgCode\":\"32010A\",\"matchCode\":\"\",\"orgName\":\"南京A网点\",\"subdivisionCode\":\"\",\"printKeyWord\":\"南京A\"}]]");

            Assert.True(WaitFor(() => PageCalls("onCount").Count(c => (string)c[0]["title"] == "打印完成") == 2), "the print did not finish");
            Assert.True(WaitFor(() => Printed().Length == 3), "three labels were not printed");
            var labels = Printed().Select(File.ReadAllText).ToList();
            // The gateway gets one entry per item, with the countNum text sent as the number num.
            var given = screen.Gateway.UploadsOf(Busi + "/newPrint/HbPrint").Last().Body;
            Assert.Equal(new[] { 2, 1 }, given.Select(r => (int)r["num"]));
            // "data.WayBillNo=" is 15 characters long, so Substring(15) leaves the bag number.
            var numbers = labels.Select(l => l.Split('\n').Single(x => x.StartsWith("data.WayBillNo=")).Substring(15).Trim()).ToList();
            // Each printed number has exactly one local row, with status 1.
            Assert.All(numbers, n => Assert.Equal(new long[] { 1 }, Recorded(n)));
            // SrcOrgCode holds the login centre's name, not a code.
            Assert.Equal(2, labels.Count(l => l.Contains("data.UnpackOrgCode=320100") && l.Contains("data.SubdivisionCode=A1") && l.Contains("data.SrcOrgCode=上海转运中心")));
            Assert.Single(labels, l => l.Contains("data.UnpackOrgCode=32010A") && l.Contains("data.UnpackOrgName=南京A"));
            // The last list call carries the counts after both items.
            var list = PageCalls("onData").Last()[0];
            Assert.Equal(2, (int)list.Single(i => (string)i["DestOrgCode"] == "320100")["PrintedCount"]);
            Assert.Equal(0, (int)list.Single(i => (string)i["DestOrgCode"] == "32010A")["FailedCount"]);
        }

        [Fact]
        public void TwoItemsOfOneDestinationEachPrintWithTheirOwnSortingCode()
        {
            Page("regist_PrintedCountCallback", "[\"onCount2\"]");
            // The same destination twice with different sorting codes. The two items must not
            // merge into one sorting code.
            Page("submitPrint", "[[{\"countNum\":\"2\",\"orgCode\":\"330100\",\"matchCode\":\"\",\"orgName\":\"杭州转运中心\",\"subdivisionCode\":\"A1\",\"printKeyWord\":\"\"},"
                + "{\"countNum\":\"1\",\"orgCode\":\"330100\",\"matchCode\":\"\",\"orgName\":\"杭州转运中心\",\"subdivisionCode\":\"B2\",\"printKeyWord\":\"\"}]]");

            Assert.True(WaitFor(() => PageCalls("onCount2").Count(c => (string)c[0]["title"] == "打印完成") == 2), "the print did not finish");
            Assert.True(WaitFor(() => Printed().Length == 3), "three labels were not printed");
            var labels = Printed().Select(File.ReadAllText).ToList();
            Assert.Equal(2, labels.Count(l => l.Contains("data.SubdivisionCode=A1")));
            Assert.Equal(1, labels.Count(l => l.Contains("data.SubdivisionCode=B2")));
        }

        [Fact]
        public void ASavedNameAndSortingCodeComeBackWithTheDestination()
        {
            // Saves a name and sorting code for 320200. The search by code below must return what
            // was saved.
            Page("saveBagOrg", "[\"320200\", \"无锡北\", \"B2\"]");
            var saved = screen.Gateway.UploadsOf(Busi + "/client/query/saveBagOrg").Last().Body.Single();
            Assert.Equal("无锡北", (string)saved["orgName"]);
            var found = JObject.Parse((string)Page("getOrgInfo", "[\"\", \"320200\"]"))["data"].Single();
            Assert.Equal("无锡北", (string)found["orgName"]);
            Assert.Equal("B2", (string)found["subdivisionCode"]);
        }

        [Fact]
        public void AnEmptySearchAndABadSortingCodeAreRefusedWithANotice()
        {
            object answer = null;
            Assert.Equal("请输入目的地名称或代码", Notice(() => answer = Page("getOrgInfo", "[\"\", \"\"]")));
            // The refused search answers the string "[]", not null.
            Assert.Equal("[]", answer);
            // Counted before the call, so an equal count afterwards shows that the refused save
            // sent nothing.
            int saves = screen.Gateway.UploadsOf(Busi + "/client/query/saveBagOrg").Count;
            // "b-2" holds a hyphen, which the check refuses.
            Assert.Equal("输入字符串不规范，请输入字母或者数字", Notice(() => Page("saveBagOrg", "[\"320200\", \"无锡\", \"b-2\"]")));
            Assert.Equal(saves, screen.Gateway.UploadsOf(Busi + "/client/query/saveBagOrg").Count);
        }

        [Fact]
        public void AGatewayRefusalIsShownOrPrintsNothing()
        {
            Assert.Equal("保存虚拟包签组织与代码出现异常,错误原因是：网点不存在:999999", Notice(() => Page("saveBagOrg", "[\"999999\", \"无\", \"\"]")));

            var answers = new List<string>();
            // The refused print gives the page no callback, so the gateway's answer is caught from
            // HttpHelp.Posted. The list is locked because Posted may be raised on another thread.
            OnPostMessageEnd posted = (guid, result, ex, elapsed) => { lock (answers) answers.Add(result); };
            HttpTransport.DataService.HttpHelp.Posted += posted;
            Page("regist_PrintedDataCallback", "[\"onData2\"]");
            Page("submitPrint", "[[{\"countNum\":\"1\",\"orgCode\":\"999999\",\"matchCode\":\"\",\"orgName\":\"无\",\"subdivisionCode\":\"\",\"printKeyWord\":\"\"}]]");
            // Reads a private field by reflection to reach IsPainting. Renaming the field breaks
            // this line.
            var core = (InboundVirtualPacketPrintCore)typeof(Form_InboundVirtualPacketPrint).GetField("inboundVirtualPacketPrintCore", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen.Form);
            // Waits for both the refusal and the end of the print loop, so the empty checks below
            // are not made before a label could still have been written.
            Assert.True(WaitFor(() => { lock (answers) return answers.Any(a => a.Contains("网点不存在:999999")); }) && WaitFor(() => !core.IsPainting), "the print did not end");
            // Posted is a static event, so the handler is removed to keep it from outliving this
            // test.
            HttpTransport.DataService.HttpHelp.Posted -= posted;
            Assert.Empty(Printed());
            Assert.Empty(PageCalls("onData2"));
        }
    }
}
