using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BigBagPrintManager;
using BigBagPrintManager.Models;
using Gateway;
using LannoZo;
using NORRAREL.Automation.Model.ViewModel;
using Xunit;

namespace Norrarel.Tests
{
    // 002's big-bag lattice label screen (MainForm: PackageView from Unity and the print bar, as Program starts it
    // through the shared screen start) against the gateway stand-in in-process; labels go to the FastReport
    // stand-in's print folder.
    [Collection("Station state")]
    public class BigBagPrintManagerTests : IClassFixture<BigBagPrintManagerTests.Screen>, IDisposable
    {
        /// <summary>
        /// One form and one gateway serve every test of the class, so each test must reset the
        /// print folder and the printed-items list itself.
        /// </summary>
        public class Screen : IDisposable
        {
            public readonly GatewayServer Gateway;
            public readonly MainForm Form;
            private readonly StationGateway station;

            public Screen()
            {
                // The gateway is up before the screen starts, so the scheme list the form loads on
                // opening comes from it.
                station = new StationGateway(httpHelp: true);
                Gateway = station.Gateway;
                Form = (MainForm)ScreenStart.Start(new[] { "zhangsan", "123456" }, string.Empty, (string url) => new MainForm());
                Form.Show();
                // Lets the form's pending messages run before any test reads its controls.
                Application.DoEvents();
            }

            public void Dispose()
            {
                // Teardown runs in reverse of setup: the form first, then the screen links, then
                // the gateway.
                Form.Close();
                Form.Dispose();
                StationGateway.StopScreenLinks();
                station.Dispose();
            }
        }

        // The view's template path, as the code names it (relative to the working folder).
        private const string TemplatePath = @"PrintTemplate\LatticeNoPrint.frx";
        private readonly GatewayServer gateway;
        private readonly MainForm form;
        private readonly string printDir = Path.Combine(Path.GetTempPath(), "bb-" + Guid.NewGuid().ToString("N"));

        public BigBagPrintManagerTests(Screen screen)
        {
            gateway = screen.Gateway;
            form = screen.Form;
            // Each test gets its own print folder, which does not exist yet, so labels from
            // earlier tests are never counted.
            Environment.SetEnvironmentVariable("FASTREPORT_PRINT_DIR", printDir);
            // The printed-items list lives on the shared form, so counts left by earlier tests are
            // cleared.
            PrintedItems.Clear();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("FASTREPORT_PRINT_DIR", null);
            if (Directory.Exists(printDir)) Directory.Delete(printDir, true);
            // AFailedPrintIsCountedAsFailed puts a file at the folder's path, so that file is
            // removed as well.
            if (File.Exists(printDir)) File.Delete(printDir);
        }

        private static T Control<T>(object owner, string name)
        {
            // Private fields are found by name; a renamed field makes GetField return null, and
            // this line then throws.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private BindingList<PrintedItemVm> PrintedItems
        {
            get { return (BindingList<PrintedItemVm>)typeof(BigBagPrintManager.View.PackageView).GetProperty("PrintedItems", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form.PackageView); }
        }

        private GetPrintItem[] Listed()
        {
            // Tests change the elements of this array in place (IsSelected, PrintCount); a new
            // search replaces the array.
            return (GetPrintItem[])Control<DataGridView>(form.PackageView, "PrintListView").DataSource;
        }

        private string[] Printed()
        {
            // Only .txt files count as labels; a missing folder means nothing was printed.
            return Directory.Exists(printDir) ? Directory.GetFiles(printDir, "*.txt", SearchOption.AllDirectories) : new string[0];
        }

        /// <summary> Picks the gateway's scheme, searches with the keyword. </summary>
        private void Search(string keyword)
        {
            var schemes = Control<ComboBox>(form.PackageView, "PackageTypeCB");
            // Index 0 because the gateway offers exactly one scheme.
            schemes.SelectedIndex = 0;
            Control<TextBox>(form.PackageView, "NameTxt").Text = keyword;
            Control<Button>(form.PackageView, "SearchBtn").PerformClick();
        }

        /// <summary> Clicks 打印; a message box the print shows is closed and its text given back. </summary>
        private string ClickPrint()
        {
            string shown = null;
            // A WinForms timer ticks on the UI thread, which keeps pumping messages while the
            // modal box is open, so the timer can close the box; a blocking wait here would hang
            // the click.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box != null)
                {
                    // Uses the private text field when present, else the window caption.
                    shown = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(box) as string ?? box.Text;
                    box.Close();
                }
            };
            timer.Start();
            Control<Button>(form.PrintCommandView, "PrintBtn").PerformClick();
            // shown is still null when the click raised no box.
            timer.Dispose();
            return shown;
        }

