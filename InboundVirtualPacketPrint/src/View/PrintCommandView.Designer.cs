namespace InboundVirtualPacketPrint.View {
    partial class PrintCommandView {
	    private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button PrintBtn;
        private System.Windows.Forms.Button btn_design_template;
        #region            

        private void InitializeComponent() {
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
            this.btn_design_template.Visible = false;
            this.btn_design_template.Click += new System.EventHandler(this.btn_design_template_Click);
            // 
            // PrintCommandView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(221)))), ((int)(((byte)(236)))));
            this.Controls.Add(this.btn_design_template);
            this.Controls.Add(this.PrintBtn);
            this.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "PrintCommandView";
            this.Size = new System.Drawing.Size(527, 40);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
