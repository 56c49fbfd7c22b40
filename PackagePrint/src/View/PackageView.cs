/*
 * A docked WinForms control shows a grid of packages to pre-print and a grid of print results,
 * both bound to the PackageVM of an assigned MainViewModel. Assigning ViewModel wires the Load and
 * search-button handlers, so it must happen before the control loads. On Load, BindSource runs on
 * the UI thread and sets the grids' data sources, the package-name binding and the two
 * package-type choices. Enter in either search box, a new organisation value or the search button
 * calls PackageVM.SearchPackage, with a loading form shown from a separate thread. KeyPress
 * handlers limit what can be typed into list cells, and a change of package type updates
 * UnpackType, notifies the static callback and refreshes the list.
 */
using CommonUserControl;
using MvvmExtension;
using PostSharp.Aspects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using System.Threading;
using PackagePrint.ViewModel;

namespace PackagePrint.View
{
    public class PackageView : UserControl
    {
        private delegate void InvokeHandler();
        #region ========== 指定包类型-外部调用接口 ==========
        /// <summary>
        /// Static, so it is shared by every PackageView, and assigning a new delegate replaces the
        /// previous one.
        /// </summary>
        private static Action<string> packageTypeChange;

        public static Action<string> PackageTypeChange
        {
            get
            {
                return packageTypeChange;
            }
            set
            {
                packageTypeChange = value;
            }
        }
        #endregion
        private MainViewModel viewModel;

        public MainViewModel ViewModel
        {
            get { return viewModel; }

            set
            {
                // Each non-null assignment calls Binding again, which adds another Load and Click
                // handler.
                viewModel = value;

                if (viewModel != null)
                {
                    Binding();
                }
            }
        }
        /// <summary>
        /// 首次加载标志
        /// </summary>
        private bool firstLoading;

        #region ========== 方法 ==========
        public PackageView()
        {
            firstLoading = true;

            InitializeComponent();
            //窗口停靠
            Dock = DockStyle.Fill;
            PrintListView.AutoGenerateColumns = false;
            PrintResultView.AutoGenerateColumns = false;

            // Records editing controls that already have the KeyPress handler; the grid can reuse
            // one editing control across edits, and without this check the handler would be added
            // once per edit.
            Hashtable hs = new Hashtable();
            PrintListView.EditingControlShowing += (s, e) =>
            {
                // The direct cast assumes a text box editing control, which the grid's text box
                // columns supply.
                DataGridViewTextBoxEditingControl te = (DataGridViewTextBoxEditingControl)e.Control;
                if (!hs.ContainsKey(te))
                {
                    te.KeyPress += new KeyPressEventHandler(PrintListView_KeyPress);
                    hs[te] = "";
                }
            };
        }
        #region ========== 预打印列表键盘输入控制 ==========
        private void PrintListView_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace (8) and ASCII digits 48–57 always pass; in any column other than 1, every
            // other character is swallowed.
            if ((!(e.KeyChar == 8)) && (!(e.KeyChar >= 48 && e.KeyChar <= 57)))
            {
                if (PrintListView.CurrentCell.ColumnIndex != 1)
                {
                    e.Handled = true;
                }
            }
            // In column 1, typing stops once the edited text reaches 10 characters; for example,
            // with 10 characters entered, 'a' or '5' is blocked but backspace still deletes.
            if (PrintListView.CurrentCell.ColumnIndex == 1 && PrintListView.CurrentCell.EditedFormattedValue.ToString().Length >= 10 && e.KeyChar != 8)
            {
                e.Handled = true;
            }
        }
        #endregion
        //绑定
        private void Binding()
        {
            // Load is only subscribed here, so BindSource never runs if ViewModel is set after the
            // control has loaded.
            Load += PackageView_Load;

            SearchBtn.Click += (a, e) =>
            {
                ViewModel.PackageVM.SearchPackage();
            };
        }
        private void PackageView_Load(object sender, EventArgs e)
        {
            // BindSource sets grid data sources, so the thread started here hands it to the UI
            // thread.
            new System.Threading.Thread(() => {
                // Invoke blocks the helper thread until BindSource has finished on the UI thread.
                Invoke(new InvokeHandler(BindSource));
            }).Start();
        }

