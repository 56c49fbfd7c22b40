/*
 * A themed pick-list dialog whose grid columns and row loader depend on the content type passed to
 * the constructor. That type is either a plain name such as "Line", "OrgCode" or "OsdData", or
 * JSON text whose contentType member picks the case and whose other members feed the "ShowData"
 * case. The constructor sets the filter placeholder, adds read-only columns bound by
 * DataPropertyName, and stores a loader in action, which RefreshData later invokes. The OsdData
 * case loads at once and hides the pager instead. Paging slices the Models list by the grid's
 * height and copies same-named properties into cells.
 */
using common.Theme;
using HttpTransport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PostSharp.Patterns.Threading;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CommonUserControl
{
    public partial class SelectForm : ThemeForm
    {
        /// <summary>
        /// Loader chosen by the constructor, the only place it is set. It stays null for OsdData,
        /// so RefreshData then does nothing.
        /// </summary>
        private readonly Action action;
        /// <summary>
        /// Parsed JSON from the constructor's contentType argument when that text parses. The
        /// ShowData case reads FormName and orgModels from it.
        /// </summary>
        private dynamic ShowDataValue;
        /// <summary>
        /// Keeps the constructor argument as passed, so for JSON input it holds the whole JSON
        /// text, not the extracted type name.
        /// </summary>
        private string currentContentType = string.Empty;
        private string idValue;
        private string contentValue;
        public string ID { set { idValue = value; } get { return idValue; } }
        public string Content { set { contentValue = value; } get { return contentValue; } }
        public Dictionary<string, JToken> osdDataDic = new Dictionary<string, JToken>(); 
        public List<JToken> osdDataList = new List<JToken>(); 
        /// <summary>
        /// Full row source for paging; the page handler slices it by index and reads each item's
        /// properties by reflection.
        /// </summary>
        IList Models;
        private string old = "";
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private DataGridView GridView;
        private DataGridViewTextBoxColumn ID_Col;
        private DataGridViewTextBoxColumn Name_Col;
        private DataGridViewTextBoxColumn Type_Col;
        private Panel panel1;
        private Button CancelBtn;
        private Button OkBtn;
        private Panel panel2;
        private Panel TtilePanle;
        private Label label1;
        private WatermarkTextBox FilterTextBox;
        private Label label2;
        private Panel panel3;
        private PageSelect pageSelect1;
        private PictureBox pictureBox35;
        private PictureBox CloseBtn;
        #region construct
        public SelectForm(string id, string contentType)
        {
            currentContentType = contentType;
            InitializeComponent2();
            ApplyTheme();
            pageSelect1.PageChangedEvent += new PageSelect.PageChangedHandler(PageSelect1_PageChangedEvent);

            ID = id;
            // With auto-generation off, only the columns added below appear, and cells are matched
            // to them through DataPropertyName.
            GridView.AutoGenerateColumns = false;
            old = FilterTextBox.Text;
            // Removes any columns already on the grid so each case below starts from an empty
            // column set.
            GridView.Columns.Clear();
            try
            {
                // A plain name such as "Line" is not valid JSON, so deserialization throws, the
                // catch swallows it and the name is used as given. A JSON object instead supplies
                // its contentType member and stays in ShowDataValue.
                ShowDataValue = JsonConvert.DeserializeObject(contentType);
                contentType = ShowDataValue.contentType;
            }
            catch (Exception) { }
            
            // Any name not listed falls to the default case, which shows employee number and name
            // and loads through LoadPdaUsers.
            switch (contentType)
            {
                case "Line":
                    FilterTextBox.EmptyTextTip = "号码/名称";
                    // Number and name keep a fixed 220-pixel width with AutoSizeMode None, while
                    // the type column gets no fixed width.
                    GridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                        DataPropertyName = "ID",
                        FillWeight = 220,
                        HeaderText = "线路号码",
                        ReadOnly = true,
                        Width = 220
                    });
                    GridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                        DataPropertyName = "Name",
                        FillWeight = 220,
                        HeaderText = "线路名称",
                        ReadOnly = true,
                        Width = 220
                    });
                    GridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        DataPropertyName = "Type",
                        FillWeight = 1,
                        HeaderText = "线路类型",
                        ReadOnly = true
                    });
                    action = LoadLines;
                    pageSelect1.Show();
                    break;
                case "OrgCode":
                    FilterTextBox.EmptyTextTip = "编号/名称";
                    GridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        DataPropertyName = "ID",
                        FillWeight = 1,
                        HeaderText = "组织编号",
                        ReadOnly = true
                    });
                    GridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        DataPropertyName = "Name",
                        FillWeight = 1,
                        HeaderText = "组织名称",
                        ReadOnly = true
                    });
                    action = LoadOrgCodes;
                    pageSelect1.Show();
                    break;
                case "ShowData":
                    FilterTextBox.EmptyTextTip = ShowDataValue.FormName;
                    foreach (var orgModel in ShowDataValue.orgModels)
                    {
                        foreach (var item in orgModel)
                        {
                            GridView.Columns.Add(new DataGridViewTextBoxColumn
                            {
                                DataPropertyName = item.Name,
                                FillWeight = 1,
                                HeaderText = item.Name,
                                ReadOnly = true
                            });
                        }
                        // Leaves the outer loop after its first pass, so only the first element of
                        // orgModels defines the columns, each headed by its own member name.
                        break;
                    }
                    // Pairs with the columns above, whose DataPropertyName values are the JSON
                    // member names, so page filling matches model properties of the same names.
                    action = LoadOrgCodesDynamic;
                    pageSelect1.Show();
                    break;
                case "OsdData":
                    FilterTextBox.EmptyTextTip = "监控点位名称/IP地址";
                    GridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        DataPropertyName = "cameraOrgName",
                        FillWeight = 1.2F,
                        HeaderText = "摄像头信息",
                        ReadOnly = true,
                        Width = 30,
                    });
                    GridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        DataPropertyName = "ip",
                        FillWeight = 1F,
                        HeaderText = "摄像头ip地址",
                        Width = 30,
                        ReadOnly = true
                    });
                    GridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        DataPropertyName = "port",
                        FillWeight = 1F,
                        HeaderText = "摄像头端口",
                        ReadOnly = true
                    });

                    GridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        DataPropertyName = "x",
                        FillWeight = 1F,
                        HeaderText = "摄像头X轴",
                        ReadOnly = true
                    });
                    GridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        DataPropertyName = "y",
                        FillWeight = 1F,
                        HeaderText = "摄像头Y轴",
                        ReadOnly = true
                    });
                    GridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        DataPropertyName = "tunnelOrder",
                        FillWeight = 0.7F,
                        HeaderText = "通道号",
                        ReadOnly = true
                    });
                    // Loads immediately and assigns no action. The pager and pictureBox35 are
                    // hidden, so this case is shown without paging.
                    LoadOsdData();
                    pageSelect1.Hide();
                    pictureBox35.Hide();
                    break;
                default:
                    FilterTextBox.EmptyTextTip = "编号/姓名";
                    GridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        DataPropertyName = "ID",
                        FillWeight = 1,
                        HeaderText = "员工编号",
                        ReadOnly = true
                    });
                    GridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        DataPropertyName = "Name",
                        FillWeight = 1,
                        HeaderText = "员工姓名",
                        ReadOnly = true
                    });
                    action = LoadPdaUsers;
                    pageSelect1.Show();
                    break;
            }
        }

        /// <summary>
        /// Overrides the theme-color hook with an empty body, so a color passed here changes
        /// nothing on this form. PostSharp's UiThread attribute runs calls on the UI thread.
        /// </summary>
        [UiThread]
        protected override void ApplyTheme(Color themeColor)
        {
           
        }
        #endregion

        #region pageSelect字段

        /// <summary>
        /// Upper bound on page numbers; the page handler ignores requests past it.
        /// </summary>
        int pages = 1;
        Point preview = new Point();

        private void PageSelect1_PageChangedEvent(object sender, int oldPage, int newPage)
        {
            // A request beyond pages leaves the current rows untouched rather than clearing them.
            if (newPage <= this.pages)
            {
                this.GridView.Rows.Clear();
                // Rows per page come from GridView.Height / 21 with integer division applied after
                // the multiply. With Height 420 and page 2, start is 420/21 = 20 and end is 840/21
                // = 40. With Height 100, page 1 spans 0 to 4 and page 2 spans 4 to 9, so page
                // sizes can differ by one.
                int startPage = (newPage - 1) * GridView.Height / 21;
                int endPage = newPage * GridView.Height / 21;
                // Clamps the end to Models.Count. If start is already past the end, the loop adds
                // nothing and the grid stays empty.
                endPage = endPage >= Models.Count ? Models.Count : endPage;
                for (int i = startPage; i < endPage; i++)
                {
                    // Adds a blank row; the cell writes below target the last row, which is this
                    // new one.
                    this.GridView.Rows.Add();
                    // Fills cells by matching model property names to column binding names, so only
                    // properties with a same-named column are shown.
                    foreach (var item in Models[i].GetType().GetProperties())
                    {
                        var column = this.GridView.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.DataPropertyName == item.Name);
                        if (column != null)
                        {
                            this.GridView.Rows[this.GridView.Rows.Count - 1].Cells[column.Index].Value = item.GetValue(Models[i], null);
                        }
                    }
                }
            }
        }
        #endregion
        private void LineSelectForm_Load(object sender, EventArgs e)
        {
            // Runs when the form loads, after the constructor has already chosen the columns and
            // the loader.
            SyncPageCount();
        }

        private void RefreshData()
        {
            // The null-conditional call makes this a no-op for OsdData, whose rows are loaded only
            // once in the constructor.
            action?.Invoke();
        }
    }
}
