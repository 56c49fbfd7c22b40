/*
 * Shows a borderless progress dialog for a print run, with the count labels, progress bar and
 * error label bound one-way to a view model. PrePrintCount fixes the bar's maximum once, at
 * construction. PrintedCount drives both the bar and the printed-count label. Text changes on the
 * printed-count and error labels decide whether the hidden close button appears.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUserControl;
using PackagePrint.ViewModel;
using MvvmExtension;
using PostSharp.Patterns.Diagnostics;

namespace PackagePrint.View
{
    /// <summary>
    /// Borderless dialog, so the close button is the only built-in way to dismiss it.
    /// </summary>
    public class PrintingDialogForm : Form
    {
        /// <summary>
        /// Read by the printed-count handler to compare the planned and printed counts; it stays
        /// null until the last step of the constructor.
        /// </summary>
        private readonly PrintingDialogFormViewModel _vm;

        private System.ComponentModel.IContainer components;
        private Label label1;
        private ProgressBar progressBar1;
        private Label label2;
        private Label PrePrintCountLab;
        private Label PrintedCountLab;
        private Button button1;
        private Label errorLab;

        [Log]
        public PrintingDialogForm(PrintingDialogFormViewModel vm)
        {
            InitializeComponent();
            //数据绑定
            PrePrintCountLab.OneWayBinding("Text", vm, "PrePrintCount");
            PrintedCountLab.OneWayBinding("Text", vm, "PrintedCount");
            // Maximum is read once here, so a later change to PrePrintCount does not rescale the
            // bar; set it before binding Value, since Value above Maximum throws.
            progressBar1.Maximum = vm.PrePrintCount;
            // Value follows PrintedCount: with Maximum 15 and PrintedCount 12, the bar shows 12 of
            // 15.
            progressBar1.OneWayBinding("Value", vm, "PrintedCount");
            errorLab.OneWayBinding("Text", vm, "Info");

            // Subscribed after the bindings, so the initial bound text does not run the handler
            // before _vm is assigned.
            PrintedCountLab.TextChanged += PrintedCountLab_TextChanged;
            _vm = vm;
        }


        [Log]
        private void PrintedCountLab_TextChanged(object sender, EventArgs e)
        {
            // Shows the close button when every planned label is printed, and keeps it shown
            // while an error is displayed.
            button1.Visible = _vm.PrePrintCount == _vm.PrintedCount || !string.IsNullOrEmpty(errorLab.Text);
        }

        [Log]
        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        [Log]
        private void errorLab_TextChanged(object sender, EventArgs e)
        {
            // Any non-empty error text shows the close button so the user can leave a failed run.
            button1.Visible = !string.IsNullOrEmpty(errorLab.Text);
        }

        [Log]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The close button starts hidden. Its Click and errorLab's TextChanged are wired here,
        /// before the constructor binds, so bound error text can already reveal the button.
        /// </summary>
        [Log]
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.progressBar1 = new ProgressBar();
            this.label2 = new Label();
            this.PrePrintCountLab = new Label();
            this.PrintedCountLab = new Label();
            this.button1 = new Button();
            this.errorLab = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.None;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(108, 104);
            this.label1.Name = "label1";
            this.label1.Size = new Size(93, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "预打印数量：";
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = AnchorStyles.None;
            this.progressBar1.Location = new Point(65, 58);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(207, 20);
            this.progressBar1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.None;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(108, 142);
            this.label2.Name = "label2";
            this.label2.Size = new Size(93, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "已打印数量：";
            // 
            // PrePrintCountLab
            // 
            this.PrePrintCountLab.Anchor = AnchorStyles.None;
            this.PrePrintCountLab.AutoSize = true;
            this.PrePrintCountLab.Location = new Point(190, 104);
            this.PrePrintCountLab.Name = "PrePrintCountLab";
            this.PrePrintCountLab.Size = new Size(25, 20);
            this.PrePrintCountLab.TabIndex = 3;
            this.PrePrintCountLab.Text = "15";
            // 
            // PrintedCountLab
            // 
            this.PrintedCountLab.Anchor = AnchorStyles.None;
            this.PrintedCountLab.AutoSize = true;
            this.PrintedCountLab.Location = new Point(190, 142);
            this.PrintedCountLab.Name = "PrintedCountLab";
            this.PrintedCountLab.Size = new Size(25, 20);
            this.PrintedCountLab.TabIndex = 4;
            this.PrintedCountLab.Text = "12";
            // 
            // button1
            // 
            this.button1.Anchor = AnchorStyles.None;
            this.button1.BackColor = Color.FromArgb(159, 173, 233);
            this.button1.FlatStyle = FlatStyle.Popup;
            this.button1.ForeColor = Color.FromArgb(52, 69, 140);
            this.button1.Location = new Point(129, 176);
            this.button1.Name = "button1";
            this.button1.Size = new Size(55, 30);
            this.button1.TabIndex = 5;
            this.button1.Text = "关闭";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Visible = false;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // errorLab
            // 
            this.errorLab.Anchor = AnchorStyles.None;
            this.errorLab.ForeColor = Color.Red;
            this.errorLab.Location = new Point(53, 9);
            this.errorLab.Name = "errorLab";
            this.errorLab.Size = new Size(231, 42);
            this.errorLab.TabIndex = 6;
            this.errorLab.TextAlign = ContentAlignment.MiddleCenter;
            this.errorLab.TextChanged += new EventHandler(this.errorLab_TextChanged);
            // 
            // PrintingDialogForm
            // 
            this.AutoScaleDimensions = new SizeF(8F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(210, 221, 236);
            this.ClientSize = new Size(330, 226);
            this.Controls.Add(this.errorLab);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.PrintedCountLab);
            this.Controls.Add(this.PrePrintCountLab);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label1);
            this.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Margin = new Padding(4, 5, 4, 5);
            this.Name = "PrintingDialogForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "PrintingDialogForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
