namespace BTWeighPlugin
{
    partial class BTWeighForm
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
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.linkbtn = new System.Windows.Forms.ToolStripButton();
            this.searchbt = new System.Windows.Forms.ToolStripButton();
            this.weighsetting = new System.Windows.Forms.ToolStripButton();
            this.logbtn = new System.Windows.Forms.ToolStripButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtWeigh = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.weighname = new System.Windows.Forms.ToolStripStatusLabel();
            this.btname = new System.Windows.Forms.ToolStripStatusLabel();
            this.btmac = new System.Windows.Forms.ToolStripStatusLabel();
            this.state = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.linkbtn,
            this.searchbt,
            this.weighsetting,
            this.logbtn});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(434, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // linkbtn
            // 
            this.linkbtn.Image = global::BTWeighPlugin.Properties.Resources.off;
            this.linkbtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.linkbtn.Name = "linkbtn";
            this.linkbtn.Size = new System.Drawing.Size(88, 22);
            this.linkbtn.Text = "连接称重仪";
            this.linkbtn.Click += new System.EventHandler(this.linkbtn_Click);
            // 
            // searchbt
            // 
            this.searchbt.Image = global::BTWeighPlugin.Properties.Resources._09_18_;
            this.searchbt.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.searchbt.Name = "searchbt";
            this.searchbt.Size = new System.Drawing.Size(76, 22);
            this.searchbt.Text = "搜索蓝牙";
            this.searchbt.Click += new System.EventHandler(this.searchbt_Click);
            // 
            // weighsetting
            // 
            this.weighsetting.Image = global::BTWeighPlugin.Properties.Resources._09_18_;
            this.weighsetting.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.weighsetting.Name = "weighsetting";
            this.weighsetting.Size = new System.Drawing.Size(76, 22);
            this.weighsetting.Text = "称重设置";
            this.weighsetting.Click += new System.EventHandler(this.weighsetting_Click);
            // 
            // logbtn
            // 
            this.logbtn.Image = global::BTWeighPlugin.Properties.Resources._09_30_;
            this.logbtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.logbtn.Name = "logbtn";
            this.logbtn.Size = new System.Drawing.Size(76, 22);
            this.logbtn.Text = "日志查看";
            this.logbtn.Click += new System.EventHandler(this.logbtn_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtWeigh);
            this.groupBox1.Location = new System.Drawing.Point(13, 29);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(402, 125);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "当前重量";
            // 
            // txtWeigh
            // 
            this.txtWeigh.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtWeigh.BackColor = System.Drawing.Color.Black;
            this.txtWeigh.Font = new System.Drawing.Font("宋体", 50F);
            this.txtWeigh.ForeColor = System.Drawing.Color.Red;
            this.txtWeigh.Location = new System.Drawing.Point(16, 20);
            this.txtWeigh.Name = "txtWeigh";
            this.txtWeigh.ReadOnly = true;
            this.txtWeigh.Size = new System.Drawing.Size(371, 84);
            this.txtWeigh.TabIndex = 1;
            this.txtWeigh.Text = "0";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.weighname,
            this.btname,
            this.btmac,
            this.state});
            this.statusStrip1.Location = new System.Drawing.Point(0, 161);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(434, 26);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // weighname
            // 
            this.weighname.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.weighname.Name = "weighname";
            this.weighname.Size = new System.Drawing.Size(39, 21);
            this.weighname.Text = "称号:";
            // 
            // btname
            // 
            this.btname.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.btname.Name = "btname";
            this.btname.Size = new System.Drawing.Size(39, 21);
            this.btname.Text = "蓝牙:";
            // 
            // btmac
            // 
            this.btmac.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.btmac.Name = "btmac";
            this.btmac.Size = new System.Drawing.Size(306, 21);
            this.btmac.Spring = true;
            this.btmac.Text = "Mac：";
            this.btmac.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // state
            // 
            this.state.ForeColor = System.Drawing.SystemColors.ControlText;
            this.state.Name = "state";
            this.state.Size = new System.Drawing.Size(35, 21);
            this.state.Text = "状态:";
            // 
            // BTWeighForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(434, 187);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.toolStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "BTWeighForm";
            this.Text = "普实蓝牙称重插件1.0";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BTWeighForm_FormClosing);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton linkbtn;
        private System.Windows.Forms.ToolStripButton searchbt;
        private System.Windows.Forms.ToolStripButton weighsetting;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtWeigh;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel weighname;
        private System.Windows.Forms.ToolStripStatusLabel state;
        private System.Windows.Forms.ToolStripStatusLabel btname;
        private System.Windows.Forms.ToolStripStatusLabel btmac;
        private System.Windows.Forms.ToolStripButton logbtn;
    }
}
