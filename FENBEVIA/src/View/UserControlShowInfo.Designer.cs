using System;
using FENBEVIA.View.Vo;

namespace FENBEVIA.View;

partial class UserControlShowInfo
{
   /// <summary>
   /// Required designer variable.
   /// </summary>
   private System.ComponentModel.IContainer components = null;

   private int _scanType;//扫描类型
   private string _ChooseMessage;
   /// <summary>
   /// 设置刷新扫描类型下的扫描数量
   /// </summary>
   public void NewRefreshScanCount()
   {
      this.label_Type.Text = Global.ScanType.GetName();
      if (Global.ScanType.ScanTypeInOut == ScanTypeInOut.Out)
      {
         if (Global.TaskSelect.TaskNum != 0)
         {
            label_ScanCount.Text = Global.ScanNumber + "/" + Global.TaskSelect.TaskNum;
         }
         else
         {
            label_ScanCount.Text = "" + Global.ScanNumber;
         }
         lb_hepcount.Visible = false;
         cb_heapIist.Visible = false;
         Global.HeapI.ClearInfo();
      }
      else if (Global.ScanType.ScanTypeInOut == ScanTypeInOut.In)
      {
         lb_hepcount.Visible = !Global.ScanType.Equals(44);
         cb_heapIist.Visible = !Global.ScanType.Equals(44);

         if (!Global.ScanType.Equals(44) && (!String.IsNullOrEmpty(Global.HeapI.u_name)))
         {
            lb_hepcount.Text = Global.HeapI.u_Count + "/" + Global.HeapI.u_MaxCount;
         }
         label_ScanCount.Text = Global.ScanNumber.ToString();
      }
   }
   private string History_HeapID = "";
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
        this.lb_hepcount = new System.Windows.Forms.Label();
        this.cb_heapIist = new System.Windows.Forms.ComboBox();
        this.label7 = new System.Windows.Forms.Label();
        this.label_Type = new System.Windows.Forms.Label();
        this.label_SelceMessage = new System.Windows.Forms.Label();
        this.label_ScanCount = new System.Windows.Forms.Label();
        this.label6 = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // lb_hepcount
        // 
        this.lb_hepcount.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.lb_hepcount.AutoSize = true;
        this.lb_hepcount.Font = new System.Drawing.Font("Symbol", 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
        this.lb_hepcount.ForeColor = System.Drawing.Color.Red;
        this.lb_hepcount.Location = new System.Drawing.Point(567, 16);
        this.lb_hepcount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.lb_hepcount.Name = "lb_hepcount";
        this.lb_hepcount.Size = new System.Drawing.Size(43, 27);
        this.lb_hepcount.TabIndex = 36;
        this.lb_hepcount.Text = "0/0";
        // 
        // cb_heapIist
        // 
        this.cb_heapIist.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
        this.cb_heapIist.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cb_heapIist.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.cb_heapIist.ForeColor = System.Drawing.Color.Green;
        this.cb_heapIist.FormattingEnabled = true;
        this.cb_heapIist.Location = new System.Drawing.Point(326, 14);
        this.cb_heapIist.Margin = new System.Windows.Forms.Padding(4);
        this.cb_heapIist.Name = "cb_heapIist";
        this.cb_heapIist.Size = new System.Drawing.Size(204, 32);
        this.cb_heapIist.TabIndex = 35;
        // 
        // label7
        // 
        this.label7.AutoSize = true;
        this.label7.ForeColor = System.Drawing.SystemColors.Highlight;
        this.label7.Location = new System.Drawing.Point(785, 20);
        this.label7.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
        this.label7.Name = "label7";
        this.label7.Size = new System.Drawing.Size(148, 24);
        this.label7.TabIndex = 34;
        this.label7.Text = "扫描数量/总数量:";
        this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // 
        // label_Type
        // 
        this.label_Type.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.label_Type.AutoSize = true;
        this.label_Type.BackColor = System.Drawing.SystemColors.ButtonFace;
        this.label_Type.Font = new System.Drawing.Font("宋体", 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.label_Type.ForeColor = System.Drawing.Color.OrangeRed;
        this.label_Type.Location = new System.Drawing.Point(112, 18);
        this.label_Type.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
        this.label_Type.Name = "label_Type";
        this.label_Type.Size = new System.Drawing.Size(102, 22);
        this.label_Type.TabIndex = 31;
        this.label_Type.Text = "操作类型";
        this.label_Type.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // label_SelceMessage
        // 
        this.label_SelceMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.label_SelceMessage.AutoEllipsis = true;
        this.label_SelceMessage.AutoSize = true;
        this.label_SelceMessage.BackColor = System.Drawing.Color.Transparent;
        this.label_SelceMessage.ForeColor = System.Drawing.Color.ForestGreen;
        this.label_SelceMessage.Location = new System.Drawing.Point(257, 20);
        this.label_SelceMessage.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
        this.label_SelceMessage.Name = "label_SelceMessage";
        this.label_SelceMessage.Size = new System.Drawing.Size(32, 24);
        this.label_SelceMessage.TabIndex = 32;
        this.label_SelceMessage.Text = "11";
        this.label_SelceMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // label_ScanCount
        // 
        this.label_ScanCount.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.label_ScanCount.AutoSize = true;
        this.label_ScanCount.Font = new System.Drawing.Font("宋体", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.label_ScanCount.ForeColor = System.Drawing.Color.Red;
        this.label_ScanCount.Location = new System.Drawing.Point(974, 12);
        this.label_ScanCount.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
        this.label_ScanCount.Name = "label_ScanCount";
        this.label_ScanCount.Size = new System.Drawing.Size(29, 30);
        this.label_ScanCount.TabIndex = 33;
        this.label_ScanCount.Text = "0";
        this.label_ScanCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // label6
        // 
        this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.label6.AutoSize = true;
        this.label6.ForeColor = System.Drawing.SystemColors.Highlight;
        this.label6.Location = new System.Drawing.Point(6, 20);
        this.label6.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
        this.label6.Name = "label6";
        this.label6.Size = new System.Drawing.Size(86, 24);
        this.label6.TabIndex = 30;
        this.label6.Text = "操作类型:";
        this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // UserControlShowInfo
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.Controls.Add(this.lb_hepcount);
        this.Controls.Add(this.cb_heapIist);
        this.Controls.Add(this.label7);
        this.Controls.Add(this.label_Type);
        this.Controls.Add(this.label_SelceMessage);
        this.Controls.Add(this.label_ScanCount);
        this.Controls.Add(this.label6);
        this.Margin = new System.Windows.Forms.Padding(4);
        this.Name = "UserControlShowInfo";
        this.Size = new System.Drawing.Size(1084, 60);
        this.Load += new System.EventHandler(this.UserControlShowInfo_Load);
        this.ResumeLayout(false);
        this.PerformLayout();

   }
   private System.Windows.Forms.Label lb_hepcount;
   private System.Windows.Forms.ComboBox cb_heapIist;
   private System.Windows.Forms.Label label7;
   private System.Windows.Forms.Label label_Type;
   private System.Windows.Forms.Label label_SelceMessage;
   private System.Windows.Forms.Label label_ScanCount;
   private System.Windows.Forms.Label label6;
   #endregion
}