        /// <summary>
        /// 数据源绑定
        /// </summary>
        public void BindSource()
        {
           

            // The loading form is shown from its own thread so it can appear while the UI thread
            // is busy binding; HideForm below closes it after Refresh.
            new System.Threading.Thread(() => {
               
                LoadingForm.ShowForm();
            }).Start();

            // PackageVM
            // 绑定...
            PrintListView.DataSource = ViewModel.PackageVM.PackageModels;
            PrintResultView.DataSource = ViewModel.PackageVM.PrintResults;
            // Ties the box's Text to PackageVM.SearchPackageName, which is why the search button
            // can call SearchPackage without reading the box.
            PackageNameTxt.TwoWayBinding("Text", ViewModel.PackageVM, "SearchPackageName");

            // The first value is the key that the SelectedValueChanged handler stores in
            // UnpackType; DisplayMember is set to "Name" in InitializeComponent.
            PackageTypeCB.DataSource = new ComboItem<string, string>[] {
                new ComboItem<string, string>("QY","汽运"),
                new ComboItem<string, string>("HK","航空")
            };
            Refresh();
            LoadingForm.HideForm();
        }

        #region =========== 行选择模式时指定获取焦点自动进入编辑状态 =============
        private void PrintListView_EditingControlShowing(object sePrintListViewnder, DataGridViewEditingControlShowingEventArgs e)
        {
            // The handler is attached every time an edit starts in column 5, with no guard like
            // the constructor's table, and validation is switched off on that editing control.
            if (PrintListView.CurrentCell.ColumnIndex == 5)
            {
                e.Control.KeyPress += new KeyPressEventHandler(CellKeyPress);
                e.Control.CausesValidation = false;
            }
        }
        #endregion
        #region =========== 限制预打印数量列只能输入数字 =============
        private void CellKeyPress(object sender, KeyPressEventArgs e)
        {

            // Char.IsDigit also accepts non-ASCII decimal digits, which is wider than the 48–57
            // range checked in PrintListView_KeyPress.
            if ((!(e.KeyChar == 8)) && (!Char.IsDigit(e.KeyChar)))
            {
                e.Handled = true;
            }

        }
        #endregion
        #region ========== 防止预打印数量列空置提示 ==========
        private void PrintListView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // When the pre-print column's edited value cannot be committed (for example, an
            // emptied cell), the edit is cancelled and the cell keeps its previous value.
            if (PrintListView.Columns[e.ColumnIndex].Name.Equals("PrePrintTotal_Col") && PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].IsInEditMode)
            {
                PrintListView.CancelEdit();
            }
        }
        #endregion
        #region ========== 事件 ==========
        /// <summary>
        /// 拆包组织名称回车事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnpackOrgNameTxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            // PackageNameTxt is also wired to this handler; because of the type check, only the
            // organisation control copies its text, and the package name reaches the view model
            // through its binding.
            if (sender is SelectControl)
            {
                ViewModel.PackageVM.SearchUnpackOrgName = (sender as SelectControl).Text;
            }
            if (e.KeyChar == (char)Keys.Enter)
            {

                new System.Threading.Thread(() => {

                    LoadingForm.ShowForm();
                }).Start();
                ViewModel.PackageVM.SearchPackage();
                Refresh();
                LoadingForm.HideForm();
            }
        }


        /// <summary>
        /// PackageType改变时，重新查询数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PackageTypeCB_SelectedValueChanged(object sender, EventArgs e)
        {
            // A null selection clears the type filter.
            if (PackageTypeCB.SelectedItem == null)
            {
                viewModel.PackageVM.UnpackType = null;
            }
            else
            {
                // dynamic is used to read Key from the ComboItem; choosing the first item stores
                // "QY".
                dynamic item = PackageTypeCB.SelectedItem;
                viewModel.PackageVM.UnpackType = (string)item.Key;
            }
            // Receives the displayed text, not the key.
            PackageTypeChange?.Invoke(PackageTypeCB.Text);
            ViewModel.PackageVM.RefreshPackageList();
        }

        /// <summary>
        /// 拆包组织编号回调
        /// </summary>
        /// <param name="id"></param>
        /// <param name="content"></param>
        private void UnpackOrgNameTxt_ValueChanged(string id, string content)
        {
            // Empty content clears the filter to null; otherwise the control's Text is stored, not
            // the content argument.
            if (string.IsNullOrEmpty(content))
            {
                ViewModel.PackageVM.SearchUnpackOrgName = null;
            }
            else
            {
                ViewModel.PackageVM.SearchUnpackOrgName = UnpackOrgNameTxt.Text;
            }

            new System.Threading.Thread(() => {

                LoadingForm.ShowForm();
            }).Start();

            ViewModel.PackageVM.SearchPackage();
            Refresh();
            LoadingForm.HideForm();
        }

        /// <summary>
        /// 改变拆包组织名称控制查询逻辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnpackOrgNameTxt_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender is SelectControl)
            {
                ViewModel.PackageVM.SearchUnpackOrgName = (sender as SelectControl).Text;
            }
            // KeyValue 13 is Enter. UnpackOrgNameTxt also has KeyPress wired to the Enter search,
            // so one Enter press can run the search from both handlers.
            if (e.KeyValue == 13)
            {
                new System.Threading.Thread(() => {

                    LoadingForm.ShowForm();
                }).Start();
                ViewModel.PackageVM.SearchPackage();
                Refresh();
                LoadingForm.HideForm();
            }
        }
        #region ========== 预打印列表事件 ==========

        #region 选中行，点击复选框，改变单元格为编辑模式，继而获得预打印数值控制

        private void PrintListView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // EditedFormattedValue is the box's uncommitted state, so this runs only when the
            // click has just checked the box in column 0.
            if (e.ColumnIndex == 0 && PrintListView.CurrentCell != null && PrintListView.CurrentCell.ColumnIndex == 0 && (bool)PrintListView.CurrentCell.EditedFormattedValue)
            {
                PrintListView.Rows[e.RowIndex].Cells[6].Selected = true;
                // Moves to column 6 (the pre-print quantity) and starts editing with its text
                // selected, so a number can be typed right away.
                PrintListView.CurrentCell = PrintListView.Rows[e.RowIndex].Cells[6];
                PrintListView.BeginEdit(true);
            }
        }
        #endregion
        #endregion

        private void PackageNameTxt_TextChanged(object sender, EventArgs e)
        {
            // Puts the caret at the end after every text change, including changes made through
            // the binding.
            PackageNameTxt.Select(PackageNameTxt.Text.Length, 0);
        }

        /// <summary>
        /// An attached handler, even an empty one, stops the grid from showing its default
        /// data-error dialog.
        /// </summary>
        private void PrintResultView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }
        #endregion
        #endregion

        #region ========== 设计器代码 ==========
        private IContainer components;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewTextBoxColumn Column5;
        private DataGridViewTextBoxColumn Column6;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private DataGridViewTextBoxColumn PackageName_Col;
        private WatermarkTextBox PackageNameTxt;
        private ComboBox PackageTypeCB;
        private DataGridViewTextBoxColumn PackageTypeNameCol;
        private Panel panel1;
        private Panel panel2;
        private DataGridViewTextBoxColumn PrePrintTotal_Col;
        private DataGridView PrintListView;
        private DataGridView PrintResultView;
        private DataGridViewTextBoxColumn RemainingTotal_Col;
        private Button SearchBtn;
        private DataGridViewCheckBoxColumn Select_Col;
        private TableLayoutPanel tableLayoutPanel1;
        private DataGridViewTextBoxColumn Type_Col;
        private DataGridViewTextBoxColumn UnpackOrgName_Col;
        private SelectControl UnpackOrgNameTxt;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Column DataPropertyName values name the model properties each cell shows. MaxInputLength
        /// 3 limits the pre-print quantity to three digits, so at most 999. The table gives the
        /// list 66%, the result header a fixed 50 pixels and the results 34% of the height.
        /// </summary>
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
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            panel1 = new Panel();
            PackageTypeCB = new ComboBox();
            label4 = new Label();
            label3 = new Label();
            label2 = new Label();
            SearchBtn = new Button();
            PackageNameTxt = new WatermarkTextBox();
            UnpackOrgNameTxt = new SelectControl();
            PrintListView = new DataGridView();
            Select_Col = new DataGridViewCheckBoxColumn();
            UnpackOrgName_Col = new DataGridViewTextBoxColumn();
            PackageName_Col = new DataGridViewTextBoxColumn();
            Type_Col = new DataGridViewTextBoxColumn();
            PackageTypeNameCol = new DataGridViewTextBoxColumn();
            RemainingTotal_Col = new DataGridViewTextBoxColumn();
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
            panel1.Controls.Add(label4);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(SearchBtn);
            panel1.Controls.Add(PackageNameTxt);
            panel1.Controls.Add(UnpackOrgNameTxt);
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
            PackageTypeCB.Location = new Point(436, 12);
            PackageTypeCB.Name = "PackageTypeCB";
            PackageTypeCB.Size = new Size(57, 28);
            PackageTypeCB.TabIndex = 7;
            PackageTypeCB.SelectedValueChanged += new EventHandler(PackageTypeCB_SelectedValueChanged);
            // 
            // label4
            // 
            label4.Anchor = AnchorStyles.Left;
            label4.AutoSize = true;
            label4.Location = new Point(378, 15);
            label4.Name = "label4";
            label4.Size = new Size(54, 20);
            label4.TabIndex = 6;
            label4.Text = "包类型:";
            // 
            // label3
            // 
            label3.Anchor = AnchorStyles.Left;
            label3.AutoSize = true;
            label3.Location = new Point(211, 15);
            label3.Name = "label3";
            label3.Size = new Size(54, 20);
            label3.TabIndex = 4;
            label3.Text = "包名称:";
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Left;
            label2.AutoSize = true;
            label2.Location = new Point(6, 15);
            label2.Name = "label2";
            label2.Size = new Size(96, 20);
            label2.TabIndex = 3;
            label2.Text = "拆包组织编号:";
            // 
            // SearchBtn
            // 
            SearchBtn.Anchor = AnchorStyles.Left;
            SearchBtn.FlatStyle = FlatStyle.Flat;
            SearchBtn.Image = (Image)resources.GetObject("SearchBtn.Image");
            SearchBtn.Location = new Point(499, 12);
            SearchBtn.Name = "SearchBtn";
            SearchBtn.Size = new Size(26, 26);
            SearchBtn.TabIndex = 2;
            SearchBtn.UseVisualStyleBackColor = true;
            // 
            // PackageNameTxt
            // 
            PackageNameTxt.Anchor = AnchorStyles.Left;
            PackageNameTxt.EmptyTextTip = null;
            PackageNameTxt.Location = new Point(268, 12);
            PackageNameTxt.Name = "PackageNameTxt";
            PackageNameTxt.Size = new Size(104, 26);
            PackageNameTxt.TabIndex = 1;
            PackageNameTxt.TextChanged += new EventHandler(PackageNameTxt_TextChanged);
            PackageNameTxt.KeyPress += new KeyPressEventHandler(UnpackOrgNameTxt_KeyPress);
            // 
            // UnpackOrgNameTxt
            // 
            UnpackOrgNameTxt.Anchor = AnchorStyles.Left;
            UnpackOrgNameTxt.BackColor = Color.White;
            UnpackOrgNameTxt.ContentType = "OrgCode";
            UnpackOrgNameTxt.Font = new Font("宋体", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            UnpackOrgNameTxt.Location = new Point(102, 12);
            UnpackOrgNameTxt.MinimumSize = new Size(100, 25);
            UnpackOrgNameTxt.Name = "UnpackOrgNameTxt";
            UnpackOrgNameTxt.OldText = null;
            UnpackOrgNameTxt.ReadOnly = false;
            UnpackOrgNameTxt.Size = new Size(105, 26);
            UnpackOrgNameTxt.TabIndex = 0;
            UnpackOrgNameTxt.ValueChanged += new SelectControl.ValueChangedHandler(UnpackOrgNameTxt_ValueChanged);
            UnpackOrgNameTxt.KeyPress += new KeyPressEventHandler(UnpackOrgNameTxt_KeyPress);
            UnpackOrgNameTxt.KeyUp += new KeyEventHandler(UnpackOrgNameTxt_KeyUp);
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
            PrintListView.Columns.AddRange(new DataGridViewColumn[] {
                Select_Col,
                UnpackOrgName_Col,
                PackageName_Col,
                Type_Col,
                PackageTypeNameCol,
                RemainingTotal_Col,
                PrePrintTotal_Col});
            PrintListView.Dock = DockStyle.Fill;
            PrintListView.Location = new Point(3, 3);
            PrintListView.Name = "PrintListView";
            PrintListView.RowHeadersVisible = false;
            PrintListView.RowTemplate.Height = 30;
            PrintListView.Size = new Size(940, 347);
            PrintListView.TabIndex = 1;
            PrintListView.CellContentClick += new DataGridViewCellEventHandler(PrintListView_CellContentClick);
            PrintListView.DataError += new DataGridViewDataErrorEventHandler(PrintListView_DataError);
            PrintListView.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(PrintListView_EditingControlShowing);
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
            UnpackOrgName_Col.DataPropertyName = "UnpackOrgName";
            dataGridViewCellStyle2.BackColor = Color.White;
            dataGridViewCellStyle2.ForeColor = Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = Color.White;
            dataGridViewCellStyle2.SelectionForeColor = Color.Black;
            UnpackOrgName_Col.DefaultCellStyle = dataGridViewCellStyle2;
            UnpackOrgName_Col.FillWeight = 1F;
            UnpackOrgName_Col.HeaderText = "拆包组织名称";
            UnpackOrgName_Col.Name = "UnpackOrgName_Col";
            UnpackOrgName_Col.ReadOnly = true;
            // 
            // PackageName_Col
            // 
            PackageName_Col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PackageName_Col.DataPropertyName = "Name";
            dataGridViewCellStyle3.BackColor = Color.White;
            dataGridViewCellStyle3.ForeColor = Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = Color.White;
            dataGridViewCellStyle3.SelectionForeColor = Color.Black;
            PackageName_Col.DefaultCellStyle = dataGridViewCellStyle3;
            PackageName_Col.FillWeight = 1F;
            PackageName_Col.HeaderText = "包名称";
            PackageName_Col.Name = "PackageName_Col";
            PackageName_Col.ReadOnly = true;
            // 
            // Type_Col
            // 
            Type_Col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Type_Col.DataPropertyName = "Type";
            dataGridViewCellStyle4.BackColor = Color.White;
            dataGridViewCellStyle4.ForeColor = Color.Black;
            dataGridViewCellStyle4.SelectionBackColor = Color.White;
            dataGridViewCellStyle4.SelectionForeColor = Color.Black;
            Type_Col.DefaultCellStyle = dataGridViewCellStyle4;
            Type_Col.FillWeight = 1F;
            Type_Col.HeaderText = "类型";
            Type_Col.Name = "Type_Col";
            Type_Col.ReadOnly = true;
            Type_Col.Visible = false;
            // 
            // PackageTypeNameCol
            // 
            PackageTypeNameCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PackageTypeNameCol.DataPropertyName = "TypeName";
            PackageTypeNameCol.FillWeight = 1F;
            PackageTypeNameCol.HeaderText = "类型";
            PackageTypeNameCol.Name = "PackageTypeNameCol";
            PackageTypeNameCol.ReadOnly = true;
            // 
            // RemainingTotal_Col
            // 
            RemainingTotal_Col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle5.BackColor = Color.White;
            dataGridViewCellStyle5.ForeColor = Color.Black;
            dataGridViewCellStyle5.SelectionBackColor = Color.White;
            dataGridViewCellStyle5.SelectionForeColor = Color.Black;
            RemainingTotal_Col.DefaultCellStyle = dataGridViewCellStyle5;
            RemainingTotal_Col.FillWeight = 1F;
            RemainingTotal_Col.HeaderText = "已打印未使用数量";
            RemainingTotal_Col.Name = "RemainingTotal_Col";
            RemainingTotal_Col.ReadOnly = true;
            // 
            // PrePrintTotal_Col
            // 
            PrePrintTotal_Col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PrePrintTotal_Col.DataPropertyName = "PrePrintTotal";
            dataGridViewCellStyle6.NullValue = null;
            PrePrintTotal_Col.DefaultCellStyle = dataGridViewCellStyle6;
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
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle7.BackColor = SystemColors.Control;
            dataGridViewCellStyle7.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            dataGridViewCellStyle7.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = DataGridViewTriState.True;
            PrintResultView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
            PrintResultView.ColumnHeadersHeight = 40;
            PrintResultView.Columns.AddRange(new DataGridViewColumn[] {
                Column1,
                Column2,
                Column3,
                Column4,
                Column5,
                Column6});
            dataGridViewCellStyle8.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = SystemColors.Window;
            dataGridViewCellStyle8.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            dataGridViewCellStyle8.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle8.SelectionBackColor = SystemColors.Window;
            dataGridViewCellStyle8.SelectionForeColor = SystemColors.ControlText;
            dataGridViewCellStyle8.WrapMode = DataGridViewTriState.False;
            PrintResultView.DefaultCellStyle = dataGridViewCellStyle8;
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
            PrintResultView.DataError += new DataGridViewDataErrorEventHandler(PrintResultView_DataError);
            // 
            // Column1
            // 
            Column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column1.DataPropertyName = "UnpackOrgName";
            Column1.FillWeight = 1F;
            Column1.HeaderText = "拆包组织名称";
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            // 
            // Column2
            // 
            Column2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column2.DataPropertyName = "Name";
            Column2.FillWeight = 1F;
            Column2.HeaderText = "包名称";
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            // 
            // Column3
            // 
            Column3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column3.DataPropertyName = "Type";
            Column3.FillWeight = 1F;
            Column3.HeaderText = "类型";
            Column3.Name = "Column3";
            Column3.ReadOnly = true;
            // 
            // Column4
            // 
            Column4.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column4.DataPropertyName = "PrePrintTotal";
            Column4.FillWeight = 1F;
            Column4.HeaderText = "预打印数量";
            Column4.Name = "Column4";
            Column4.ReadOnly = true;
            // 
            // Column5
            // 
            Column5.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column5.DataPropertyName = "PrintedCount";
            Column5.FillWeight = 1F;
            Column5.HeaderText = "已打印数量";
            Column5.Name = "Column5";
            Column5.ReadOnly = true;
            // 
            // Column6
            // 
            Column6.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column6.DataPropertyName = "FailedCount";
            Column6.FillWeight = 1F;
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
        #endregion
    }
}
