using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Push.Core;
using Push.Data;
using SyraZo;
using Xunit;

namespace Push.Tests
{
    /// <summary>036 PrintPlugin ops as the host calls them, and 014's print helper reached through LocalOS.</summary>
    [Collection("AppEnvironment")]
    public class PrintTests
    {
        private static readonly Lazy<bool> init = new Lazy<bool>(() =>
        {
            new PrintPlugin.PrintPlugin().Init(new ExpandoObject()).GetAwaiter().GetResult();
            return true;
        });

        private readonly List<string> calls = new List<string>();
        private readonly string dir = Path.Combine(Path.GetTempPath(), "i10-print-" + Guid.NewGuid().ToString("N"));
        private readonly string frx = File.ReadAllText("Order.frx", Encoding.UTF8);

        public PrintTests()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("FASTREPORT_PRINT_DIR", Path.Combine(dir, "spool"));
            Assert.True(init.Value);
        }

        private static DataSet Orders()
        {
            var t = new DataTable("Order");
            t.Columns.Add("No");
            t.Columns.Add("Customer");
            t.Columns.Add("Amount", typeof(decimal));
            t.Rows.Add("SO-1001", "Acme Ltd", 1234.56m);
            t.Rows.Add("SO-1002", "Globex", 99.5m);
            var set = new DataSet("DataSet");
            set.Tables.Add(t);
            return set;
        }

        private static string FrxData()
        {
            var t = Orders().Tables[0];
            t.DataSet.Tables.Remove(t);
            return Convert.ToBase64String(SBinary.Serialize(new Dictionary<string, DataTable> { { "Order", t } }));
        }

        private static void AssertOrders(string text)
        {
            Assert.Contains("Order.No=SO-1001", text);
            Assert.Contains("Order.Customer=Acme Ltd", text);
            Assert.Contains("Order.Amount=1234.56", text);
            Assert.Contains("Order.No=SO-1002", text);
        }

        private void Execute(object data)
        {
            dynamic p = new ExpandoObject();
            p.data = JsonConvert.SerializeObject(data);
            p.callback = (Func<object, Task<object>>)(o => { calls.Add((string)o); return Task.FromResult<object>(null); });
            p.savePath = dir;
            new PrintPlugin.PrintPlugin().Execute(p).GetAwaiter().GetResult();
        }

        private string[] Spooled()
        {
            var spool = Path.Combine(dir, "spool");
            return Directory.Exists(spool) ? Directory.GetFiles(spool, "*.txt", SearchOption.AllDirectories) : new string[0];
        }

        [Fact]
        public void ExportPdfAndExcelWriteTheGivenData()
        {
            Execute(new { OpType = "ExportPDF", ReportName = "Order", FrxVal = frx, FrxData = FrxData() });
            Execute(new { OpType = "ExportExcel", ReportName = "Order", FrxVal = frx, FrxData = FrxData() });

            AssertOrders(File.ReadAllText(Path.Combine(dir, "Order.pdf")));
            AssertOrders(File.ReadAllText(Path.Combine(dir, "Order.xlsx")));
            Assert.Equal(new[]
            {
                "electron.showDownloadItem(" + JsonConvert.SerializeObject(Path.Combine(dir, "Order.pdf")) + ")",
                "electron.showDownloadItem(" + JsonConvert.SerializeObject(Path.Combine(dir, "Order.xlsx")) + ")"
            }, calls);
        }

        [Fact]
        public void ExportRefusesAFileOutsideTheSaveFolder()
        {
            Assert.Throws<UnauthorizedAccessException>(() =>
                Execute(new { OpType = "ExportPDF", ReportName = "../Order", FrxVal = frx, FrxData = FrxData() }));
        }

        [Fact]
        public void PrintInEachPrintModeReportsSuccess()
        {
            var set = Orders();
            var frxBytes = PTComHelper.FrxToBytes(frx);
            var fpx = LocalOS.PrintHelper.GetFpxVal(PrintType.FastReport, "Order", frxBytes, set);
            Execute(new { OpType = "Print", PntMode = PrintMode.Frx, ReportName = "Order", TaskID = "T-1", PrintSuccessCallback = "onPrinted",
                FrxVal = Convert.ToBase64String(frxBytes), FrxData = Convert.ToBase64String(SBinary.Serialize(set)) });
            Execute(new { OpType = "DialogPrint", PntMode = PrintMode.Fpx, ReportName = "Order", TaskID = "T-2", PrintSuccessCallback = "onPrinted",
                FpxVal = Convert.ToBase64String(fpx) });

            var jobs = Spooled();
            Assert.Equal(2, jobs.Length);
            foreach (var job in jobs) AssertOrders(File.ReadAllText(job));
            Assert.Equal(new[]
            {
                "window[\"onPrinted\"](\"T-1\")", "delete window[\"onPrinted\"]",
                "window[\"onPrinted\"](\"T-2\")", "delete window[\"onPrinted\"]"
            }, calls);
        }

