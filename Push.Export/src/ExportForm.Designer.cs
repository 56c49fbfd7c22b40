namespace Push.Export
{
    partial class ExportForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtExportGuid = new System.Windows.Forms.TextBox();
            this.txtExportDesc = new System.Windows.Forms.TextBox();
            this.txtExportType = new System.Windows.Forms.TextBox();
            this.txtExportName = new System.Windows.Forms.TextBox();
            this.txtExportSet = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtExportParams = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.tslbUser = new System.Windows.Forms.ToolStripStatusLabel();
            this.tslbApiUrl = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.progress1 = new System.Windows.Forms.ProgressBar();
            this.lbMsg1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbtnExport = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtnSet = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "模板编号";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(23, 58);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "模板名称";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(23, 86);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "导出类型";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(23, 114);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 3;
            this.label4.Text = "导出名称";
            // 
            // txtExportGuid
            // 
            this.txtExportGuid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtExportGuid.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtExportGuid.Location = new System.Drawing.Point(97, 26);
            this.txtExportGuid.Name = "txtExportGuid";
            this.txtExportGuid.ReadOnly = true;
            this.txtExportGuid.Size = new System.Drawing.Size(500, 21);
            this.txtExportGuid.TabIndex = 4;
            // 
            // txtExportDesc
            // 
            this.txtExportDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtExportDesc.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtExportDesc.Location = new System.Drawing.Point(97, 54);
            this.txtExportDesc.Name = "txtExportDesc";
            this.txtExportDesc.ReadOnly = true;
            this.txtExportDesc.Size = new System.Drawing.Size(500, 21);
            this.txtExportDesc.TabIndex = 4;
            // 
            // txtExportType
            // 
            this.txtExportType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtExportType.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtExportType.Location = new System.Drawing.Point(97, 82);
            this.txtExportType.Name = "txtExportType";
            this.txtExportType.ReadOnly = true;
            this.txtExportType.Size = new System.Drawing.Size(500, 21);
            this.txtExportType.TabIndex = 4;
            // 
            // txtExportName
            // 
            this.txtExportName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtExportName.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtExportName.Location = new System.Drawing.Point(97, 110);
            this.txtExportName.Name = "txtExportName";
            this.txtExportName.ReadOnly = true;
            this.txtExportName.Size = new System.Drawing.Size(500, 21);
            this.txtExportName.TabIndex = 4;
            // 
            // txtExportSet
            // 
            this.txtExportSet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtExportSet.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtExportSet.Location = new System.Drawing.Point(97, 137);
            this.txtExportSet.Name = "txtExportSet";
            this.txtExportSet.ReadOnly = true;
            this.txtExportSet.Size = new System.Drawing.Size(500, 21);
            this.txtExportSet.TabIndex = 6;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(23, 141);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 5;
            this.label5.Text = "导出设置";
            // 
            // txtExportParams
            // 
            this.txtExportParams.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtExportParams.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtExportParams.Location = new System.Drawing.Point(97, 164);
            this.txtExportParams.Multiline = true;
            this.txtExportParams.Name = "txtExportParams";
            this.txtExportParams.ReadOnly = true;
            this.txtExportParams.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtExportParams.Size = new System.Drawing.Size(500, 133);
            this.txtExportParams.TabIndex = 8;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(23, 168);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 12);
            this.label6.TabIndex = 7;
            this.label6.Text = "导出参数";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.tslbUser,
            this.tslbApiUrl});
            this.statusStrip1.Location = new System.Drawing.Point(0, 435);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(634, 26);
            this.statusStrip1.TabIndex = 9;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(315, 21);
            this.toolStripStatusLabel1.Spring = true;
            // 
            // tslbUser
            // 
            this.tslbUser.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.tslbUser.Name = "tslbUser";
            this.tslbUser.Size = new System.Drawing.Size(80, 21);
            this.tslbUser.Text = "用户：XXXX";
            // 
            // tslbApiUrl
            // 
            this.tslbApiUrl.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.tslbApiUrl.Name = "tslbApiUrl";
            this.tslbApiUrl.Size = new System.Drawing.Size(224, 21);
            this.tslbApiUrl.Text = "网址：http://127.0.0.1:8180/BRAVEREN/Api";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.progress1);
            this.groupBox1.Controls.Add(this.lbMsg1);
            this.groupBox1.Location = new System.Drawing.Point(8, 351);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(614, 77);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "导出进度";
            // 
            // progress1
            // 
            this.progress1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progress1.Location = new System.Drawing.Point(25, 47);
            this.progress1.Name = "progress1";
            this.progress1.Size = new System.Drawing.Size(572, 12);
            this.progress1.TabIndex = 3;
            // 
            // lbMsg1
            // 
            this.lbMsg1.AutoSize = true;
            this.lbMsg1.Location = new System.Drawing.Point(23, 27);
            this.lbMsg1.Name = "lbMsg1";
            this.lbMsg1.Size = new System.Drawing.Size(0, 12);
            this.lbMsg1.TabIndex = 2;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.txtExportParams);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.txtExportGuid);
            this.groupBox2.Controls.Add(this.txtExportSet);
            this.groupBox2.Controls.Add(this.txtExportDesc);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.txtExportType);
            this.groupBox2.Controls.Add(this.txtExportName);
            this.groupBox2.Location = new System.Drawing.Point(8, 31);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(614, 314);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "导出信息";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtnExport,
            this.toolStripSeparator1,
            this.tsbtnSet});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(634, 25);
            this.toolStrip1.TabIndex = 12;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbtnExport
            // 
            this.tsbtnExport.Image = global::Push.Export.Properties.Resources._28_00_;
            this.tsbtnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnExport.Name = "tsbtnExport";
            this.tsbtnExport.Size = new System.Drawing.Size(52, 22);
            this.tsbtnExport.Text = "导出";
            this.tsbtnExport.Click += new System.EventHandler(this.tsbtnExport_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtnSet
            // 
            this.tsbtnSet.Image = global::Push.Export.Properties.Resources._18_06_;
            this.tsbtnSet.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnSet.Name = "tsbtnSet";
            this.tsbtnSet.Size = new System.Drawing.Size(52, 22);
            this.tsbtnSet.Text = "设置";
            this.tsbtnSet.Click += new System.EventHandler(this.tsbtnSet_Click);
            // 
            // ExportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(634, 461);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.statusStrip1);
            this.MinimumSize = new System.Drawing.Size(650, 500);
            this.Name = "ExportForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "数据导出";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtExportGuid;
        private System.Windows.Forms.TextBox txtExportDesc;
        private System.Windows.Forms.TextBox txtExportType;
        private System.Windows.Forms.TextBox txtExportName;
        private System.Windows.Forms.TextBox txtExportSet;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtExportParams;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ProgressBar progress1;
        private System.Windows.Forms.Label lbMsg1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbtnSet;
        private System.Windows.Forms.ToolStripButton tsbtnExport;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel tslbUser;
        private System.Windows.Forms.ToolStripStatusLabel tslbApiUrl;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    }
}
