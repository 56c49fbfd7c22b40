using System;
using System.IO;
using System.Linq;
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
        public class Screen : IDisposable
        {
            public readonly GatewayServer Gateway;
            public readonly MainForm Form;
            private readonly string template = Environment.CurrentDirectory + "\\PrintTemplate\\普通.frx";
            private readonly StationGateway station;

            public Screen()
            {
                station = new StationGateway(httpHelp: true);
                Gateway = station.Gateway;
                // The program looks for its template as <working folder>\PrintTemplate\<name>.frx.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintTemplate", "普通.frx"), template, true);
                // The bag list is filled through Invoke on the first open form.
                Form = StationGateway.ShowOnWindowThread(() => (MainForm)ScreenStart.Start(new[] { "zhangsan", "123456" }, WebAddress.GetPackagePrintFrm(), (string url) => new MainForm()));
            }

            public void Dispose()
            {
                StationGateway.CloseOnWindowThread(Form);
                StationGateway.StopScreenLinks();
                station.Dispose();
                File.Delete(template);
            }
        }

        private readonly GatewayServer gateway;
        private readonly MainForm form;
        private readonly string printDir = Path.Combine(Path.GetTempPath(), "pp-" + Guid.NewGuid().ToString("N"));
        private string message;

        public PackagePrintTests(Screen screen)
        {
            gateway = screen.Gateway;
            form = screen.Form;
            Environment.SetEnvironmentVariable("FASTREPORT_PRINT_DIR", printDir);
            form.ViewModel.MessageNotification = m => message = m;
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
                if (DateTime.Now > until) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        private static string LogSince(string log, long start)
        {
            using (var stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Position = start;
                return new StreamReader(stream).ReadToEnd();
            }
        }

        private string[] Printed()
        {
            return Directory.Exists(printDir) ? Directory.GetFiles(printDir, "*.txt", SearchOption.AllDirectories) : new string[0];
        }

        /// <summary> Searches the gateway's bag definitions, ticks the first with a count, picks the template. </summary>
        private PackageViewModel.PackageModel Choose(int count)
        {
            var vm = form.ViewModel;
            vm.PackageVM.SearchPackage();
            Assert.True(WaitFor(() => vm.PackageVM.PackageModels.Count >= 2), "the bag definitions did not load");
            var package = vm.PackageVM.PackageModels.First(p => p.ID == "P001");
            package.IsSelected = true;
            package.PrePrintTotal = count;
            vm.PrintCommandVM.InitTemplateData();
            vm.PrintCommandVM.SelectedTemplate = vm.PrintCommandVM.TemplateList.First(t => t.Name == "普通");
            return package;
        }

        // PrintTaskQueue.PrintByTemplate makes a System.Printing.PrintServer (WPF), which Mono cannot load: there each
        // label number the gateway gave stops at the first label, as a failed print; where it loads, both are printed.
        [Fact]
        public void LabelsPrintedForABagDefinitionCarryTheirNumbersAndDestination()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "Print.log");
            long logStart = File.Exists(log) ? new FileInfo(log).Length : 0;
            bool printingLoads = Type.GetType("System.Printing.PrintServer, System.Printing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") != null;
            Choose(2);
            PrintingDialogFormViewModel shown = null;
            form.ViewModel.PrintCommandVM.ShowPrintingInfo = info => shown = info;
            form.ViewModel.PrintCommandVM.Print(10000);
            Assert.True(WaitFor(() => shown != null && form.ViewModel.PackageVM.PrintResults.Count == 1), "the print did not start: " + message);
            Assert.Equal(2, shown.PrePrintCount);
            if (!printingLoads)
            {
                Assert.True(WaitFor(() => LogSince(log, logStart).Contains("开始构造模板数据源，包签号：B3100000000") && LogSince(log, logStart).Contains("System.Printing")));
                Assert.Empty(Printed());
                return;
            }
            Assert.True(WaitFor(() => Printed().Length == 2), "two labels were not printed: " + message);
            var text = string.Join("\n", Printed().Select(File.ReadAllText));
            Assert.Contains("B3100000000", text);
            Assert.Contains("320100 南京网点", text);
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
            gateway.Handle("/Norrarel_BusiGateway/print/getPrintNo", gateway.PrintNumbers);
        }
    }
}
