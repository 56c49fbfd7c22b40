namespace Push.Export
{
    partial class MsSqlConnForm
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
            this.SuspendLayout();
            this.lbDbServer = new System.Windows.Forms.Label();
            this.lbDbServer.AutoSize = true;
            this.lbDbServer.Location = new System.Drawing.Point(20, 24);
            this.lbDbServer.Name = "lbDbServer";
            this.lbDbServer.Text = "服务器";
            this.txtDbServer = new System.Windows.Forms.TextBox();
            this.txtDbServer.Location = new System.Drawing.Point(100, 20);
            this.txtDbServer.Name = "txtDbServer";
            this.txtDbServer.Size = new System.Drawing.Size(260, 21);
            this.txtDbServer.TabIndex = 0;
            this.lbDbUser = new System.Windows.Forms.Label();
            this.lbDbUser.AutoSize = true;
            this.lbDbUser.Location = new System.Drawing.Point(20, 54);
            this.lbDbUser.Name = "lbDbUser";
            this.lbDbUser.Text = "用户";
            this.txtDbUser = new System.Windows.Forms.TextBox();
            this.txtDbUser.Location = new System.Drawing.Point(100, 50);
            this.txtDbUser.Name = "txtDbUser";
            this.txtDbUser.Size = new System.Drawing.Size(260, 21);
            this.txtDbUser.TabIndex = 1;
            this.lbDbPassword = new System.Windows.Forms.Label();
            this.lbDbPassword.AutoSize = true;
            this.lbDbPassword.Location = new System.Drawing.Point(20, 84);
            this.lbDbPassword.Name = "lbDbPassword";
            this.lbDbPassword.Text = "密码";
            this.txtDbPassword = new System.Windows.Forms.TextBox();
            this.txtDbPassword.Location = new System.Drawing.Point(100, 80);
            this.txtDbPassword.Name = "txtDbPassword";
            this.txtDbPassword.Size = new System.Drawing.Size(260, 21);
            this.txtDbPassword.TabIndex = 2;
            this.txtDbPassword.UseSystemPasswordChar = true;
            this.lbDbPath = new System.Windows.Forms.Label();
            this.lbDbPath.AutoSize = true;
            this.lbDbPath.Location = new System.Drawing.Point(20, 114);
            this.lbDbPath.Name = "lbDbPath";
            this.lbDbPath.Text = "数据路径";
            this.txtDbPath = new System.Windows.Forms.TextBox();
            this.txtDbPath.Location = new System.Drawing.Point(100, 110);
            this.txtDbPath.Name = "txtDbPath";
            this.txtDbPath.Size = new System.Drawing.Size(260, 21);
            this.txtDbPath.TabIndex = 3;
            this.btnOK = new System.Windows.Forms.Button();
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(204, 150);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "确定";
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(285, 150);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 190);
            this.Controls.Add(this.lbDbServer);
            this.Controls.Add(this.txtDbServer);
            this.Controls.Add(this.lbDbUser);
            this.Controls.Add(this.txtDbUser);
            this.Controls.Add(this.lbDbPassword);
            this.Controls.Add(this.txtDbPassword);
            this.Controls.Add(this.lbDbPath);
            this.Controls.Add(this.txtDbPath);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MsSqlConnForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SQL Server 连接设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.Label lbDbServer;
        private System.Windows.Forms.TextBox txtDbServer;
        private System.Windows.Forms.Label lbDbUser;
        private System.Windows.Forms.TextBox txtDbUser;
        private System.Windows.Forms.Label lbDbPassword;
        private System.Windows.Forms.TextBox txtDbPassword;
        private System.Windows.Forms.Label lbDbPath;
        private System.Windows.Forms.TextBox txtDbPath;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
