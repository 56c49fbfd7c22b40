using System;

namespace FENBEVIA.View;

partial class UserControlHeap
{
   /// <summary>
   /// Required designer variable.
   /// </summary>
   private System.ComponentModel.IContainer components = null;

   /// <summary>
   /// Clean up any resources being used.
   /// </summary>
   /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
   protected override void Dispose(bool disposing)
   {
      if (disposing && components != null)
      {
         components.Dispose();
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
        this.lb_Count = new System.Windows.Forms.Label();
        this.lb_MaxSize = new System.Windows.Forms.Label();
        this.lb_Name = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // lb_Count
        // 
        this.lb_Count.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.lb_Count.AutoSize = true;
        this.lb_Count.Cursor = System.Windows.Forms.Cursors.Default;
        this.lb_Count.Font = new System.Drawing.Font("微软雅黑", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.lb_Count.ForeColor = System.Drawing.Color.LimeGreen;
        this.lb_Count.Location = new System.Drawing.Point(73, 182);
        this.lb_Count.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.lb_Count.Name = "lb_Count";
        this.lb_Count.Size = new System.Drawing.Size(107, 40);
        this.lb_Count.TabIndex = 5;
        this.lb_Count.Text = "Count";
        // 
        // lb_MaxSize
        // 
        this.lb_MaxSize.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.lb_MaxSize.AutoSize = true;
        this.lb_MaxSize.Cursor = System.Windows.Forms.Cursors.Default;
        this.lb_MaxSize.Font = new System.Drawing.Font("微软雅黑", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.lb_MaxSize.ForeColor = System.Drawing.Color.Red;
        this.lb_MaxSize.Location = new System.Drawing.Point(73, 104);
        this.lb_MaxSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.lb_MaxSize.Name = "lb_MaxSize";
        this.lb_MaxSize.Size = new System.Drawing.Size(142, 40);
        this.lb_MaxSize.TabIndex = 4;
        this.lb_MaxSize.Text = "MaxSize";
        // 
        // lb_Name
        // 
        this.lb_Name.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.lb_Name.AutoSize = true;
        this.lb_Name.Cursor = System.Windows.Forms.Cursors.Default;
        this.lb_Name.Font = new System.Drawing.Font("微软雅黑", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.lb_Name.ForeColor = System.Drawing.SystemColors.Highlight;
        this.lb_Name.Location = new System.Drawing.Point(73, 26);
        this.lb_Name.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.lb_Name.Name = "lb_Name";
        this.lb_Name.Size = new System.Drawing.Size(105, 40);
        this.lb_Name.TabIndex = 3;
        this.lb_Name.Text = "Name";
        // 
        // UserControlHeap
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.SystemColors.ControlLightLight;
        this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.Controls.Add(this.lb_Count);
        this.Controls.Add(this.lb_MaxSize);
        this.Controls.Add(this.lb_Name);
        this.Margin = new System.Windows.Forms.Padding(4);
        this.Name = "UserControlHeap";
        this.Size = new System.Drawing.Size(414, 308);
        this.Load += new System.EventHandler(this.UserControlHeap_Load);
        this.Paint += new System.Windows.Forms.PaintEventHandler(this.UserControlHeap_Paint);
        this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listViewtcmedicineSearchMouseClick);
        this.MouseLeave += new System.EventHandler(this.UserControlHeap_MouseLeave);
        this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.UserControlHeap_MouseMove);
        this.ResumeLayout(false);
        this.PerformLayout();

   }
   private System.Windows.Forms.Label lb_Count;
   private System.Windows.Forms.Label lb_MaxSize;
   private System.Windows.Forms.Label lb_Name;

   #endregion
}
