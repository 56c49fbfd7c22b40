namespace ScanForSixScan
{
    partial class Form_ScanForSixScan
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
            this.CameraPicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.CameraPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // CameraPicture
            // 
            this.CameraPicture.Location = new System.Drawing.Point(323, 179);
            this.CameraPicture.Name = "CameraPicture";
            this.CameraPicture.Size = new System.Drawing.Size(155, 92);
            this.CameraPicture.TabIndex = 1;
            this.CameraPicture.TabStop = false;
            this.CameraPicture.Visible = false;
            // 
            // Form_ScanForSixScan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.CameraPicture);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form_ScanForSixScan";
            this.Text = "Form_ScanForSixScan";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Form_ScanForSixScan_Load);
            ((System.ComponentModel.ISupportInitialize)(this.CameraPicture)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PictureBox CameraPicture;
    }
}
