using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CommonUserControl;

namespace BigBagPrintManager.View
{
    public partial class PackageView
    {
        private IContainer components;

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PackageView));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            panel1 = new Panel();
            PackageTypeCB = new ComboBox();
            NameTxt = new MyTextBox();
            label3 = new Label();
            label2 = new Label();
            SearchBtn = new Button();
            PrintListView = new DataGridView();
            Select_Col = new DataGridViewCheckBoxColumn();
            UnpackOrgName_Col = new DataGridViewTextBoxColumn();
            PackageName_Col = new DataGridViewTextBoxColumn();
            Type_Col = new DataGridViewTextBoxColumn();
            PrePrintTotal_Col = new DataGridViewTextBoxColumn();
            PrintResultView = new DataGridView();
            Column1 = new DataGridViewTextBoxColumn();
            Column2 = new DataGridViewTextBoxColumn();
            Column3 = new DataGridViewTextBoxColumn();
            Column4 = new DataGridViewTextBoxColumn();
            Column5 = new DataGridViewTextBoxColumn();
            Column6 = new DataGridViewTextBoxColumn();
            panel2 = new Panel();
            label1 = new Label();
            tableLayoutPanel1 = new TableLayoutPanel();
            panel1.SuspendLayout();
            ((ISupportInitialize)PrintListView).BeginInit();
            ((ISupportInitialize)PrintResultView).BeginInit();
            panel2.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = Color.FromArgb(210, 221, 236);
            panel1.Controls.Add(PackageTypeCB);
            panel1.Controls.Add(NameTxt);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(SearchBtn);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(946, 50);
            panel1.TabIndex = 0;
            // 
            // PackageTypeCB
            // 
            PackageTypeCB.Anchor = AnchorStyles.Left;
            PackageTypeCB.BackColor = Color.White;
            PackageTypeCB.DisplayMember = "Name";
            PackageTypeCB.DropDownStyle = ComboBoxStyle.DropDownList;
            PackageTypeCB.FlatStyle = FlatStyle.Flat;
            PackageTypeCB.FormattingEnabled = true;
            PackageTypeCB.Location = new Point(108, 12);
            PackageTypeCB.Name = "PackageTypeCB";
            PackageTypeCB.Size = new Size(266, 28);
            PackageTypeCB.TabIndex = 8;
            // 
            // NameTxt
            // 
            NameTxt.Location = new Point(468, 12);
            NameTxt.Name = "NameTxt";
            NameTxt.PlaceHolderStr = "支持目的地名称/代码查询";
            NameTxt.Size = new Size(196, 26);
            NameTxt.TabIndex = 5;
            // 
            // label3
            // 
            label3.Anchor = AnchorStyles.Left;
            label3.AutoSize = true;
            label3.Location = new Point(380, 15);
            label3.Name = "label3";
            label3.Size = new Size(82, 20);
            label3.TabIndex = 4;
            label3.Text = "目的地名称:";
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Left;
            label2.AutoSize = true;
            label2.Location = new Point(6, 15);
            label2.Name = "label2";
            label2.Size = new Size(96, 20);
            label2.TabIndex = 3;
            label2.Text = "摆臂隔口方案:";
            // 
            // SearchBtn
            // 
            SearchBtn.Anchor = AnchorStyles.Left;
            SearchBtn.FlatStyle = FlatStyle.Flat;
            SearchBtn.Image = (Image)resources.GetObject("SearchBtn.Image");
            SearchBtn.Location = new Point(668, 12);
            SearchBtn.Name = "SearchBtn";
            SearchBtn.Size = new Size(28, 26);
            SearchBtn.TabIndex = 2;
            SearchBtn.UseVisualStyleBackColor = true;
            SearchBtn.Click += SearchBtn_Click;
            // 
            // PrintListView
            // 
            PrintListView.AllowUserToAddRows = false;
            PrintListView.AllowUserToDeleteRows = false;
            PrintListView.AllowUserToResizeColumns = false;
            PrintListView.AllowUserToResizeRows = false;
            PrintListView.BackgroundColor = Color.White;
            PrintListView.BorderStyle = BorderStyle.None;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            PrintListView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            PrintListView.ColumnHeadersHeight = 40;
            PrintListView.Columns.AddRange(new DataGridViewColumn[] { Select_Col, UnpackOrgName_Col, PackageName_Col, Type_Col, PrePrintTotal_Col });
            PrintListView.Dock = DockStyle.Fill;
            PrintListView.Location = new Point(3, 3);
            PrintListView.Name = "PrintListView";
            PrintListView.RowHeadersVisible = false;
            PrintListView.RowTemplate.Height = 30;
            PrintListView.Size = new Size(940, 347);
            PrintListView.TabIndex = 1;
            PrintListView.CellContentClick += PrintListView_CellContentClick;
            PrintListView.DataError += PrintListView_DataError;
            PrintListView.EditingControlShowing += PrintListView_EditingControlShowing;
            // 
            // Select_Col
            // 
            Select_Col.DataPropertyName = "IsSelected";
            Select_Col.HeaderText = "选择";
            Select_Col.Name = "Select_Col";
            Select_Col.Resizable = DataGridViewTriState.True;
            Select_Col.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // UnpackOrgName_Col
            // 
            UnpackOrgName_Col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            UnpackOrgName_Col.DataPropertyName = "DestOrgName";
            dataGridViewCellStyle2.BackColor = Color.White;
            dataGridViewCellStyle2.ForeColor = Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = Color.White;
            dataGridViewCellStyle2.SelectionForeColor = Color.Black;
            UnpackOrgName_Col.DefaultCellStyle = dataGridViewCellStyle2;
            UnpackOrgName_Col.FillWeight = 1F;
            UnpackOrgName_Col.HeaderText = "目的地名称";
            UnpackOrgName_Col.Name = "UnpackOrgName_Col";
            UnpackOrgName_Col.ReadOnly = true;
            // 
            // PackageName_Col
            // 
            PackageName_Col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PackageName_Col.DataPropertyName = "ThreeCode";
            dataGridViewCellStyle3.BackColor = Color.White;
            dataGridViewCellStyle3.ForeColor = Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = Color.White;
            dataGridViewCellStyle3.SelectionForeColor = Color.Black;
            PackageName_Col.DefaultCellStyle = dataGridViewCellStyle3;
            PackageName_Col.FillWeight = 1F;
            PackageName_Col.HeaderText = "三段码";
            PackageName_Col.Name = "PackageName_Col";
            PackageName_Col.ReadOnly = true;
            // 
            // Type_Col
            // 
            Type_Col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Type_Col.DataPropertyName = "LatticeNo";
            dataGridViewCellStyle4.BackColor = Color.White;
            dataGridViewCellStyle4.ForeColor = Color.Black;
            dataGridViewCellStyle4.SelectionBackColor = Color.White;
            dataGridViewCellStyle4.SelectionForeColor = Color.Black;
            Type_Col.DefaultCellStyle = dataGridViewCellStyle4;
            Type_Col.FillWeight = 1F;
            Type_Col.HeaderText = "格口号";
            Type_Col.Name = "Type_Col";
            Type_Col.ReadOnly = true;
            // 
            // PrePrintTotal_Col
            // 
            PrePrintTotal_Col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PrePrintTotal_Col.DataPropertyName = "PrintCount";
            dataGridViewCellStyle5.NullValue = null;
            PrePrintTotal_Col.DefaultCellStyle = dataGridViewCellStyle5;
            PrePrintTotal_Col.FillWeight = 1F;
            PrePrintTotal_Col.HeaderText = "预打印数量";
            PrePrintTotal_Col.MaxInputLength = 3;
            PrePrintTotal_Col.Name = "PrePrintTotal_Col";
            // 
            // PrintResultView
            // 
            PrintResultView.AllowUserToAddRows = false;
            PrintResultView.AllowUserToDeleteRows = false;
            PrintResultView.AllowUserToResizeColumns = false;
            PrintResultView.AllowUserToResizeRows = false;
            PrintResultView.BackgroundColor = Color.White;
            PrintResultView.BorderStyle = BorderStyle.None;
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle6.BackColor = SystemColors.Control;
            dataGridViewCellStyle6.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            dataGridViewCellStyle6.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = DataGridViewTriState.True;
            PrintResultView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            PrintResultView.ColumnHeadersHeight = 40;
            PrintResultView.Columns.AddRange(new DataGridViewColumn[] { Column1, Column2, Column3, Column4, Column5, Column6 });
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = SystemColors.Window;
            dataGridViewCellStyle7.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            dataGridViewCellStyle7.ForeColor = Color.FromArgb(0, 0, 0);
            dataGridViewCellStyle7.SelectionBackColor = SystemColors.Window;
            dataGridViewCellStyle7.SelectionForeColor = SystemColors.ControlText;
            dataGridViewCellStyle7.WrapMode = DataGridViewTriState.False;
            PrintResultView.DefaultCellStyle = dataGridViewCellStyle7;
            PrintResultView.Dock = DockStyle.Fill;
            PrintResultView.Location = new Point(3, 406);
            PrintResultView.Name = "PrintResultView";
            PrintResultView.ReadOnly = true;
            PrintResultView.RowHeadersVisible = false;
            PrintResultView.RowTemplate.Height = 30;
            PrintResultView.RowTemplate.ReadOnly = true;
            PrintResultView.RowTemplate.Resizable = DataGridViewTriState.False;
            PrintResultView.Size = new Size(940, 176);
            PrintResultView.TabIndex = 2;
            // 
            // Column1
            // 
            Column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column1.DataPropertyName = "DestOrgName";
            Column1.HeaderText = "目的地名称";
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            // 
            // Column2
            // 
            Column2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column2.DataPropertyName = "ThreeCode";
            Column2.HeaderText = "三段码";
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            // 
            // Column3
            // 
            Column3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column3.DataPropertyName = "LatticeNo";
            Column3.HeaderText = "格口号";
            Column3.Name = "Column3";
            Column3.ReadOnly = true;
            // 
            // Column4
            // 
            Column4.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column4.DataPropertyName = "PrePrintTotal";
            Column4.HeaderText = "预打印数量";
            Column4.Name = "Column4";
            Column4.ReadOnly = true;
            // 
            // Column5
            // 
            Column5.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column5.DataPropertyName = "PrintedCount";
            Column5.HeaderText = "已打印数量";
            Column5.Name = "Column5";
            Column5.ReadOnly = true;
            // 
            // Column6
            // 
            Column6.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column6.DataPropertyName = "FailedCount";
            Column6.HeaderText = "失败数量";
            Column6.Name = "Column6";
            Column6.ReadOnly = true;
            // 
            // panel2
            // 
            panel2.BackColor = Color.FromArgb(210, 221, 236);
            panel2.Controls.Add(label1);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(3, 356);
            panel2.Name = "panel2";
            panel2.Size = new Size(940, 44);
            panel2.TabIndex = 3;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Location = new Point(10, 12);
            label1.Name = "label1";
            label1.Size = new Size(65, 20);
            label1.TabIndex = 0;
            label1.Text = "打印结果";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(PrintResultView, 0, 2);
            tableLayoutPanel1.Controls.Add(panel2, 0, 1);
            tableLayoutPanel1.Controls.Add(PrintListView, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 50);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 66F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 34F));
            tableLayoutPanel1.Size = new Size(946, 585);
            tableLayoutPanel1.TabIndex = 4;
            // 
            // PackageView
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(panel1);
            Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            Margin = new Padding(4, 5, 4, 5);
            Name = "PackageView";
            Size = new Size(946, 635);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((ISupportInitialize)PrintListView).EndInit();
            ((ISupportInitialize)PrintResultView).EndInit();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        private Panel panel1;
        private DataGridView PrintListView;
        private DataGridView PrintResultView;
        private Panel panel2;
        private Label label1;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label2;

        private Button SearchBtn;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewTextBoxColumn Column5;
        private DataGridViewTextBoxColumn Column6;
        private Label label3;
        private MyTextBox NameTxt;
        private ComboBox PackageTypeCB;
        private DataGridViewCheckBoxColumn Select_Col;
        private DataGridViewTextBoxColumn UnpackOrgName_Col;
        private DataGridViewTextBoxColumn PackageName_Col;
        private DataGridViewTextBoxColumn Type_Col;
        private DataGridViewTextBoxColumn PrePrintTotal_Col;
        #endregion
    }
}
