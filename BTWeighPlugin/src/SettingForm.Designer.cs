using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace BTWeighPlugin
{
    partial class SettingForm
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ItmNumReverseBox = new System.Windows.Forms.CheckBox();
            this.ItmNumEndBox = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.ItmNumStartBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.NumReverseBox = new System.Windows.Forms.CheckBox();
            this.StableCharBox = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.NumStableBox = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.PositiveCharBox = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.NumPositiveBox = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.NumDotBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.NumEndBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.NumStartBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.EndCharBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.StartCharBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.okbtn = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ItmNumReverseBox);
            this.groupBox1.Controls.Add(this.ItmNumEndBox);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.ItmNumStartBox);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.NumReverseBox);
            this.groupBox1.Controls.Add(this.StableCharBox);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.NumStableBox);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.PositiveCharBox);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.NumPositiveBox);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.NumDotBox);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.NumEndBox);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.NumStartBox);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.EndCharBox);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.StartCharBox);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(13, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(219, 373);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "称重设置";
            // 
            // ItmNumReverseBox
            // 
            this.ItmNumReverseBox.AutoSize = true;
            this.ItmNumReverseBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ItmNumReverseBox.Location = new System.Drawing.Point(12, 344);
            this.ItmNumReverseBox.Name = "ItmNumReverseBox";
            this.ItmNumReverseBox.Size = new System.Drawing.Size(96, 16);
            this.ItmNumReverseBox.TabIndex = 25;
            this.ItmNumReverseBox.Text = "称号低位在前";
            this.ItmNumReverseBox.UseVisualStyleBackColor = true;
            // 
            // ItmNumEndBox
            // 
            this.ItmNumEndBox.Location = new System.Drawing.Point(93, 317);
            this.ItmNumEndBox.Name = "ItmNumEndBox";
            this.ItmNumEndBox.Size = new System.Drawing.Size(100, 21);
            this.ItmNumEndBox.TabIndex = 24;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(22, 320);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(65, 12);
            this.label11.TabIndex = 23;
            this.label11.Text = "称号截止位";
            // 
            // ItmNumStartBox
            // 
            this.ItmNumStartBox.Location = new System.Drawing.Point(93, 290);
            this.ItmNumStartBox.Name = "ItmNumStartBox";
            this.ItmNumStartBox.Size = new System.Drawing.Size(100, 21);
            this.ItmNumStartBox.TabIndex = 22;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(22, 293);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 21;
            this.label5.Text = "称号起始位";
            // 
            // NumReverseBox
            // 
            this.NumReverseBox.AutoSize = true;
            this.NumReverseBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.NumReverseBox.Location = new System.Drawing.Point(36, 130);
            this.NumReverseBox.Name = "NumReverseBox";
            this.NumReverseBox.Size = new System.Drawing.Size(72, 16);
            this.NumReverseBox.TabIndex = 20;
            this.NumReverseBox.Text = "低位在前";
            this.NumReverseBox.UseVisualStyleBackColor = true;
            // 
            // StableCharBox
            // 
            this.StableCharBox.Location = new System.Drawing.Point(93, 263);
            this.StableCharBox.Name = "StableCharBox";
            this.StableCharBox.Size = new System.Drawing.Size(100, 21);
            this.StableCharBox.TabIndex = 19;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(10, 266);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(77, 12);
            this.label10.TabIndex = 18;
            this.label10.Text = "数据稳定字符";
            // 
            // NumStableBox
            // 
            this.NumStableBox.Location = new System.Drawing.Point(93, 236);
            this.NumStableBox.Name = "NumStableBox";
            this.NumStableBox.Size = new System.Drawing.Size(100, 21);
            this.NumStableBox.TabIndex = 17;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(22, 239);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 12);
            this.label9.TabIndex = 16;
            this.label9.Text = "数据稳定位";
            // 
            // PositiveCharBox
            // 
            this.PositiveCharBox.Location = new System.Drawing.Point(93, 209);
            this.PositiveCharBox.Name = "PositiveCharBox";
            this.PositiveCharBox.Size = new System.Drawing.Size(100, 21);
            this.PositiveCharBox.TabIndex = 15;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(10, 212);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(77, 12);
            this.label8.TabIndex = 14;
            this.label8.Text = "数据正级字符";
            // 
            // NumPositiveBox
            // 
            this.NumPositiveBox.Location = new System.Drawing.Point(93, 182);
            this.NumPositiveBox.Name = "NumPositiveBox";
            this.NumPositiveBox.Size = new System.Drawing.Size(100, 21);
            this.NumPositiveBox.TabIndex = 13;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(22, 185);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(65, 12);
            this.label7.TabIndex = 12;
            this.label7.Text = "数据正负位";
            // 
            // NumDotBox
            // 
            this.NumDotBox.Location = new System.Drawing.Point(93, 155);
            this.NumDotBox.Name = "NumDotBox";
            this.NumDotBox.Size = new System.Drawing.Size(100, 21);
            this.NumDotBox.TabIndex = 11;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(22, 158);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 10;
            this.label6.Text = "数据小数位";
            // 
            // NumEndBox
            // 
            this.NumEndBox.Location = new System.Drawing.Point(93, 101);
            this.NumEndBox.Name = "NumEndBox";
            this.NumEndBox.Size = new System.Drawing.Size(100, 21);
            this.NumEndBox.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(22, 104);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "数据截止位";
            // 
            // NumStartBox
            // 
            this.NumStartBox.Location = new System.Drawing.Point(93, 74);
            this.NumStartBox.Name = "NumStartBox";
            this.NumStartBox.Size = new System.Drawing.Size(100, 21);
            this.NumStartBox.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(22, 77);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "数据起始位";
            // 
            // EndCharBox
            // 
            this.EndCharBox.Location = new System.Drawing.Point(93, 47);
            this.EndCharBox.Name = "EndCharBox";
            this.EndCharBox.Size = new System.Drawing.Size(100, 21);
            this.EndCharBox.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(34, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "截止字符";
            // 
            // StartCharBox
            // 
            this.StartCharBox.Location = new System.Drawing.Point(93, 20);
            this.StartCharBox.Name = "StartCharBox";
            this.StartCharBox.Size = new System.Drawing.Size(100, 21);
            this.StartCharBox.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(34, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "起始字符";
            // 
            // okbtn
            // 
            this.okbtn.Location = new System.Drawing.Point(143, 396);
            this.okbtn.Name = "okbtn";
            this.okbtn.Size = new System.Drawing.Size(75, 23);
            this.okbtn.TabIndex = 1;
            this.okbtn.Text = "保存";
            this.okbtn.UseVisualStyleBackColor = true;
            this.okbtn.Click += new System.EventHandler(this.okbtn_Click);
            // 
            // SettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(254, 431);
            this.Controls.Add(this.okbtn);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "SettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "称重设置";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox StartCharBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox StableCharBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox NumStableBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox PositiveCharBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox NumPositiveBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox NumDotBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox NumEndBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox NumStartBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox EndCharBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox NumReverseBox;
        private System.Windows.Forms.TextBox ItmNumStartBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox ItmNumEndBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.CheckBox ItmNumReverseBox;
        private System.Windows.Forms.Button okbtn;
    }
}
