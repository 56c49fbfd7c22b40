namespace BTWeighPlugin
{
    partial class BTSearchForm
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

 
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BTSearchForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.startsearch = new System.Windows.Forms.ToolStripButton();
            this.stopsearch = new System.Windows.Forms.ToolStripButton();
            this.okbtn = new System.Windows.Forms.ToolStripButton();
            this.devicegrid = new System.Windows.Forms.DataGridView();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.devicegrid)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startsearch,
            this.stopsearch,
            this.okbtn});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(304, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // startsearch
            // 
            this.startsearch.Image = global::BTWeighPlugin.Properties.Resources.on;
            this.startsearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.startsearch.Name = "startsearch";
            this.startsearch.Size = new System.Drawing.Size(76, 22);
            this.startsearch.Text = "开始搜索";
            this.startsearch.Click += new System.EventHandler(this.startsearch_Click);
            // 
            // stopsearch
            // 
            this.stopsearch.Image = global::BTWeighPlugin.Properties.Resources.off;
            this.stopsearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.stopsearch.Name = "stopsearch";
            this.stopsearch.Size = new System.Drawing.Size(76, 22);
            this.stopsearch.Text = "停止搜索";
            this.stopsearch.Click += new System.EventHandler(this.stopsearch_Click);
            // 
            // okbtn
            // 
            this.okbtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.okbtn.Image = ((System.Drawing.Image)(resources.GetObject("okbtn.Image")));
            this.okbtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.okbtn.Name = "okbtn";
            this.okbtn.Size = new System.Drawing.Size(36, 22);
            this.okbtn.Text = "确定";
            this.okbtn.Click += new System.EventHandler(this.okbtn_Click);
            // 
            // devicegrid
            // 
            this.devicegrid.AllowUserToAddRows = false;
            this.devicegrid.AllowUserToDeleteRows = false;
            this.devicegrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.devicegrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.devicegrid.Location = new System.Drawing.Point(13, 29);
            this.devicegrid.Name = "devicegrid";
            this.devicegrid.ReadOnly = true;
            this.devicegrid.RowTemplate.Height = 23;
            this.devicegrid.Size = new System.Drawing.Size(279, 323);
            this.devicegrid.TabIndex = 1;
            // 
            // BTSearchForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(304, 361);
            this.Controls.Add(this.devicegrid);
            this.Controls.Add(this.toolStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "BTSearchForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "蓝牙搜索";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.devicegrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton startsearch;
        private System.Windows.Forms.ToolStripButton stopsearch;
        private System.Windows.Forms.DataGridView devicegrid;
        private System.Windows.Forms.ToolStripButton okbtn;
    }
}