        [Fact]
        public void SchemesOfTheGatewayAreListedWhenTheScreenOpens()
        {
            var items = Control<ComboBox>(form.PackageView, "PackageTypeCB").Items.Cast<SelectItem>().ToList();
            Assert.Single(items);
            Assert.Equal("摆臂分拣机1号\t白班方案", items[0].Text);
            Assert.Equal("LS01", items[0].Value);
        }

        [Fact]
        public void SearchListsTheSchemesLatticesAndAKeywordFiltersThem()
        {
            Search("");
            Assert.Equal(new[] { "320100", "330100" }, Listed().Select(l => l.DestOrgCode).OrderBy(c => c));
            Search("南京");
            var lattice = Assert.Single(Listed());
            Assert.Equal("12", lattice.LatticeNo);
            Assert.Equal("320-01-12", lattice.ThreeCode);
        }

        [Fact]
        public void PrintPrintsEachSelectedLatticeItsCountOfTimesAndCountsThem()
        {
            Search("南京");
            Listed()[0].IsSelected = true;
            Listed()[0].PrintCount = 2;
            Assert.Null(ClickPrint());
            var labels = Printed().Select(File.ReadAllText).ToList();
            Assert.Equal(2, labels.Count);
            Assert.All(labels, text =>
            {
                Assert.Matches(@"data\.Code=JG\d{9}12", text);
                Assert.Contains("data.R1=12", text);
                Assert.Contains("data.R2=南京网点", text);
                Assert.Contains("data.Line3=320-01-12", text);
            });
            var counted = Assert.Single(PrintedItems);
            Assert.Equal(2, counted.PrePrintTotal);
            Assert.Equal(2, counted.PrintedCount);
            Assert.Equal(0, counted.FailedCount);
        }

        [Fact]
        public void AFailedPrintIsCountedAsFailed()
        {
            // A file sitting at the folder's path stops the label from being written, so the
            // single copy fails.
            File.WriteAllText(printDir, "");
            Search("南京");
            Listed()[0].IsSelected = true;
            Listed()[0].PrintCount = 1;
            ClickPrint();
            var counted = Assert.Single(PrintedItems);
            Assert.Equal(0, counted.PrintedCount);
            Assert.Equal(1, counted.FailedCount);
        }

        [Fact]
        public void ASelectedLatticeWithoutACountPrintsNothing()
        {
            Search("南京");
            Listed()[0].IsSelected = true;
            Listed()[0].PrintCount = 0;
            // A count of 0 means nothing to print, even for a selected lattice.
            Assert.Equal("请先选择需要打印的项，或者输入预打印的数量", ClickPrint());
            Assert.Empty(Printed());
            Assert.Empty(PrintedItems);
        }

        [Fact]
        public void AGatewayRefusalOfTheSearchKeepsTheListedLattices()
        {
            Search("南京");
            var scheme = (SelectItem)Control<ComboBox>(form.PackageView, "PackageTypeCB").Items[0];
            // The changed value makes the next search use a scheme the gateway refuses. The
            // finally block restores it because the form is shared.
            scheme.Value = "LS99";
            try
            {
                Search("");
                Assert.Equal("320100", Assert.Single(Listed()).DestOrgCode);
            }
            finally
            {
                scheme.Value = "LS01";
            }
        }

        [Fact]
        public void TemplateDesignWritesTheEmbeddedTemplateWhenNoneIsThere()
        {
            // The path is relative, so it resolves against the working folder, as it does for the
            // view.
            if (File.Exists(TemplatePath)) File.Delete(TemplatePath);
            Control<Button>(form.PrintCommandView, "btn_design_template").PerformClick();
            Assert.Contains("[data.Line3]", File.ReadAllText(TemplatePath));
        }
    }
}
