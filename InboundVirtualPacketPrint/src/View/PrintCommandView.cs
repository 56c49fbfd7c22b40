/*
 * Raises Print when the print button is clicked, and opens the label template in the report
 * designer, first writing the embedded template resource to disk if the file is missing. The print
 * click handler is attached only once a non-null ViewModel is assigned.
 */
using InboundVirtualPacketPrint.ViewModel;
using FastReport;
using System;
using System.Windows.Forms;
using System.IO;

namespace InboundVirtualPacketPrint.View {
    /// <summary>
    /// 编辑栏
    /// </summary>
    public partial class PrintCommandView : UserControl {
        public event Action Print;
        private MainViewModel viewModel;
        public MainViewModel ViewModel {
            get {
                return viewModel;
            }

            // Each non-null assignment calls Binding again and adds another Click handler, so one
            // click then raises Print once per assignment.
            set {
                viewModel = value;
                if (value != null) {
                    Binding();
                }
            }
        }
        /// <summary>
        /// 构造
        /// </summary>
        public PrintCommandView() {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
        }
        public void Binding() {
            PrintBtn.Click += PrintBtn_Click;
        }

        private void PrintBtn_Click(object sender, EventArgs e) {
            Print?.Invoke();
        }

        private void btn_design_template_Click(object sender, EventArgs e) {
            // Relative path, resolved against the current directory; WriteAllBytes throws if the
            // PrintTemplate folder is absent.
            var config = "PrintTemplate\\InboundVirtualPacketLabel.frx";
            if(!File.Exists(config)) {
                File.WriteAllBytes(config, InboundVirtualPacketPrint.Properties.Resources.InboundVirtualPacketLabel);
            }
            Report report = new Report();
            report.Load(config);
            report.Design(true);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
