/*
 * Implements the behaviour of a themed pick-a-row dialog whose grid lists lines, org codes, PDA
 * users or camera records, and hands the chosen row back through
 * common.GlobalCommonConfig.osdDataInfo. The server-backed loaders request page
 * pageSelect1.Current (10 rows) with the trimmed filter text. They read data.busiData.pages and
 * data.busiData.records from the JSON reply, rebuild Models, then rebind the grid on the UI thread
 * and reselect the row whose ID equals the stored ID. Camera records come from the in-memory
 * osdDataList instead and are filtered locally. Filter edits reset the pager to page 1 and call
 * RefreshData, as page changes do. Row selection keeps ID and Content in step with the grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using common.Theme;
using HttpTransport;
using Newtonsoft.Json.Linq;
using common;
using Newtonsoft.Json;

namespace CommonUserControl
{
    public partial class SelectForm : ThemeForm
    {
        /// <summary>
        /// Ignores clicks on the column header row (-1) and the row header column (-1). The clicked
        /// row index is used directly as an index into Models, so grid rows must stay in the same
        /// order as Models.
        /// </summary>
        private void GridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1) return;
            if (e.ColumnIndex == -1) return;
            if (GridView.SelectedRows.Count == 0) return;
            common.GlobalCommonConfig.osdDataInfo = Models[e.RowIndex];
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Designer-style dispose: the components container is only released on an explicit
        /// Dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 2019.12.2 单独添加
        /// <summary>
        /// Rebinds the grid to Models and reselects the row matching ID. OnGridSelectionChanged is
        /// detached first so that ClearSelection and the reselect do not overwrite ID and Content.
        /// Every bound item must be a Model with a non-null ID for the cast and Equals to succeed.
        /// </summary>
        private void RestoreSelection()
        {
            GridView.SelectionChanged -= OnGridSelectionChanged;
            GridView.DataSource = Models;
            GridView.SuspendLayout();
            GridView.ClearSelection();

            // Stops at the first matching row; if none matches, the grid is left with nothing
            // selected.
            for (int i = 0; i < GridView.Rows.Count; i++)
            {
                if (((Model)GridView.Rows[i].DataBoundItem).ID.Equals(ID))
                {
                    GridView.Rows[i].Selected = true;
                    GridView.CurrentCell = GridView.Rows[i].Cells[0];
                    break;
                }
            }
            GridView.ResumeLayout();
            GridView.SelectionChanged += OnGridSelectionChanged;
        }

        /// <summary>
        /// 修改主题色
        /// </summary>
        /// <param name="themeColor"></param>
        private void ApplyThemeColor(Color themeColor)
        {
            // Colours the title panel and the three buttons. It also sets the selection background
            // of both header and body cells, so a selected row is drawn in the theme colour.
            CloseBtn.BackColor = themeColor;
            CancelBtn.BackColor = themeColor;
            OkBtn.BackColor = themeColor;
            TtilePanle.BackColor = themeColor;
            GridView.ColumnHeadersDefaultCellStyle.SelectionBackColor = themeColor;
            GridView.DefaultCellStyle.SelectionBackColor = themeColor;
        }

        #region 刷新查询数据
        /// <summary>
        /// The old and new page numbers are not used; the reload reads pageSelect1.Current instead.
        /// </summary>
        private void OnPageChanged(object sender, int oldPage, int newPage)
        {
            RefreshData();
        }

        /// <summary>
        /// Stores the value in idValue unchanged; GetSavedFilter returns that same field.
        /// </summary>
        private void SetSavedFilter(string value)
        {
            idValue = value;
        }

        private string GetSavedFilter()
        {
            return idValue;
        }

        /// <summary>
        /// Stores the value in contentValue unchanged; GetSavedOrgCode returns that same field.
        /// </summary>
        private void SetSavedOrgCode(string value)
        {
            contentValue = value;
        }

        private string GetSavedOrgCode()
        {
            return contentValue;
        }

        private void OnRefreshRequested(object sender, EventArgs e)
        {
            RefreshData();
        }
        /// <summary>
        /// The optional action delegate runs first, and pages is read afterwards, so any change the
        /// delegate makes to pages reaches the pager total.
        /// </summary>
        private void SyncPageCount()
        {
            action?.Invoke();
            pageSelect1.Sum = pages;
        }
        /// <summary>
        /// Loads one page of lines: lineNo becomes ID, transType becomes Type and lineName becomes
        /// Name.
        /// </summary>
        private void LoadLines()
        {
            // The grid is unbound before the request, so a null reply leaves it empty while pages
            // stays at its previous value.
            GridView.DataSource = null;
            string result = new MyHttpTransport().GetLineListByPage(10, pageSelect1.Current, FilterTextBox.Text.Trim());
            if (result != null)
            {
                try
                {
                    Models = new List<Line>();
                    var busiData = (JObject)((JObject)(JsonConvert.DeserializeObject<JObject>(result)["data"]))["busiData"];

                    //总页数
                    pages = busiData.Value<int>("pages");
                    // An empty result reports 0 pages; it is stored as 1 so the pager total is
                    // never 0. For example, pages 0 becomes 1, while pages 3 stays 3.
                    pages = pages == 0 ? 1 : pages;
                    //行数据
                    JArray jsonArray = busiData.Value<JArray>("records");

                    foreach (var j in jsonArray)
                    {
                        Models.Add(new Line
                        {
                            ID = j.Value<string>("lineNo"),
                            Type = j.Value<string>("transType"),
                            Name = j.Value<string>("lineName"),
                        });
                    }

                    // Control.Invoke on the application's first open form runs the rebind on the
                    // UI thread and blocks until it finishes.
                    System.Windows.Forms.Application.OpenForms[0].Invoke(new System.Action(() =>
                    {
                        GridView.SelectionChanged -= OnGridSelectionChanged;
                        GridView.DataSource = Models;
                        GridView.SuspendLayout();
                        GridView.ClearSelection();

                        for (int i = 0; i < GridView.Rows.Count; i++)
                        {
                            // Rows are cast to Line here, where the other loaders cast to Model.
                            if (((Line)GridView.Rows[i].DataBoundItem).ID.Equals(ID))
                            {
                                GridView.Rows[i].Selected = true;
                                GridView.CurrentCell = GridView.Rows[i].Cells[0];
                                break;
                            }
                        }
                        GridView.ResumeLayout();
                        GridView.SelectionChanged += OnGridSelectionChanged;
                    }));

                }
                catch (Exception)
                {
                    pages = 1;
                    pageSelect1.Current = 1;
                }
            }
        }
        private void LoadOrgCodes()
        {
            GridView.DataSource = null;
            // Same flow as LoadLines, but each record's code becomes ID and its name becomes Name.
            string result = new MyHttpTransport().GetOrgCodeListByPage(10, pageSelect1.Current, FilterTextBox.Text.Trim());
            if (result != null)
            {
                try
                {
                    Models = new List<OrgCode>();
                    var busiData = (JObject)((JObject)(JsonConvert.DeserializeObject<JObject>(result)["data"]))["busiData"];

                    //总页数
                    pages = busiData.Value<int>("pages");
                    pages = pages == 0 ? 1 : pages;
                    //行数据
                    JArray jsonArray = busiData.Value<JArray>("records");

                    foreach (var j in jsonArray)
                    {
                        Models.Add(new OrgCode
                        {
                            ID = j.Value<string>("code"),
                            Name = j.Value<string>("name")
                        });
                    }

                    System.Windows.Forms.Application.OpenForms[0].Invoke(new System.Action(() =>
                    {
                        GridView.SelectionChanged -= OnGridSelectionChanged;
                        GridView.DataSource = Models;
                        GridView.SuspendLayout();
                        GridView.ClearSelection();

                        for (int i = 0; i < GridView.Rows.Count; i++)
                        {
                            if (((Model)GridView.Rows[i].DataBoundItem).ID.Equals(ID))
                            {
                                GridView.Rows[i].Selected = true;
                                GridView.CurrentCell = GridView.Rows[i].Cells[0];
                                break;
                            }
                        }
                        GridView.ResumeLayout();
                        GridView.SelectionChanged += OnGridSelectionChanged;
                    }));

                }
                catch (Exception)
                {
                    pages = 1;
                    pageSelect1.Current = 1;
                }
            }
        }
        private void LoadPdaUsers()
        {
            GridView.DataSource = null;
            // Same flow as LoadLines, but each record's userCode becomes ID and its userName
            // becomes Name.
            string result = new MyHttpTransport().GetPdaUserListByPage(10, pageSelect1.Current, FilterTextBox.Text.Trim());
            if (result != null)
            {
                try
                {
                    Models = new List<PdaUser>();
                    var busiData = (JObject)((JObject)(JsonConvert.DeserializeObject<JObject>(result)["data"]))["busiData"];

                    //总页数
                    pages = busiData.Value<int>("pages");
                    pages = pages == 0 ? 1 : pages;
                    //行数据
                    JArray jsonArray = busiData.Value<JArray>("records");

                    foreach (var j in jsonArray)
                    {
                        Models.Add(new PdaUser
                        {
                            ID = j.Value<string>("userCode"),
                            Name = j.Value<string>("userName")
                        });
                    }

                    System.Windows.Forms.Application.OpenForms[0].Invoke(new System.Action(() =>
                    {
                        GridView.SelectionChanged -= OnGridSelectionChanged;
                        GridView.DataSource = Models;
                        GridView.SuspendLayout();
                        GridView.ClearSelection();

                        for (int i = 0; i < GridView.Rows.Count; i++)
                        {
                            if (((Model)GridView.Rows[i].DataBoundItem).ID.Equals(ID))
                            {
                                GridView.Rows[i].Selected = true;
                                GridView.CurrentCell = GridView.Rows[i].Cells[0];
                                break;
                            }
                        }
                        GridView.ResumeLayout();
                        GridView.SelectionChanged += OnGridSelectionChanged;
                    }));

                }
                catch (Exception)
                {
                    pageSelect1.Current = 1;
                    pages = 1;
                }
            }
        }
        /// <summary>
        /// Builds org codes from ShowDataValue.orgModels, resolved at run time. Each entry must
        /// expose a Value&lt;string&gt;(key) method, as a JToken does, with ID and Name keys. No
        /// server call is made, and pages is only touched on failure.
        /// </summary>
        private void LoadOrgCodesDynamic()
        {
            GridView.DataSource = null;
            if ((dynamic)ShowDataValue != null)
            {
                try
                {
                    Models = new List<OrgCode>();

                    foreach (dynamic org in ((dynamic)ShowDataValue).orgModels)
                    {
                        Models.Add(new OrgCode
                        {
                            ID = org.Value<string>("ID"),
                            Name = org.Value<string>("Name")
                        });
                    }

                    System.Windows.Forms.Application.OpenForms[0].Invoke(new System.Action(() =>
                    {
                        GridView.SelectionChanged -= OnGridSelectionChanged;
                        GridView.DataSource = Models;
                        GridView.SuspendLayout();
                        GridView.ClearSelection();

                        for (int i = 0; i < GridView.Rows.Count; i++)
                        {
                            if (((Model)GridView.Rows[i].DataBoundItem).ID.Equals(ID))
                            {
                                GridView.Rows[i].Selected = true;
                                GridView.CurrentCell = GridView.Rows[i].Cells[0];
                                break;
                            }
                        }
                        GridView.ResumeLayout();
                        GridView.SelectionChanged += OnGridSelectionChanged;

                    }));
                }
                catch (Exception)
                {
                    pageSelect1.Current = 1;
                    pages = 1;
                }
            }
        }
        /// <summary>
        /// Shows every camera the monitoring platform sent (osdDataList), unfiltered and unpaged.
        /// </summary>
        private void LoadOsdData()
        {
            GridView.DataSource = null;
            Models = new List<OsdData>();
            // The ip value fills both ID and ip, so reselection and OnGridSelectionChanged
            // identify cameras by IP. A missing key yields null through ?. rather than throwing.
            foreach (JToken jToken in osdDataList)
            {
                Models.Add(new OsdData()
                {
                    ID = jToken["ip"]?.ToString(),
                    cameraOrgName = jToken["safeProtectName"]?.ToString(),
                    ip = jToken["ip"]?.ToString(),
                    port = jToken["port"]?.ToString(),
                    x = jToken["x"]?.ToString(),
                    y = jToken["y"]?.ToString(),
                    tunnelOrder = jToken["tunnelOrder"]?.ToString(),
                    cameraCode = jToken["cameraCode"]?.ToString(),
                    cameraSupplier = jToken["cameraSupplier"]?.ToString(),
                    password = jToken["password"]?.ToString(),
                    userName = jToken["userName"]?.ToString()
                });
            }
            // Bound without Invoke and without reselecting a row, so this must run on the UI
            // thread.
            GridView.DataSource = Models;
        }
        #endregion

        #region 内部事件
        
        /// <summary>
        /// Closes without setting DialogResult, so a form shown with ShowDialog reports Cancel.
        /// </summary>
        private void OnCancelClicked(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Remembers where the drag started, in the title bar's own coordinates.
        /// </summary>
        private void OnTitleMouseDown(object sender, MouseEventArgs e)
        {
            preview = e.Location;
        }

        /// <summary>
        /// Moves the form by the cursor's offset from the drag start. For example, a press at
        /// (10,5) followed by a move to (30,8) shifts the form by (+20,+3).
        /// </summary>
        private void OnTitleMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Location = new Point(Location.X - preview.X + e.X, Location.Y - preview.Y + e.Y);
            }
        }
        /// <summary>
        /// Hover feedback: shows a border on the close button while the cursor is over it.
        /// </summary>
        private void OnCloseMouseEnter(object sender, EventArgs e)
        {
            CloseBtn.BorderStyle = BorderStyle.FixedSingle;
        }

        private void OnCloseMouseLeave(object sender, EventArgs e)
        {
            CloseBtn.BorderStyle = BorderStyle.None;
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            // DialogResult becomes OK even with no row selected; in that case osdDataInfo keeps
            // its previous value.
            DialogResult = DialogResult.OK;
            if (GridView.SelectedRows.Count != 0)
            {
                // The first selected row's index is used as the index into Models.
                common.GlobalCommonConfig.osdDataInfo = Models[GridView.SelectedRows[0].Index];
            }
            Close();
        }

        private void OnCloseClicked(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Reloads only when the trimmed text differs from old. It then stores the untrimmed text,
        /// goes back to page 1 and calls RefreshData.
        /// </summary>
        private void OnFilterChanged(object sender, EventArgs e)
        {
            if (old.Equals(FilterTextBox.Text.Trim()))
            {
                return;
            }
            old = FilterTextBox.Text;
            this.pageSelect1.Current = 1;
            this.RefreshData();
        }
        /// <summary>
        /// Moves focus to panel2, taking it away from the filter box or grid.
        /// </summary>
        private void OnHeaderClicked(object sender, EventArgs e)
        {
            panel2.Select();
        }
        /// <summary>
        /// Copies the first selected row's ID and Name into ID and Content. A bound item that is
        /// not a Model sets both to null.
        /// </summary>
        private void OnGridSelectionChanged(object sender, EventArgs e)
        {
            if (GridView.SelectedRows.Count == 0)
            {
                return;
            }
            ID = (GridView.SelectedRows[0].DataBoundItem as Model)?.ID;
            Content = (GridView.SelectedRows[0].DataBoundItem as Model)?.Name;
        }

        private void OnFilterKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Only Enter triggers a reload; other keys do nothing.
            if (e.KeyCode == Keys.Enter)
            {
                if(currentContentType == "OsdData")
                {
                    //因为还是在读取监控平台送过来的数据，没有读到本地库中，所以要限定为从JToken列表中按名称筛选
                    if (FilterTextBox.Text == "" )
                    {
                        LoadOsdData();
                        return;
                    }
                    GridView.DataSource = null;
                    Models = new List<OsdData>();
                    string srcName = FilterTextBox.Text.Trim();

                    //先筛选记录，再加入到Models当中
                    foreach (JToken jToken in osdDataList)
                    {
                        // Here ip, safeProtectName, y, cameraCode, cameraSupplier and userName are
                        // read without ?., so each record must contain those keys.
                        if(jToken["ip"].ToString().Contains(srcName) || jToken["safeProtectName"].ToString().Contains(srcName))
                        {
                            Models.Add(new OsdData()
                            {
                                ID = jToken["ip"]?.ToString(),
                                cameraOrgName = jToken["safeProtectName"]?.ToString(),
                                ip = jToken["ip"]?.ToString(),
                                port = jToken["port"]?.ToString(),
                                x = jToken["x"]?.ToString(),
                                y = jToken["y"].ToString(),
                                tunnelOrder = jToken["tunnelOrder"]?.ToString(),
                                cameraCode = jToken["cameraCode"].ToString(),
                                cameraSupplier = jToken["cameraSupplier"].ToString(),
                                password = jToken["password"]?.ToString(),
                                userName = jToken["userName"].ToString()
                            });
                        }
                    }
                    // Rebinds through Invoke on the first open form, which runs on the UI thread
                    // and waits for completion.
                    System.Windows.Forms.Application.OpenForms[0].Invoke(new System.Action(() =>
                    {
                        GridView.DataSource = Models;
                    }));
                    return;
                }
                // Other content types use the same deduplicate, reset to page 1 and reload path as
                // OnFilterChanged.
                if (old.Equals(FilterTextBox.Text.Trim()))
                {
                    return;
                }
                old = FilterTextBox.Text;
                this.pageSelect1.Current = 1;
                this.RefreshData();
            }
        }
        private void OnFilterTextChanged(object sender, EventArgs e)
        {
            // Same local camera filter as the Enter handler, but it runs on every text change.
            if (currentContentType == "OsdData")
            {
                if (FilterTextBox.Text == "")
                {
                    LoadOsdData();
                    return;
                }
                GridView.DataSource = null;
                Models = new List<OsdData>();
                string srcName = FilterTextBox.Text.Trim();

                //先筛选记录，再加入到Models当中
                foreach (JToken jToken in osdDataList)
                {
                    // safeProtectName is upper-cased before matching while the filter text is not,
                    // so only upper-case letters in the filter can match names. For example, "cam"
                    // does not match "Cam1", because that name becomes "CAM1". IP matching is
                    // unchanged.
                    if (jToken["ip"].ToString().Contains(srcName) || jToken["safeProtectName"].ToString().ToUpper().Contains(srcName))
                    {
                        Models.Add(new OsdData()
                        {
                            ID = jToken["ip"]?.ToString(),
                            cameraOrgName = jToken["safeProtectName"]?.ToString(),
                            ip = jToken["ip"]?.ToString(),
                            port = jToken["port"]?.ToString(),
                            x = jToken["x"]?.ToString(),
                            y = jToken["y"].ToString(),
                            tunnelOrder = jToken["tunnelOrder"]?.ToString(),
                            cameraCode = jToken["cameraCode"].ToString(),
                            cameraSupplier = jToken["cameraSupplier"].ToString(),
                            password = jToken["password"]?.ToString(),
                            userName = jToken["userName"].ToString()
                        });
                    }
                }
                System.Windows.Forms.Application.OpenForms[0].Invoke(new System.Action(() =>
                {
                    GridView.DataSource = Models;
                }));
                return;
            }
            // For server-backed lists, typing behaves like OnFilterChanged: unchanged trimmed text
            // is skipped; otherwise the pager goes to page 1 and RefreshData runs.
            if (old.Equals(FilterTextBox.Text.Trim()))
            {
                return;
            }
            old = FilterTextBox.Text;
            this.pageSelect1.Current = 1;
            this.RefreshData();
        }
        #endregion

        #endregion
    }

}
