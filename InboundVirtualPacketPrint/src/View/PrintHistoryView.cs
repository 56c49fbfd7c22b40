/*
 * Hosts a date picker beside a button and fills its parent once constructed. Assigning a view
 * model stores it and runs the binding step only when the value is non-null.
 */
using InboundVirtualPacketPrint.ViewModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace InboundVirtualPacketPrint.View
{
    public class PrintHistoryView : UserControl
    {
        private MainViewModel _viewModel;
        private IContainer components;
        private DateTimePicker dateTimePicker1;
        private Button button1;

        public MainViewModel ViewModel
        {
            get => _viewModel;
            // Assigning null clears the stored model without running the binding step.
            set
            {
                _viewModel = value;
                if (_viewModel != null)
                {
                    Binding();
                }
            }
        }
        public PrintHistoryView()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;

        }

        void Binding()
        {

        }

        /// <summary>
        /// InitializeComponent never assigns components, so it stays null and only the base
        /// disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dateTimePicker1 = new DateTimePicker();
            this.button1 = new Button();
            this.SuspendLayout();
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Anchor = AnchorStyles.Left;
            this.dateTimePicker1.Location = new Point(2, 7);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new Size(133, 26);
            this.dateTimePicker1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Anchor = AnchorStyles.Left;
            this.button1.Location = new Point(143, 5);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 30);
            this.button1.TabIndex = 1;
            this.button1.Text = "批量打印";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // PrintHistoryView
            // 
            this.AutoScaleDimensions = new SizeF(8F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(210, 221, 236);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.dateTimePicker1);
            this.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new Padding(4, 5, 4, 5);
            this.Name = "PrintHistoryView";
            this.Size = new Size(257, 40);
            this.ResumeLayout(false);
        }
    }
}