        [Fact]
        public void PreviewPrintsFromItsWindow()
        {
            Execute(new { OpType = "Preview", ReportName = "Order", TaskID = "T-3", PrintSuccessCallback = "onPrinted", FrxVal = frx, FrxData = FrxData() });
            var form = Application.OpenForms.Cast<Form>().Last();
            var print = All(form).OfType<Button>().Single();
            print.PerformClick();
            form.Close();

            AssertOrders(File.ReadAllText(Spooled().Single()));
            Assert.Equal(new[] { "window[\"onPrinted\"](\"T-3\")", "delete window[\"onPrinted\"]" }, calls);
        }

        [Fact]
        public void DesignerSavesTheTemplateBack()
        {
            Execute(new { OpType = "Design", ReportName = "Order", SaveCallback = "onSave", FrxVal = frx, FrxData = FrxData() });
            var form = Application.OpenForms.OfType<PrintPlugin.PushDesignForm>().Single();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Text == "提示").ToList()) box.Close();
            };
            timer.Start();
            form.Designer.cmdSave.Invoke();
            timer.Stop();
            form.Close();

            Assert.Equal(2, calls.Count);
            Assert.StartsWith("window['onSave']('", calls[0]);
            var saved = Encoding.UTF8.GetString(Convert.FromBase64String(calls[0].Substring(18, calls[0].Length - 20)));
            Assert.Contains("<DataBand Name=\"Data1\"", saved);
            Assert.Contains("[@HasCode]", saved);
            Assert.Equal("delete window[\"onSave\"]", calls[1]);
        }

        [Fact]
        public void PrintHelperRendersThroughLocalOS()
        {
            var frxBytes = PTComHelper.FrxToBytes(frx);
            AssertOrders(Encoding.UTF8.GetString(LocalOS.PrintHelper.GetPDF(PrintType.FastReport, frxBytes, Orders(), "Y", "N", "")));
            AssertOrders(Encoding.UTF8.GetString(LocalOS.PrintHelper.GetExcel(PrintType.FastReport, frxBytes, Orders())));

            var guid = LocalOS.PrintHelper.GetWebReportGuid(frx, Orders());
            var page = LocalOS.PrintHelper.GetHtml(guid, "first", "c1", "http://127.0.0.1");
            AssertOrders(page.PageText);
            Assert.Equal(1, page.TotalPages);
            AssertOrders(Encoding.UTF8.GetString(LocalOS.PrintHelper.ExportHtml(guid, "http://127.0.0.1").File));
            Assert.Contains("TransToBigChinese", LocalOS.PrintHelper.GetFunctions(guid));
        }

        // A report id no web report is cached under (never made, or dropped from the cache) is refused, not shown blank.
        [Fact]
        public void PrintHelperRefusesAReportIdThatIsNotCached()
        {
            string guid = Guid.NewGuid().ToString("N");
            Assert.Throws<WarnException>(() => LocalOS.PrintHelper.GetHtml(guid, "first", "c1", "http://127.0.0.1"));
        }

        [Fact]
        public void ReportDesignerListsAnInheritedTemplateAndItsBase()
        {
            var basePath = Path.Combine(dir, "Base.frx");
            File.WriteAllText(basePath, frx);
            var child = frx.Replace("<Report ", "<Report BaseReport=\"" + basePath + "\" ").Replace("Name=\"Text1\"", "Name=\"Text1\" Flags=\"inherited\"");
            var guid = LocalOS.PrintHelper.GetWebReportGuid(child, Orders());

            var reports = JsonConvert.DeserializeAnonymousType(LocalOS.PrintHelper.GetReportDesigner(guid), new { reports = new string[0] }).reports;
            Assert.Equal(2, reports.Length);
            Assert.DoesNotContain("BaseReport", reports[0]);
            Assert.Contains("BaseReport", reports[1]);
            Assert.Equal(frx, LocalOS.PrintHelper.GetReportDesigner(LocalOS.PrintHelper.GetWebReportGuid(frx, Orders())));
        }

        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (var d in All(c)) yield return d;
            }
        }
    }
}
