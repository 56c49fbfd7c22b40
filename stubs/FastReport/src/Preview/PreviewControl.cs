// Stand-in for FastReport .NET: PreviewControl, the preview of a prepared report: its lines in a read-only text box
// and a print button (raising OnPrint when someone listens, printing otherwise).
using System;
using System.Windows.Forms;

namespace FastReport.Preview
{
    public class PreviewControl : UserControl
    {
        private readonly TextBox text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
        private Report report;

        public PreviewControl()
        {
            var print = new Button { Text = "Print", Dock = DockStyle.Top };
            print.Click += (sender, e) =>
            {
                if (OnPrint != null) OnPrint(this, new PrintEventArgs(this));
                else Print();
            };
            Controls.Add(text);
            Controls.Add(print);
        }

        internal Report Report
        {
            get { return report; }
            set
            {
                report = value;
                var stream = new System.IO.MemoryStream();
                if (report.PreparedPages != null) report.SavePrepared(stream);
                text.Text = System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public event EventHandler<PrintEventArgs> OnPrint;

        /// <summary>Prints the previewed report; true once it went to the printer.</summary>
        public bool Print()
        {
            if (report == null || report.PreparedPages == null) return false;
            report.PrintPrepared();
            return true;
        }

        public class PrintEventArgs : EventArgs
        {
            public PrintEventArgs(PreviewControl preview)
            {
                Preview = preview;
            }

            public PreviewControl Preview { get; }
        }
    }
}
