/*
 * Lets the user pick a lattice scheme, search its lattice entries, enter label counts and print
 * labels with FastReport, with a running tally of printed and failed labels in a second grid. On
 * Load, SetTypeItems fills the scheme combo box from the server. SearchBtn_Click queries the
 * chosen scheme's entries, filters them by keyword and binds them to PrintListView as an array.
 * OnPrint, called from outside, checks the ticked rows against count limits and calls PrintItem
 * once per copy. Each PrintItem call adds to or updates the shared printCounter list, which
 * PrintResultView displays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BigBagPrintManager.Models;
using BigBagPrintManager.Properties;
using BigBagPrintManager.Utils;
using BigBagPrintManager.ViewModel;

using common;

using HttpTransport.DataService;

using Unity;

using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.Model.ViewModel;

namespace BigBagPrintManager.View
{
    public partial class PackageView : UserControl
    {
        /// <summary>
        /// Set from outside through ViewModel; nothing else in this class reads it.
        /// </summary>
        private MainViewModel main;
        private PackageViewModel packageViewModel;

        public MainViewModel ViewModel
        {
            get
            {
                return main;
            }
            set
            {
                main = value;
            }
        }

        /// <summary>
        /// Unity sets this property when the container builds up the view; the shown code does not
        /// read it.
        /// </summary>
        [Dependency]
        public PackageViewModel PackageViewModel
        {
            get
            {
                return packageViewModel;
            }
            set
            {
                packageViewModel = value;
            }
        }


        /// <summary>
        /// Holds one row per printed lattice entry. It is bound to PrintResultView in the
        /// constructor, so rows that PrintItem adds or updates appear in that grid.
        /// </summary>
        private BindingList<PrintedItemVm> printCounter;
        public PackageView()
        {
            // Created before the grid is bound to it, so the DataSource assignment below receives
            // a non-null list.
            printCounter = new BindingList<PrintedItemVm>();


            InitializeComponent();
            Dock = DockStyle.Fill;
            // Only the designer columns appear, and each is filled through its DataPropertyName.
            PrintListView.AutoGenerateColumns = false;
            PrintResultView.AutoGenerateColumns = false;
            Load += PackageView_Load;
            // Replaces the designer's DisplayMember so the SelectItem entries from SetTypeItems
            // show their Text and report Value as the selected value.
            PackageTypeCB.DisplayMember = "Text";
            PackageTypeCB.ValueMember = "Value";

            PrintResultView.DataSource = PrintedItems;

            // Records each editing text box that already has the KeyPress handler, so a reused
            // editing control does not get a second copy of it.
            Hashtable hs = new Hashtable();
            this.PrintListView.EditingControlShowing += (s, e) =>
            {
                DataGridViewTextBoxEditingControl txt = (DataGridViewTextBoxEditingControl)e.Control;
                if (!hs.ContainsKey(txt))
                {
                    txt.KeyPress += PrintListView_KeyPress;
                    hs[txt] = "";
                }
            };
        }

        /// <summary>
        /// 控制输入的只能为数字(即不用输字母)
        /// </summary>
        private void PrintListView_KeyPress(object sender, KeyPressEventArgs e)
        {

            // 8 is backspace and stays allowed so typed digits can be deleted; any other character
            // outside 48–57 ('0'–'9') is swallowed, e.g. 'a' (97) is rejected and '5' (53) is
            // kept.
            if (e.KeyChar != 8)
            {
                if (e.KeyChar < (char)48 || e.KeyChar > (char)57)
                    e.Handled = true;
            }

        }


        private BindingList<PrintedItemVm> PrintedItems
        {
            get
            {
                return printCounter;
            }
            set
            {
                printCounter = value;
            }
        }


        /// <summary>
        /// Rejects the whole job if any ticked row asks for more than 500 copies, or the ticked
        /// rows together ask for more than 10000. For example, three rows of 500 pass, but 21 rows
        /// of 500 (10500) fail. A ticked row with count 0 passes the checks but prints nothing.
        /// </summary>
        public void OnPrint()
        {
            // Before any search DataSource is null, so the null-conditional Any yields null rather
            // than true and the else message is shown.
            GetPrintItem[] sources = (GetPrintItem[])PrintListView.DataSource;
            if (sources?.Any(f => f.IsSelected && f.PrintCount > 0) == true)
            {
                if (sources.Where(f => f.IsSelected && f.PrintCount > 500).ToList().Count > 0)
                {
                    MessageBox.Show("单项的打印数量超过500张，请重新输入数量");
                    return;
                }

                if (sources.Where(f => f.IsSelected && f.PrintCount > 0).Sum(f => f.PrintCount) > 10000)
                {
                    MessageBox.Show("打印的总数超过10000张，请重新输入需要打印的数量");
                    return;
                }

                foreach (GetPrintItem item in sources.Where(f => f.IsSelected))
                {
                    // Each copy is its own PrintItem call, so a failing copy adds one failure and
                    // the remaining copies are still attempted; the loop returns only after every
                    // copy has been tried.
                    for (int index = 0; index < item.PrintCount; index++)
                    {
                        PrintItem(item);
                        System.Threading.Thread.Sleep(1);
                    }
                }
            }
            else
            {
                MessageBox.Show("请先选择需要打印的项，或者输入预打印的数量");
            }
        }

        /// <summary>
        /// 打印单条格口号
        /// </summary>
        /// <param name="item">格口号对象</param>
        private void PrintItem(GetPrintItem item)
        {
            // Any exception while building, loading or printing is logged and counted as a
            // failure, so it never reaches OnPrint.
            try
            {
                DataTable table = new DataTable();
                table.TableName = "data";

                table.Columns.Add("Code", typeof(string));
                table.Columns.Add("R1", typeof(string));
                table.Columns.Add("R2", typeof(string));
                table.Columns.Add("Line3", typeof(string));

                DataRow dr = table.NewRow();
                dr["Code"] = $"JG{DateTime.Now:HHmmssfff}{Convert.ToDouble(item.LatticeNo).ToString("00").Trim()}";//格口号
                dr["R1"] = Convert.ToDouble(item.LatticeNo).ToString("00").Trim() ?? "";//格口号
                // Null destination names and codes print as empty strings.
                dr["R2"] = item.DestOrgName?.Trim() ?? "";//目的地名称
                dr["Line3"] = item.ThreeCode?.Trim() ?? "";//三段码
                table.Rows.Add(dr);

                FastReport.Report report = new FastReport.Report();
                // A relative path, so it resolves against the process's current directory.
                string path = @"PrintTemplate\LatticeNoPrint.frx";
                MemoryStream stream = null;
                // The template on disk is used when present. Otherwise the embedded copy is
                // written to that path so later prints load it from file. If that write fails,
                // the embedded copy is still used for this label.
                if (File.Exists(path))
                    report.Load(path);
                else
                {
                    stream = new MemoryStream(Resources.LatticeNoPrint);
                    try
                    {
                        File.WriteAllBytes(path, Resources.LatticeNoPrint);
                    }
                    catch (Exception writeEx) when (writeEx is IOException || writeEx is UnauthorizedAccessException)
                    {
                        LogHelper.PrintWriteLog($"打印出错：{writeEx}");
                    }
                    report.Load(stream);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(table);

                // A fresh PrintDocument reports the system default printer, so every label goes
                // there.
                string port = new PrintDocument().PrinterSettings.PrinterName;
                report.PrintSettings.Printer = port;

                // Each DataBand in the template is bound to the registered data source whose name
                // matches the band's name.
                report.RegisterData(ds);
                foreach (FastReport.DataBand t in report.AllObjects.OfType<FastReport.DataBand>())
                {
                    t.DataSource = report.GetDataSource(t.Name);
                    report.GetDataSource(t.Name).Enabled = true;
                }

                report.Print();
                report.Dispose();
                table.Dispose();
                ds.Dispose();
                stream?.Dispose();

                // Successful copies are matched on destination name, three-segment code and
                // lattice number, while failures below are matched on Id.
                PrintedItemVm printedItemVm =
                    PrintedItems.FirstOrDefault(f => f.DestOrgName == item.DestOrgName && f.ThreeCode == item.ThreeCode && f.LatticeNo == item.LatticeNo);
                if (printedItemVm != null)
                {
                    printedItemVm.PrintedCount++;
                    // Repaints the result grid so the updated count shows.
                    PrintResultView.Invalidate();
                }
                else
                {
                    PrintedItemVm itemVm = new PrintedItemVm
                    {
                        DestOrgName = item.DestOrgName,
                        FailedCount = 0,
                        Id = item.Id,
                        LatticeNo = item.LatticeNo,
                        PrePrintTotal = item.PrintCount,
                        PrintedCount = 1,
                        ThreeCode = item.ThreeCode
                    };
                    // Inserting at index 0 keeps the newest entry at the top. PrePrintTotal is
                    // taken from the entry's PrintCount only when its row is first created.
                    PrintedItems.Insert(0, itemVm);

                    PrintResultView.Invalidate();

                }
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog($"打印出错：{ex}");
                PrintedItemVm printedItemVm = PrintedItems.FirstOrDefault(f => f.Id == item.Id);
                if (printedItemVm != null)
                {
                    printedItemVm.FailedCount++;
                    PrintResultView.Invalidate();
                }
                else
                {
                    PrintedItemVm itemVm = new PrintedItemVm
                    {
                        DestOrgName = item.DestOrgName,
                        FailedCount = 1,
                        Id = item.Id,
                        LatticeNo = item.LatticeNo,
                        PrePrintTotal = item.PrintCount,
                        PrintedCount = 0,
                        ThreeCode = item.ThreeCode
                    };
                    PrintedItems.Insert(0, itemVm);
                    PrintResultView.Invalidate();
                }
            }
        }

        /// <summary>
        /// Unity calls this after building the view; it does nothing.
        /// </summary>
        [InjectionMethod]
        public void Initialize()
        {
        }

        /// <summary>
        /// 绑定事件
        /// </summary>
        private void Binding()
        {
            Load += PackageView_Load;
        }

        /// <summary>
        /// The scheme list is fetched when the control loads.
        /// </summary>
        private void PackageView_Load(object sender, EventArgs e)
        {
            SetTypeItems();
        }

        #region 包裹打印 


        /// <summary>
        /// 初始化打印类型
        /// </summary>
        private void SetTypeItems()
        {
            // Flattens each device's scheme list into one combo entry per scheme: a device "A"
            // with schemes S1 and S2 gives "A\tS1" and "A\tS2", each valued by its scheme id. A
            // null or empty response binds an empty list, which makes SearchBtn_Click return at
            // once.
            string url = @"/Norrarel_BusiGateway/print/getDeviceLattice";

            var apiResponse = HttpHelp.Post<HttpApiResponse<GetPrintListResponse[]>>(HttpHelp.ServerHttpClient, url, null, false);
            List<SelectItem> items = new List<SelectItem>();
            if (apiResponse != null && apiResponse.Data?.Any() == true)
            {
                foreach (GetPrintListResponse t in apiResponse.Data)
                {

                    if (t.SchemeDtoList?.Any() == true)
                    {
                        foreach (SchemeDtoList t1 in t.SchemeDtoList)
                        {
                            SelectItem selectItem = new SelectItem
                            {
                                Text = $"{t.Name}\t{t1.LatticeSchemeName}",
                                Value = t1.LatticeSchemeId
                            };
                            items.Add(selectItem);
                        }
                    }
                }
            }

            PackageTypeCB.DataSource = items;
        }


        private void PrintListView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {

            // Index 4 is PrePrintTotal_Col, the fifth designer column, so only the count cell gets
            // the digit filter.
            if (PrintListView.CurrentCell.ColumnIndex == 4)
            {
                e.Control.KeyPress += CellKeyPress;
                e.Control.CausesValidation = false;
            }

        }

        private void CellKeyPress(object sender, KeyPressEventArgs e)
        {
            // Same rule as PrintListView_KeyPress, but char.IsDigit also accepts non-ASCII Unicode
            // digits.
            if (e.KeyChar != 8 && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }


        private void PrintListView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

            // When the count cell being edited holds a value the grid cannot convert, the edit is
            // cancelled and the cell returns to its previous value.
            if (PrintListView.Columns[e.ColumnIndex].Name.Equals(PrePrintTotal_Col.Name) && PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].IsInEditMode)
            {
                PrintListView.CancelEdit();
            }

        }

        /// <summary>
        /// 条件查询
        /// </summary>
        private void SearchBtn_Click(object sender, EventArgs e)
        {

            // With no scheme selected, the search does nothing.
            if (PackageTypeCB.SelectedItem == null)
            {
                return;
            }
            SelectItem typeItem = (SelectItem)PackageTypeCB.SelectedItem;

            HttpApiResponse<GetPrintItem[]> apiResponse = HttpHelp.Post<HttpApiResponse<GetPrintItem[]>>(null, $"/Norrarel_BusiGateway/print/getDeviceLatticePrint?latticeSchemeId={typeItem.Value}", new { }, false);
            string keyWord = NameTxt.Text.Trim();
            // If the server returns nothing, the grid keeps its previous rows.
            if (apiResponse != null && apiResponse.Data?.Any() == true)
            {
                if (string.IsNullOrEmpty(keyWord))
                {
                    PrintListView.DataSource = apiResponse.Data;
                    return;
                }
                // Matches the keyword as a substring of name, org code, lattice number or
                // three-segment code; nulls become empty strings. Keyword "12" matches lattice
                // "12" and "112". Duplicates on the combined key are dropped, keeping the first;
                // the unfiltered path above keeps every row.
                GetPrintItem[] printItems = apiResponse.Data.Where(f => (f.DestOrgName + string.Empty).Contains(keyWord)
                    || (f.DestOrgCode + string.Empty).Contains(keyWord) || (f.LatticeNo + string.Empty).Contains(keyWord) ||
                    (f.ThreeCode + string.Empty).Contains(keyWord)).DistinctBy(f=> f.DestOrgCode + string.Empty + f.DestOrgName + f.LatticeNo + f.ThreeCode).ToArray();
                PrintListView.DataSource = printItems;

            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            SetTypeItems();
        }


        private void PrintListView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Ticking a row's box moves the current cell to that row's count cell and opens it for
            // typing; EditedFormattedValue gives the new, not yet committed, state, so unticking
            // leaves the focus where it is.
            if (e.ColumnIndex == Select_Col.Index)
            {
                if (PrintListView.CurrentCell != null && (PrintListView.CurrentCell.ColumnIndex == Select_Col.Index && (bool)PrintListView.CurrentCell.EditedFormattedValue))
                {

                    PrintListView.Rows[e.RowIndex].Cells[PrePrintTotal_Col.Index].Selected = true;
                    PrintListView.CurrentCell = PrintListView.Rows[e.RowIndex].Cells[PrePrintTotal_Col.Index];
                    PrintListView.BeginEdit(true);
                }
            }


        }

        #endregion
    }
}
