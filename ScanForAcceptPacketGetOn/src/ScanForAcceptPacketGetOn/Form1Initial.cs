/*
 * Designer layout for Form1: a maximized borderless window with a hidden panel that holds a hidden
 * camera picture box, plus the Load and FormClosing hooks.
 */
using System.Windows.Forms;

namespace ScanForAcceptPacketGetOn {
    partial class Form1 {

        private System.ComponentModel.IContainer components = null;
        private Panel panel_main;
        private PictureBox CameraPicture;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.panel_main = new System.Windows.Forms.Panel();
            this.CameraPicture = new System.Windows.Forms.PictureBox();
            this.panel_main.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CameraPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // panel_main
            // 
            this.panel_main.Controls.Add(this.CameraPicture);
            this.panel_main.Location = new System.Drawing.Point(275, 138);
            this.panel_main.Name = "panel_main";
            this.panel_main.Size = new System.Drawing.Size(1079, 573);
            this.panel_main.TabIndex = 1;
            this.panel_main.Visible = false;
            // 
            // CameraPicture
            // 
            this.CameraPicture.Location = new System.Drawing.Point(670, 158);
            this.CameraPicture.Name = "CameraPicture";
            this.CameraPicture.Size = new System.Drawing.Size(155, 92);
            this.CameraPicture.TabIndex = 0;
            this.CameraPicture.TabStop = false;
            this.CameraPicture.Visible = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1354, 711);
            this.Controls.Add(this.panel_main);
            this.Name = "Form1";
            this.Text = "Form1";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.panel_main.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.CameraPicture)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
