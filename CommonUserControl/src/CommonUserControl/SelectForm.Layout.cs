/*
 * Builds the complete interface of a borderless selection dialog: a custom title bar, a filter
 * row, a read-only grid listing ID, name and type, and a bottom row holding a paging control with
 * OK and Cancel buttons. InitializeComponent2 creates every control into the form's fields,
 * suspends layout on each container, sets properties, nests the controls, wires user actions to
 * the form's handler methods, and then resumes layout in one pass. Two nested model types supply
 * ID and Name properties whose names match the grid columns' DataPropertyName values, so instances
 * bound to the grid fill those columns.
 */
using common.Theme;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUserControl
{
    /// <summary>
    /// 线路选择窗体
    /// </summary>
    public partial class SelectForm : ThemeForm
    {
        /// <summary>
        /// Assigns every control field such as GridView, FilterTextBox and OkBtn, so it has to run
        /// before any code reads them, including the Load handler it hooks up at the end.
        /// </summary>
        private void InitializeComponent2()
        {
            // Style 1 becomes the column header style and style 2 the body cell style; they differ
            // only in text colour and wrap mode.
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            // Looks up the two PictureBox images in the form's resource file by the keys
            // "CloseBtn.Image" and "pictureBox35.Image".
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectForm));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel2 = new Panel();
            this.FilterTextBox = new WatermarkTextBox();
            this.label2 = new Label();
            this.panel1 = new Panel();
            this.CancelBtn = new Button();
            this.OkBtn = new Button();
            this.panel3 = new Panel();
            this.pageSelect1 = new PageSelect();
            this.GridView = new DataGridView();
            this.ID_Col = new DataGridViewTextBoxColumn();
            this.Name_Col = new DataGridViewTextBoxColumn();
            this.Type_Col = new DataGridViewTextBoxColumn();
            this.TtilePanle = new Panel();
            this.CloseBtn = new PictureBox();
            this.pictureBox35 = new PictureBox();
            this.label1 = new Label();
            // Layout is suspended on each container, and the grid and picture boxes are put into
            // BeginInit, so the property changes below do not each trigger a relayout; every call
            // here is paired with a ResumeLayout or EndInit at the end of the method.
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GridView)).BeginInit();
            this.TtilePanle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CloseBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox35)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = Color.FromArgb(240, 240, 240);
            // One column at 100 percent stretches each cell's control across the full width of the
            // panel.
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.GridView, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            // Dock Fill overrides this location at layout time; the y of 37 equals the title
            // panel's height, which is the spot the fill area starts at.
            this.tableLayoutPanel1.Location = new Point(0, 37);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // With a 413-pixel-high panel, the 50-pixel filter row and the 55-pixel button row
            // leave 308 pixels for the percent row holding the grid, which is why panel1 sits at y
            // 361 (358 plus its 3-pixel margin).
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 55F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new Size(603, 413);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.FilterTextBox);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(597, 44);
            this.panel2.TabIndex = 2;
            // Clicks on the empty area of the filter row, outside the text box, go to
            // OnHeaderClicked.
            this.panel2.Click += new EventHandler(this.OnHeaderClicked);
            // 
            // FilterTextBox
            // 
            this.FilterTextBox.BorderStyle = BorderStyle.FixedSingle;
            // Typed letters are converted to upper case as they are entered, so the filter
            // handlers always see upper-case text.
            this.FilterTextBox.CharacterCasing = CharacterCasing.Upper;
            this.FilterTextBox.EmptyTextTip = "测试";
            this.FilterTextBox.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.FilterTextBox.Location = new Point(86, 10);
            this.FilterTextBox.Name = "FilterTextBox";
            this.FilterTextBox.Size = new Size(211, 26);
            this.FilterTextBox.TabIndex = 6;
            // The filter text is handled at three points: when focus leaves the box, on each key
            // before normal KeyDown processing, and on every change to the text.
            this.FilterTextBox.Leave += new EventHandler(this.OnFilterChanged);
            this.FilterTextBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.OnFilterKeyDown);
            this.FilterTextBox.TextChanged += new EventHandler(this.OnFilterTextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new Point(8, 12);
            this.label2.Name = "label2";
            this.label2.Size = new Size(79, 20);
            this.label2.TabIndex = 7;
            this.label2.Text = "查询条件：";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.CancelBtn);
            this.panel1.Controls.Add(this.OkBtn);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.panel1.Location = new Point(3, 361);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(597, 49);
            this.panel1.TabIndex = 1;
            // 
            // CancelBtn
            // 
            this.CancelBtn.Anchor = AnchorStyles.None;
            this.CancelBtn.BackColor = Color.FromArgb(78, 154, 219);
            this.CancelBtn.FlatStyle = FlatStyle.Flat;
            this.CancelBtn.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(134)));
            this.CancelBtn.ForeColor = Color.White;
            this.CancelBtn.Location = new Point(201, 9);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new Size(75, 30);
            this.CancelBtn.TabIndex = 56;
            this.CancelBtn.Text = "取消";
            this.CancelBtn.UseVisualStyleBackColor = false;
            this.CancelBtn.Click += new EventHandler(this.OnCancelClicked);
            // 
            // OkBtn
            // 
            this.OkBtn.Anchor = AnchorStyles.None;
            this.OkBtn.BackColor = Color.FromArgb(78, 154, 219);
            this.OkBtn.FlatStyle = FlatStyle.Flat;
            this.OkBtn.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(134)));
            this.OkBtn.ForeColor = Color.White;
            this.OkBtn.Location = new Point(333, 9);
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.Size = new Size(75, 30);
            this.OkBtn.TabIndex = 55;
            this.OkBtn.Text = "确定";
            this.OkBtn.UseVisualStyleBackColor = false;
            this.OkBtn.Click += new EventHandler(this.OnOkClicked);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.pageSelect1);
            this.panel3.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.panel3.Location = new Point(9, 9);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(597, 29);
            this.panel3.TabIndex = 3;
            // 
            // pageSelect1
            // 
            this.pageSelect1.Current = 1;
            // Docked to the right of panel3, the 264-pixel paging control starts at x 333 (597
            // minus 264), matching the location given below.
            this.pageSelect1.Dock = DockStyle.Right;
            this.pageSelect1.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.pageSelect1.Location = new Point(333, 0);
            this.pageSelect1.Margin = new Padding(4, 5, 4, 5);
            this.pageSelect1.Name = "pageSelect1";
            this.pageSelect1.Size = new Size(264, 29);
            this.pageSelect1.Sum = 1;
            this.pageSelect1.TabIndex = 9;
            // 
            // GridView
            // 
            this.GridView.AllowUserToAddRows = false;
            this.GridView.AllowUserToDeleteRows = false;
            this.GridView.AllowUserToOrderColumns = true;
            this.GridView.AllowUserToResizeRows = false;
            // Fill mode applies only to columns left on their default size mode; ID_Col and
            // Name_Col switch it off below, so they keep their fixed widths.
            this.GridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.GridView.BackgroundColor = Color.White;
            this.GridView.BorderStyle = BorderStyle.None;
            // The header style lets header text wrap, while the body style below sets WrapMode to
            // False, so body cells stay on one line.
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.White;
            dataGridViewCellStyle1.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.GridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.GridView.ColumnHeadersHeight = 40;
            // DisableResizing keeps the headers at exactly the 40 pixels set above, no matter how
            // long the wrapped header text becomes.
            this.GridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.GridView.Columns.AddRange(new DataGridViewColumn[] {
            this.ID_Col,
            this.Name_Col,
            this.Type_Col});
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.White;
            dataGridViewCellStyle2.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.GridView.DefaultCellStyle = dataGridViewCellStyle2;
            // Together with ReadOnly, this stops the user from starting an edit in any cell; only
            // code can change values.
            this.GridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            // Grid lines drawn in the same white as the background and cells are not visible, so
            // rows appear separated only by selection highlighting.
            this.GridView.GridColor = Color.White;
            this.GridView.Location = new Point(2, 50);
            this.GridView.Margin = new Padding(2, 0, 2, 0);
            // No multi-select plus full-row selection means at most one whole row is selected at a
            // time, which the selection and double-click handlers work with.
            this.GridView.MultiSelect = false;
            this.GridView.Name = "GridView";
            this.GridView.ReadOnly = true;
            this.GridView.RowHeadersVisible = false;
            this.GridView.RowTemplate.Height = 23;
            this.GridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.GridView.Size = new Size(599, 297);
            this.GridView.TabIndex = 0;
            this.GridView.CellDoubleClick += new DataGridViewCellEventHandler(this.GridView_CellDoubleClick);
            this.GridView.SelectionChanged += new EventHandler(this.OnGridSelectionChanged);
            // 
            // ID_Col
            // 
            this.ID_Col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            // When the grid is data-bound, this column reads the bound item's property named ID;
            // Name_Col and Type_Col read Name and Type in the same way.
            this.ID_Col.DataPropertyName = "ID";
            this.ID_Col.FillWeight = 220F;
            this.ID_Col.HeaderText = "线路号码";
            this.ID_Col.Name = "ID_Col";
            this.ID_Col.ReadOnly = true;
            this.ID_Col.Width = 220;
            // 
            // Name_Col
            // 
            this.Name_Col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.Name_Col.DataPropertyName = "Name";
            this.Name_Col.FillWeight = 220F;
            this.Name_Col.HeaderText = "线路名称";
            this.Name_Col.Name = "Name_Col";
            this.Name_Col.ReadOnly = true;
            this.Name_Col.Width = 220;
            // 
            // Type_Col
            // 
            this.Type_Col.DataPropertyName = "Type";
            this.Type_Col.FillWeight = 1F;
            this.Type_Col.HeaderText = "线路类型";
            this.Type_Col.Name = "Type_Col";
            this.Type_Col.ReadOnly = true;
            // 
            // TtilePanle
            // 
            this.TtilePanle.BackColor = Color.FromArgb(78, 154, 219);
            this.TtilePanle.Controls.Add(this.CloseBtn);
            this.TtilePanle.Controls.Add(this.pictureBox35);
            this.TtilePanle.Controls.Add(this.label1);
            this.TtilePanle.Dock = DockStyle.Top;
            this.TtilePanle.Location = new Point(0, 0);
            this.TtilePanle.Name = "TtilePanle";
            this.TtilePanle.Size = new Size(603, 37);
            this.TtilePanle.TabIndex = 4;
            // The form has no system border, so this panel stands in for the caption bar, and its
            // mouse-down and mouse-move handlers receive the presses and drags on it.
            this.TtilePanle.MouseDown += new MouseEventHandler(this.OnTitleMouseDown);
            this.TtilePanle.MouseMove += new MouseEventHandler(this.OnTitleMouseMove);
            // 
            // CloseBtn
            // 
            this.CloseBtn.Anchor = AnchorStyles.Right;
            this.CloseBtn.BackColor = Color.FromArgb(52, 69, 140);
            this.CloseBtn.Image = ((Image)(resources.GetObject("CloseBtn.Image")));
            this.CloseBtn.Location = new Point(571, 7);
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.Size = new Size(20, 20);
            this.CloseBtn.SizeMode = PictureBoxSizeMode.StretchImage;
            this.CloseBtn.TabIndex = 65;
            this.CloseBtn.TabStop = false;
            // CloseBtn is a PictureBox rather than a Button, so it takes no keyboard focus
            // (TabStop is false) and responds only to mouse clicks.
            this.CloseBtn.Click += new EventHandler(this.OnCloseClicked);
            // 
            // pictureBox35
            // 
            this.pictureBox35.Image = ((Image)(resources.GetObject("pictureBox35.Image")));
            this.pictureBox35.Location = new Point(7, 3);
            this.pictureBox35.Name = "pictureBox35";
            this.pictureBox35.Size = new Size(34, 34);
            this.pictureBox35.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox35.TabIndex = 7;
            this.pictureBox35.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("微软雅黑", 18F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(134)));
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(47, 7);
            this.label1.Name = "label1";
            this.label1.Size = new Size(87, 24);
            this.label1.TabIndex = 2;
            this.label1.Text = "示例物流 ";
            // 
            // SelectForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(240, 240, 240);
            this.ClientSize = new Size(603, 450);
            // Docking is resolved from the last-added control backwards, so the title panel docks
            // to the top first and the table then fills only the remaining 413 pixels; adding them
            // in the opposite order would let the fill panel take the whole client area under the
            // title.
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.TtilePanle);
            // Removing the border also removes the system caption and its close box, leaving the
            // title panel and CloseBtn as the only ones on this form.
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SelectForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "选择路线";
            // Subscribed last, after all controls and their handlers are in place, so
            // LineSelectForm_Load runs against a fully built control tree.
            this.Load += new EventHandler(this.LineSelectForm_Load);
            // ResumeLayout(false) re-enables layout without forcing a pass; PerformLayout then
            // lays out the two panels holding auto-sized labels, and the final form-level resume
            // ends the batching started at the top.
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GridView)).EndInit();
            this.TtilePanle.ResumeLayout(false);
            this.TtilePanle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CloseBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox35)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Nested without an access modifier, so it is private to SelectForm; being abstract, it
        /// can only be instantiated through a subclass such as Line.
        /// </summary>
        abstract class Model
        {
            /// <summary>
            /// These two public properties have the same names as ID_Col's and Name_Col's
            /// DataPropertyName, which is how a bound instance fills those columns.
            /// </summary>
            public string ID { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// The protected fields are reachable only from SelectForm's derived model types, not
            /// from the form's own code, and being fields rather than properties they are not
            /// picked up by grid data binding.
            /// </summary>
            protected string cameraSupplierValue;
            protected string cameraCodeValue;
            protected string extraTextThree;
            protected string extraTextFour;
        }

        private partial class Line : Model
        {
            /// <summary>
            /// Private to Line, so neither Model nor SelectForm can read it directly.
            /// </summary>
            private string lineNote;
        }
    }
}
