using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Gateway;
using LannoZo;
using PackagePrint;
using PackagePrint.ViewModel;
using Xunit;

namespace Norrarel.Tests
{
    // 054's bag-label screen (MainForm and its view models, as Program starts it through the shared screen start)
    // against the gateway stand-in in-process; labels go to the FastReport stand-in's print folder.
    [Collection("Station state")]
    public class PackagePrintTests : IClassFixture<PackagePrintTests.Screen>, IDisposable
    {
        /// <summary>
        /// One screen and gateway serve every test of the class, so each test has to undo what it
        /// changes on them.
        /// </summary>
        public class Screen : IDisposable
        {
            public readonly GatewayServer Gateway;
            public readonly MainForm Form;
            private readonly StationGateway station;

            public Screen()
            {
                station = new StationGateway(httpHelp: true);
                Gateway = station.Gateway;
                // The bag list is filled through Invoke on the first open form.
                Form = StationGateway.ShowOnWindowThread(() => (MainForm)ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetPackagePrintFrm(), (string url) => new MainForm()));
            }

            public void Dispose()
            {
                StationGateway.CloseOnWindowThread(Form);
                StationGateway.StopScreenLinks();
                station.Dispose();
            }
        }

        private readonly GatewayServer gateway;
        private readonly MainForm form;
        /// <summary>
        /// Each test prints into its own folder, so counts never include another test's labels.
        /// </summary>
        private readonly string printDir = Path.Combine(Path.GetTempPath(), "pp-" + Guid.NewGuid().ToString("N"));
        private string message;

        public PackagePrintTests(Screen screen)
        {
            gateway = screen.Gateway;
            form = screen.Form;
            Environment.SetEnvironmentVariable("FASTREPORT_PRINT_DIR", printDir);
            form.ViewModel.MessageNotification = m => message = m;
            // The form is shared, so ticks left by an earlier test are cleared.
            foreach (var package in form.ViewModel.PackageVM.PackageModels)
            {
                package.IsSelected = false;
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("FASTREPORT_PRINT_DIR", null);
            if (Directory.Exists(printDir)) Directory.Delete(printDir, true);
        }

        private static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                // WaitFor returns false instead of asserting, so callers can add the last message
                // to the failure.
                if (DateTime.Now > until) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        private string[] Printed()
        {
            return Directory.Exists(printDir) ? Directory.GetFiles(printDir, "*.txt", SearchOption.AllDirectories) : new string[0];
        }

        /// <summary> Searches the gateway's bag definitions, ticks each given one with its count, picks the template. </summary>
        private void Choose(params int[] counts)
        {
            var vm = form.ViewModel;
            // 搜索 as the user clicks it, on the window's thread.
            form.Invoke(new Action(((Button)form.Controls.Find("SearchBtn", true).Single()).PerformClick));
            // At least two definitions are needed because the counts tick P001 and P002.
            Assert.True(WaitFor(() => vm.PackageVM.PackageModels.Count >= 2), "the bag definitions did not load");
            for (int i = 0; i < counts.Length; i++)
            {
                // Counts go by position: counts[0] belongs to P001, counts[1] to P002.
                var package = vm.PackageVM.PackageModels.First(p => p.ID == "P00" + (i + 1));
                package.IsSelected = true;
                package.PrePrintTotal = counts[i];
            }
            // The template list is filled here and has to be filled before a template can be
            // chosen.
            vm.PrintCommandVM.InitTemplateData();
            vm.PrintCommandVM.SelectedTemplate = vm.PrintCommandVM.TemplateList.First(t => t.Name == "普通");
        }

        [Fact]
        public void LabelsPrintedForTwoBagDefinitionsCarryTheirNumbersAndDestinations()
        {
            Choose(2, 1);
            PrintingDialogFormViewModel shown = null;
            form.ViewModel.PrintCommandVM.ShowPrintingInfo = info => shown = info;
            form.ViewModel.PrintCommandVM.Print(10000);
            // Choose(2, 1) asks for 2 + 1 = 3 labels.
            Assert.True(WaitFor(() => shown != null && Printed().Length == 3), "three labels were not printed: " + message);
            Assert.Equal(3, shown.PrePrintCount);
            var labels = Printed().Select(File.ReadAllText).ToList();
            // Every label gets its own number from the gateway, so three labels give three
            // distinct numbers.
            Assert.Equal(3, labels.Select(t => t.Split('\n').Single(l => l.StartsWith("data.WayBillNo=B3100000"))).Distinct().Count());
            Assert.Equal(2, labels.Count(t => t.Contains("data.UnpackOrgName=南京网点")));
            Assert.Equal(1, labels.Count(t => t.Contains("data.UnpackOrgName=杭州转运中心")));
        }

        [Fact]
        public void NoTemplateChosenPrintsNothing()
        {
            Choose(1);
            form.ViewModel.PrintCommandVM.SelectedTemplate = null;
            form.ViewModel.PrintCommandVM.Print(10000);
            Assert.Equal("未选择模板", message);
            Assert.Empty(Printed());
        }

        [Fact]
        public void AGatewayRefusalOfLabelNumbersPrintsNothing()
        {
            gateway.Handle("/Norrarel_BusiGateway/print/getPrintNo", req => GatewayServer.Error("999", "包签号已用完"));
            Choose(1);
            PrintingDialogFormViewModel shown = null;
            form.ViewModel.PrintCommandVM.ShowPrintingInfo = info => shown = info;
            form.ViewModel.PrintCommandVM.Print(10000);
            Assert.True(WaitFor(() => shown?.Info == "包签号已用完"), "the refusal was not shown");
            Assert.Empty(Printed());
            // The gateway is shared by the class, so the normal number handler is put back for the
            // next test.
            gateway.Handle("/Norrarel_BusiGateway/print/getPrintNo", gateway.PrintNumbers);
        }

        [Fact]
        public void AFailedCallForLabelNumbersLeavesTheNextPrintFree()
        {
            gateway.Handle("/Norrarel_BusiGateway/print/getPrintNo", req => throw new InvalidOperationException("gateway down"));
            Choose(1);
            PrintingDialogFormViewModel shown = null;
            form.ViewModel.PrintCommandVM.ShowPrintingInfo = info => shown = info;
            form.ViewModel.PrintCommandVM.Print(10000);
            // The private busy flag is read to wait until the failed print has fully finished
            // before starting the next one.
            var busy = typeof(PrintCommandViewModel).GetField("isPrinting", BindingFlags.NonPublic | BindingFlags.Instance);
            WaitFor(() => shown != null && !(bool)busy.GetValue(form.ViewModel.PrintCommandVM), 5000);
            gateway.Handle("/Norrarel_BusiGateway/print/getPrintNo", gateway.PrintNumbers);
            // Cleared so that a failure shows only the second print's message.
            message = null;
            form.ViewModel.PrintCommandVM.Print(10000);
            Assert.True(WaitFor(() => Printed().Length == 1), "the next print did not run: " + message);
        }
    }
}
