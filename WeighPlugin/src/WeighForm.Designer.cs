namespace WeighPlugin
{
    partial class WeighForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnLink = new System.Windows.Forms.Button();
            this.btnSetting = new System.Windows.Forms.Button();
            this.txtWeigh = new System.Windows.Forms.TextBox();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.slbPort = new System.Windows.Forms.ToolStripStatusLabel();
            this.slbModel = new System.Windows.Forms.ToolStripStatusLabel();
            this.slbBaut = new System.Windows.Forms.ToolStripStatusLabel();
            this.txtRead = new System.Windows.Forms.TextBox();
            this.lbRead = new System.Windows.Forms.Label();
            this.lbWeigh = new System.Windows.Forms.Label();
            this.btnShowLog = new System.Windows.Forms.Button();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnLink
            // 
            this.btnLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnLink.Image = global::WeighPlugin.Properties.Resources.off;
            this.btnLink.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnLink.Location = new System.Drawing.Point(64, 404);
            this.btnLink.Name = "btnLink";
            this.btnLink.Size = new System.Drawing.Size(91, 29);
            this.btnLink.TabIndex = 4;
            this.btnLink.Text = "连接称重仪";
            this.btnLink.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnLink.UseVisualStyleBackColor = true;
            this.btnLink.Click += new System.EventHandler(this.btnLink_Click);
            // 
            // btnSetting
            // 
            this.btnSetting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetting.Location = new System.Drawing.Point(651, 404);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(75, 29);
            this.btnSetting.TabIndex = 6;
            this.btnSetting.Text = "设置";
            this.btnSetting.UseVisualStyleBackColor = true;
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // txtWeigh
            // 
            this.txtWeigh.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtWeigh.BackColor = System.Drawing.Color.Black;
            this.txtWeigh.Font = new System.Drawing.Font("宋体", 120F);
            this.txtWeigh.ForeColor = System.Drawing.Color.Red;
            this.txtWeigh.Location = new System.Drawing.Point(64, 208);
            this.txtWeigh.Name = "txtWeigh";
            this.txtWeigh.ReadOnly = true;
            this.txtWeigh.Size = new System.Drawing.Size(662, 190);
            this.txtWeigh.TabIndex = 3;
            this.txtWeigh.Text = "0";
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.slbPort,
            this.slbModel,
            this.slbBaut});
            this.statusStrip1.Location = new System.Drawing.Point(0, 440);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(734, 26);
            this.statusStrip1.TabIndex = 7;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(489, 21);
            this.toolStripStatusLabel1.Spring = true;
            this.toolStripStatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // slbPort
            // 
            this.slbPort.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.slbPort.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.slbPort.Name = "slbPort";
            this.slbPort.Size = new System.Drawing.Size(80, 21);
            this.slbPort.Text = "端口: COM1";
            // 
            // slbModel
            // 
            this.slbModel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.slbModel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.slbModel.Name = "slbModel";
            this.slbModel.Size = new System.Drawing.Size(67, 21);
            this.slbModel.Text = "型号: xxxx";
            // 
            // slbBaut
            // 
            this.slbBaut.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.slbBaut.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.slbBaut.Name = "slbBaut";
            this.slbBaut.Size = new System.Drawing.Size(83, 21);
            this.slbBaut.Text = "波特率: 9600";
            // 
            // txtRead
            // 
            this.txtRead.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRead.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtRead.Font = new System.Drawing.Font("宋体", 120F);
            this.txtRead.ForeColor = System.Drawing.Color.Red;
            this.txtRead.Location = new System.Drawing.Point(64, 12);
            this.txtRead.Name = "txtRead";
            this.txtRead.ReadOnly = true;
            this.txtRead.Size = new System.Drawing.Size(662, 190);
            this.txtRead.TabIndex = 1;
            // 
            // lbRead
            // 
            this.lbRead.AutoSize = true;
            this.lbRead.Font = new System.Drawing.Font("宋体", 28F);
            this.lbRead.Location = new System.Drawing.Point(12, 32);
            this.lbRead.Name = "lbRead";
            this.lbRead.Size = new System.Drawing.Size(55, 152);
            this.lbRead.TabIndex = 0;
            this.lbRead.Text = "最\r\n后\r\n取\r\n值";
            // 
            // lbWeigh
            // 
            this.lbWeigh.AutoSize = true;
            this.lbWeigh.Font = new System.Drawing.Font("宋体", 28F);
            this.lbWeigh.Location = new System.Drawing.Point(12, 227);
            this.lbWeigh.Name = "lbWeigh";
            this.lbWeigh.Size = new System.Drawing.Size(55, 152);
            this.lbWeigh.TabIndex = 2;
            this.lbWeigh.Text = "当\r\n前\r\n读\r\n数";
            // 
            // btnShowLog
            // 
            this.btnShowLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnShowLog.Location = new System.Drawing.Point(570, 404);
            this.btnShowLog.Name = "btnShowLog";
            this.btnShowLog.Size = new System.Drawing.Size(75, 29);
            this.btnShowLog.TabIndex = 5;
            this.btnShowLog.Text = "查看日志";
            this.btnShowLog.UseVisualStyleBackColor = true;
            this.btnShowLog.Click += new System.EventHandler(this.btnShowLog_Click);
            // 
            // WeighForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(734, 466);
            this.Controls.Add(this.btnShowLog);
            this.Controls.Add(this.txtWeigh);
            this.Controls.Add(this.txtRead);
            this.Controls.Add(this.lbWeigh);
            this.Controls.Add(this.lbRead);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnSetting);
            this.Controls.Add(this.btnLink);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(750, 505);
            this.Name = "WeighForm";
            this.Text = "普实称重插件1.0";
            this.TopMost = true;
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnLink;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.TextBox txtWeigh;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel slbPort;
        private System.Windows.Forms.ToolStripStatusLabel slbModel;
        private System.Windows.Forms.ToolStripStatusLabel slbBaut;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.TextBox txtRead;
        private System.Windows.Forms.Label lbRead;
        private System.Windows.Forms.Label lbWeigh;
        private System.Windows.Forms.Button btnShowLog;
    }
}
