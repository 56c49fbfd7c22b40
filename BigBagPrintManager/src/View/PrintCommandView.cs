/*
 * Shows a docked strip with two buttons. One raises the Print event to its subscribers. The other
 * opens the report designer on a print template, first writing the template out from embedded
 * resources if the file is absent. The print button's click handler is attached when a non-null
 * view model is assigned, because that setter calls Binding.
 */
using BigBagPrintManager.ViewModel;
using System;
using System.IO;
using System.Windows.Forms;

namespace BigBagPrintManager.View
{
    public class PrintCommandView : UserControl
    {
        private MainViewModel viewModel;
        public MainViewModel ViewModel
        {
            get { return this.viewModel; }
            // Assigning null clears the field but leaves any click handler that is already
            // attached.
            set
            {
                this.viewModel = value;
                if (value != null)
                {
                    this.Binding();
                }
            }
        }

        public event Action Print;

        public PrintCommandView()
        {
            this.InitializeComponent();
            base.Dock = DockStyle.Fill;
        }

        public void Binding()
        {
            this.PrintBtn.Click += this.PrintBtn_Click;
        }

        private void PrintBtn_Click(object sender, EventArgs e)
        {
            // Copying the delegate into a local before the null check means a handler removed
            // between the check and the call cannot cause a null invocation.
            Action action = this.Print;
            if (action != null)
            {
                action();
            }
        }

        private void btn_design_template_Click(object sender, EventArgs e)
        {
            // The path is relative to the process's current directory. The PrintTemplate folder
            // must already exist, or WriteAllBytes throws.
            string text = "PrintTemplate\\LatticeNoPrint.frx";
            if (!File.Exists(text))
            {
                // An existing file is never overwritten, so edits saved from the designer persist
                // across clicks.
                File.WriteAllBytes(text, Properties.Resources.LatticeNoPrint);
            }
            FastReport.Report report = new FastReport.Report();
            report.Load(text);
            report.Design(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.PrintBtn = new System.Windows.Forms.Button();
            this.btn_design_template = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // PrintBtn
            // 
            this.PrintBtn.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.PrintBtn.Location = new System.Drawing.Point(14, 3);
            this.PrintBtn.Name = "PrintBtn";
            this.PrintBtn.Size = new System.Drawing.Size(60, 30);
            this.PrintBtn.TabIndex = 2;
            this.PrintBtn.Text = "打印";
            this.PrintBtn.UseVisualStyleBackColor = true;
            // 
            // btn_design_template
            // 
            this.btn_design_template.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btn_design_template.Location = new System.Drawing.Point(93, 3);
            this.btn_design_template.Name = "btn_design_template";
            this.btn_design_template.Size = new System.Drawing.Size(95, 30);
            this.btn_design_template.TabIndex = 3;
            this.btn_design_template.Text = "设计模板";
            this.btn_design_template.UseVisualStyleBackColor = true;
            this.btn_design_template.Click += new System.EventHandler(this.btn_design_template_Click);
            // 
            // PrintCommandView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(221)))), ((int)(((byte)(236)))));
            this.Controls.Add(this.btn_design_template);
            this.Controls.Add(this.PrintBtn);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "PrintCommandView";
            this.Size = new System.Drawing.Size(527, 40);
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button PrintBtn;
        private System.Windows.Forms.Button btn_design_template;
    }
}
