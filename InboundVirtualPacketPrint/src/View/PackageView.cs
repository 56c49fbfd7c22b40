/*
 * A WinForms control for printing virtual bag labels. It fills PrintListView with destinations,
 * either for the logged-in center or for a typed name or code. The user ticks rows and enters a
 * count per row, and edits to a row's name or sorting code are saved to the server through
 * SaveBagOrg. OnPrint checks the ticked counts, posts them to the print gateway in one request,
 * and hands each returned list of bag numbers to PrintItem. PrintItem fills a FastReport template
 * for each number, prints it on the default printer, and records the result through
 * ExpWayBillCheckDAL and in HBPrintedItems, which PrintResultView shows. The key, click and edit
 * handlers address PrintListView cells by column index, and IsPainting keeps a second OnPrint from
 * starting while one is running.
 */
using common;
using CommonUserControl;
using FastReport;
using HttpTransport;
using HttpTransport.DataService;
using InboundVirtualPacketPrint.Models;
using InboundVirtualPacketPrint.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Unity;
using NORRAREL.Automation.DAL;
using NORRAREL.Automation.Model.HttpModel;
using NorrarelControl;

namespace InboundVirtualPacketPrint.View
{
    /// <summary>
    /// Hosts the search bar, the destination grid and the print-result grid, and docks itself to
    /// fill its parent.
    /// </summary>
    public class PackageView : UserControl
    {
        MainViewModel _vm;
        public MainViewModel ViewModel
        {
            get { return _vm; }
            set { _vm = value; }
        }


        private PackageViewModel _packageVM;

        /// <summary>
        /// Unity sets this property when it resolves the control, because of the Dependency
        /// attribute.
        /// </summary>
        [Dependency]
        public PackageViewModel PackageViewModel
        {
            get { return _packageVM; }
            set { _packageVM = value; }
        }
        /// <summary>
        /// Set for the whole of OnPrint, including the printing done synchronously in PrintItem. It
        /// is cleared in OnPrint's finally block, so early returns and exceptions also release it.
        /// </summary>
        public bool IsPainting;
        public MyHttpTransport myHttpTransport = new MyHttpTransport();
        /// <summary>
        /// Filled from the login info when the control loads. CenCode scopes the center search, and
        /// CenName is printed as the source on every label.
        /// </summary>
        string CenCode = "";
        string CenName = "";
        bool firstLoading = true;
        /// <summary>
        /// Both grids bind columns only through DataPropertyName, so AutoGenerateColumns is turned
        /// off to stop them adding a column for every property of the bound items. The result grid
        /// is bound to HBPrintedItems once here, and PrintItem only changes that list in place.
        /// </summary>
        public PackageView()
        {
            InitializeComponent();

            this.Dock = DockStyle.Fill;
            this.PrintListView.AutoGenerateColumns = false;
            this.PrintResultView.AutoGenerateColumns = false;
            this.Load += new System.EventHandler(this.PackageView_Load);
            this.PrintResultView.DataSource = this.HBPrintedItems;
            // The grid reuses its text-box editing control across edits, so this table remembers
            // which instances already carry the KeyPress handler. Without it, each new edit would
            // attach one more handler and the checks would run several times per key.
            Hashtable eventList = new Hashtable();
            this.PrintListView.EditingControlShowing += (s, e) =>
            {
                DataGridViewTextBoxEditingControl tb = (DataGridViewTextBoxEditingControl)e.Control;
                if (!eventList.ContainsKey(tb))
                {
                    tb.KeyPress += new KeyPressEventHandler(PrintListView_KeyPress);
                    eventList[tb] = "";
                }
            };
        }
        /// <summary>
        /// Filters keys typed into the editing text box, depending on the current cell's column.
        /// Every column other than 1 and 4, which in practice means the count column 5, takes only
        /// digits and backspace (char 8). Column 1 takes any key up to 10 characters, and column 4
        /// any key up to 2. The length is read before the key lands, so with "AB" already in column
        /// 4 a third key is rejected while backspace still goes through.
        /// </summary>
        private void PrintListView_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != 8)
            {
                if (e.KeyChar < 48 || e.KeyChar > 57)
                {
                    if (PrintListView.CurrentCell.ColumnIndex != 1 && PrintListView.CurrentCell.ColumnIndex != 4)
                    {
                        e.Handled = true;
                    }
                }

            }
            if (PrintListView.CurrentCell.ColumnIndex == 1)
            {
                if (
               PrintListView.CurrentCell.EditedFormattedValue.ToString().Length >= 10 && e.KeyChar != 8)
                {
                    e.Handled = true;
                }
            }
            if (PrintListView.CurrentCell.ColumnIndex == 4)
            {
                if (
               PrintListView.CurrentCell.EditedFormattedValue.ToString().Length >= 2 && e.KeyChar != 8)
                {
                    e.Handled = true;
                }
            }

        }

        /// <summary>
        /// Checks the ticked rows, asks the server for bag numbers and prints them, all on the
        /// calling thread. It returns only after every label has been printed or skipped. Each
        /// ticked count must be 1 to 500 and the ticked total at most 10000, which allows at most
        /// 20 rows of 500.
        /// </summary>
        public void OnPrint()
        {
 
            // A call that arrives while a run is still going shows a notice and leaves the running
            // batch untouched.
            if (IsPainting)
            {
                MessageFrm.NoticeFrmShow("虚拟包签正在打印中，请勿重复打印", "", "", false);
                return;
            }
            try
            {
                IsPainting = true;
                // Returns when nothing is bound yet; the finally block still clears IsPainting.
                if ((List<GetOrgInfoResponse>)PrintListView.DataSource == null) return;
                List<GetOrgInfoResponse> OrgData = (List<GetOrgInfoResponse>)PrintListView.DataSource;
                // The batch goes ahead only if at least one ticked row has a positive count.
                // Otherwise the else branch asks the user to tick rows or enter counts.
                if (OrgData.Any(f => f.IsSelected && f.PrintCount > 0))
                {
                    if (OrgData.Where(f => f.IsSelected).Where(f => f.PrintCount > 500).ToList().Count() > 0)
                    {
                        MessageFrm.NoticeFrmShow("单项的打印数量超过500张，请重新输入数量", "", "", false);
                        return;
                    }
                    // Example: three ticked rows of 500 sum to 1500 and pass; 21 rows of 500 sum
                    // to 10500 and stop here.
                    if (OrgData.Where(f => f.IsSelected).Where(f => f.PrintCount > 0).Sum(f=>f.PrintCount) >10000)
                    {
                        MessageFrm.NoticeFrmShow("打印的总数超过10000张，请重新输入需要打印的数量", "", "", false);
                        return;
                    }
                    List<HBPrintRequest> LPR = new List<HBPrintRequest>();
                    // Builds one request per ticked row. A ticked row whose count is zero or below
                    // shows a notice and returns before anything is posted, even when other ticked
                    // rows are valid. For example, ticked rows with counts 5 and 0 send nothing.
                    foreach (var item in OrgData.Where(f => f.IsSelected))
                    {
                        if (item.PrintCount > 0 && item.PrintCount <= 500)
                        {
                            HBPrintRequest hBPrintRequest = new HBPrintRequest()
                            {
                                CreateUserCode = Global.GlobalConfig.LoginInfoData.userCode,
                                CreateUserName = Global.GlobalConfig.LoginInfoData.userName,
                                Num = item.PrintCount,
                                OrgCode = item.OrgCode
                            };
                            LPR.Add(hBPrintRequest);
                            continue;
                        }
                        else
                        {
                            MessageFrm.NoticeFrmShow("打印的数量小于0，或者大于500", "", "", false);
                            LPR = new List<HBPrintRequest>();
                            return;
                        }
                    }
                    string RouteUrl = "/Norrarel_BusiGateway/newPrint/HbPrint";
                    // All requests go out in one post. The reply holds one entry per organisation,
                    // carrying the bag numbers assigned to it.
                    var httpApiResponse = HttpHelp.Post<HttpApiResponse<HBPrintResponse[]>>(HttpHelp.ServerHttpClient, RouteUrl, LPR, false);
                    // Only the response code "000" counts as success; any other code ends the run
                    // with no notice.
                    if (httpApiResponse?.Respcode == "000" && httpApiResponse != null)
                    {
                        if (httpApiResponse.Data?.Any() == true)
                        {
                            foreach (var response in httpApiResponse.Data)
                            {
                                // Each reply is matched back to a grid row by OrgCode, taking the
                                // first row with that code. A reply with no matching row is
                                // skipped.
                                GetOrgInfoResponse getOrgInfoResponse = OrgData.Where(item => item.OrgCode == response.OrgCode).FirstOrDefault();
                                if (getOrgInfoResponse != null)
                                {
                                    getOrgInfoResponse.HbNoList = response.HbNoList;
                                    PrintItem(getOrgInfoResponse);
                                    Thread.Sleep(1);
                                }
                            }
                        }
                    }
                }
                else
                {
                    MessageFrm.NoticeFrmShow("请先选择需要打印的项，或者输入预打印\r\n的数量", "", "", false);
                }

            }
            catch (Exception ex)
            {
                // Exceptions from validation or the post are logged only; the user sees no notice.
                LogHelper.PrintWriteLog("虚拟包签打印方法Onpaint出现异常" + ex.Message);
            }
            finally
            {
                IsPainting = false;
            }
        }

        /// <summary>
        /// 保存虚拟包签的名称与代码
        /// </summary>
        /// <param name="OrgCode"></param>
        /// <param name="OrgName"></param>
        public void SaveBagOrg(string OrgCode, string OrgName, string SubdivisionCode)
        {
            try
            {
                LogHelper.PrintWriteLog("虚拟包签开始进行保存");
                // Sends a single record inside a list body, with SubdivisionCode carried in
                // extend1 and the other extension fields empty. The device MAC and device type
                // come from the global config.
                BaseRequest<List<SaveBagOrgRequest>> baseRequest = new BaseRequest<List<SaveBagOrgRequest>>()
                {
                    devMac = Global.GlobalConfig.LocalMac,
                    devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                    body = new List<SaveBagOrgRequest>()
                };
                SaveBagOrgRequest request = new SaveBagOrgRequest()
                {
                    orgCode = OrgCode,
                    orgName = OrgName,
                    extend1 = SubdivisionCode,
                    extend2 = "",
                    extend3 = ""
                };
                baseRequest.body.Add(request);
                HttpFacade httpFacade = new HttpFacade();
                LogHelper.PrintWriteLog("虚拟保包签保存:OrgCode:" + OrgCode + ",OrgName:" + OrgName + ",SubdivisionCode:" + SubdivisionCode);
                BaseResponse<SaveBagOrgResponse> response = httpFacade.SaveBagOrg(baseRequest);
                // Any code other than "000" is logged and shown to the user. Exceptions, including
                // one from a null response, are only logged.
                if (response.respcode != "000")
                {
                    LogHelper.PrintWriteLog("保存虚拟包签组织与代码出现异常,错误原因是：" + response.respMessage);
                    MessageFrm.NoticeFrmShow("保存虚拟包签组织与代码出现异常,错误原因是：" + response.respMessage, "", "", false);

                }
                else
                {
                    LogHelper.PrintWriteLog("保存虚拟包签组织与代码成功");
                }
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog("保存虚拟包签组织与代码出现异常" + ex.Message);
            }
        }

        /// <summary>
        /// Feeds PrintResultView with one row per destination and MatchCode, newest first, holding
        /// the printed and failed counts that PrintItem raises as labels go out. Rows are only ever
        /// inserted here, so counts keep adding up across print runs for the life of the control.
        /// </summary>
        private BindingList<HBPrintedItemVm> _HBPrintedItems = new BindingList<HBPrintedItemVm>();

        private BindingList<HBPrintedItemVm> HBPrintedItems
        {
            get => _HBPrintedItems; set => _HBPrintedItems = value;
        }




        /// <summary>
        /// Prints one label for each bag number in item.HbNoList, in order. A number already
        /// recorded as printed is logged with status 2 and skipped. Every other number gets its own
        /// report, then a status-1 detail row and a tally in HBPrintedItems. A failure on one
        /// number is recorded with status 2 and the exception text, counted as failed, and the loop
        /// moves on to the next number.
        /// </summary>
        private void PrintItem(GetOrgInfoResponse item)
        {
            try
            {
                // An empty list prints nothing. A null list throws, and the outer handler logs the
                // exception.
                if (item.HbNoList.Count == 0) return;

                LogHelper.PrintWriteLog("虚拟包签打印" + CenName + "打印开始：" + string.Format("共有{0}张,", item.HbNoList.Count) + "SubdivisionCode:" + item.SubdivisionCode);
                for (int i = 0; i < item.HbNoList.Count; i++)
                {
                    try
                    {
                        string BagNo = item.HbNoList[i];
                        // The skip is written as a status-2 detail row and is not counted in the
                        // result grid.
                        if (ExpWayBillCheckDAL.IsBagNoPrinted(BagNo))
                        {
                            string WayBillNo = item.HbNoList[i];
                            ExpWayBillCheckDAL.InsertBagPrintDetail(WayBillNo, DateTime.Now.ToString(), 1, 2, "虚拟包签号码出现重复");
                            LogHelper.PrintWriteLog(string.Format("虚拟包签打印第{0}张发现重复：", i + 1) + "WayBillNo：" + item.HbNoList[i] + ",已经跳过打印");
                            continue;
                        }
                        LogHelper.PrintWriteLog(string.Format("虚拟包签开始打印第{0}张：", i + 1) + "SrcOrgCode：" + CenName + "  PrintTime：" + DateTime.Now.ToString("yyyy-MM-dd") + "  WayBillNo：" + item.HbNoList[i] + "  PackageName：" + item.MatchCode + "  UnpackOrgName：" + item.OrgName + "  UnpackOrgCode：" + item.OrgCode + "SubdivisionCode：" + item.SubdivisionCode);
                        // One-row table that RegisterData exposes under its name "data"; each
                        // column carries one label value.
                        DataTable dataTable = new DataTable() { TableName = "data" };
                        dataTable.Columns.Add("SrcOrgCode", typeof(string));
                        dataTable.Columns.Add("PrintTime", typeof(string));
                        dataTable.Columns.Add("WayBillNo", typeof(string));
                        dataTable.Columns.Add("PackageName", typeof(string));
                        dataTable.Columns.Add("UnpackOrgName", typeof(string));
                        dataTable.Columns.Add("UnpackOrgCode", typeof(string));
                        dataTable.Columns.Add("SubdivisionCode", typeof(string));
                        DataRow row = dataTable.NewRow();
                        // SrcOrgCode holds the center name from login, not a code.
                        row["SrcOrgCode"] = CenName ?? "";
                        row["PrintTime"] = DateTime.Now.ToString("yyyy-MM-dd") ?? "";
                        row["WayBillNo"] = item.HbNoList[i] ?? "";
                        row["PackageName"] = item.MatchCode ?? "";
                        row["UnpackOrgName"] = item.OrgName ?? "";
                        row["UnpackOrgCode"] = item.OrgCode ?? "";
                        row["SubdivisionCode"] = item.SubdivisionCode ?? "";
                        dataTable.Rows.Add(row);
                        FastReport.Report report = new FastReport.Report();
                        System.IO.MemoryStream ms = null;
                        string file = "";
                        // A null or empty SubdivisionCode selects the Normal template, and any
                        // other value selects the other template. Both paths are relative, so they
                        // resolve against the process's current directory.
                        if (item.SubdivisionCode == null || item.SubdivisionCode.Length < 1)
                        {
                            file = @"PrintTemplate\InboundVirtualPacketLabelNormal.frx";
                            // If the template file is missing, the embedded copy is loaded and
                            // also written to disk, so later labels load from the file. If that
                            // write fails, the embedded copy is still used for this label.
                            if (System.IO.File.Exists(file))
                            {
                                report.Load(file);
                            }
                            else
                            {
                                ms = new System.IO.MemoryStream(Properties.Resources.InboundVirtualPacketLabelNormal);
                                try
                                {
                                    System.IO.File.WriteAllBytes(file, Properties.Resources.InboundVirtualPacketLabelNormal);
                                }
                                catch (Exception writeEx) when (writeEx is System.IO.IOException || writeEx is UnauthorizedAccessException)
                                {
                                    LogHelper.PrintWriteLog(string.Format("打印出错：{0}", writeEx));
                                }
                                report.Load(ms);
                            }
                        }
                        else
                        {
                            file = @"PrintTemplate\InboundVirtualPacketLabel.frx";
                            if (System.IO.File.Exists(file))
                            {
                                report.Load(file);
                            }
                            else
                            {
                                ms = new System.IO.MemoryStream(Properties.Resources.InboundVirtualPacketLabel);
                                try
                                {
                                    System.IO.File.WriteAllBytes(file, Properties.Resources.InboundVirtualPacketLabel);
                                }
                                catch (Exception writeEx) when (writeEx is System.IO.IOException || writeEx is UnauthorizedAccessException)
                                {
                                    LogHelper.PrintWriteLog(string.Format("打印出错：{0}", writeEx));
                                }
                                report.Load(ms);
                            }
                        }

                        System.Data.DataSet dataSet = new System.Data.DataSet();
                        dataSet.Tables.Add(dataTable);
                        // A new PrintDocument reports the system default printer, so each label
                        // goes to whichever printer is the default at that moment.
                        string PrinterName = new System.Drawing.Printing.PrintDocument().PrinterSettings.PrinterName;
                        report.PrintSettings.Printer = PrinterName;
                        //设置为单页打印
                        report.PrintSettings.PageRange = PageRange.PageNumbers;
                        // Only page 2 of the prepared report is sent to the printer.
                        report.PrintSettings.PageNumbers = "2";
                        report.RegisterData(dataSet);
                        report.Print();
                        report.Dispose();
                        dataTable.Dispose();
                        dataSet.Dispose();
                        ms?.Dispose();
                        // The tally row is found by destination name, OrgCode, MatchCode and
                        // CenCode. The first print for a combination inserts a row at the top,
                        // with PrePrintTotal taken from the requested count.
                        HBPrintedItemVm printedItemVm = HBPrintedItems.FirstOrDefault(f => f.DestOrgName == item.OrgName && f.DestOrgCode == item.OrgCode && f.ThreeCode == item.MatchCode && f.CenCode == item.CenCode);

                        if (printedItemVm != null)
                        {
                            printedItemVm.PrintedCount = printedItemVm.PrintedCount + 1;
                            // Invalidate repaints the grid so the changed count shows.
                            this.PrintResultView.Invalidate();
                        }
                        else
                        {
                            HBPrintedItemVm printedItem = new HBPrintedItemVm()
                            {
                                DestOrgName = item.OrgName,
                                DestOrgCode = item.OrgCode,
                                FailedCount = 0,
                                CenCode = item.CenCode,
                                CenName = item.CenName,
                                PrePrintTotal = item.PrintCount,
                                PrintedCount = 1,
                                ThreeCode = item.MatchCode
                            };
                            this.HBPrintedItems.Insert(0, printedItem);
                            this.PrintResultView.Invalidate();
                        }

                        // Written only after Print has returned. If this call or any step before
                        // it throws, the catch below records the same number as failed.
                        ExpWayBillCheckDAL.InsertBagPrintDetail(item.HbNoList[i], DateTime.Now.ToString(), 1, 1, "虚拟包签打印成功");
                        LogHelper.PrintWriteLog(string.Format("虚拟包签打印第{0}张打印结束：", i + 1) + "WayBillNo：" + item.HbNoList[i]);
                    }
                    catch (Exception exc)
                    {
                        // Counts the failure against the same tally row, or creates that row with
                        // FailedCount 1 when this destination has not appeared yet.
                        ExpWayBillCheckDAL.InsertBagPrintDetail(item.HbNoList[i], DateTime.Now.ToString(), 1, 2, exc.ToString());
                        LogHelper.PrintWriteLog(string.Format("打印出错：{0}", exc));
                        HBPrintedItemVm printedItem = HBPrintedItems.FirstOrDefault(f => f.DestOrgName == item.OrgName && f.DestOrgCode == item.OrgCode && f.ThreeCode == item.MatchCode && f.CenCode == item.CenCode);

                        if (printedItem != null)
                        {
                            printedItem.FailedCount = printedItem.FailedCount + 1;
                            this.PrintResultView.Invalidate();
                        }
                        else
                        {
                            HBPrintedItemVm printedItemVm = new HBPrintedItemVm()
                            {
                                DestOrgName = item.OrgName,
                                DestOrgCode = item.OrgCode,
                                FailedCount = 1,
                                CenCode = item.CenCode,
                                CenName = item.CenName,
                                PrePrintTotal = item.PrintCount,
                                PrintedCount = 0,
                                ThreeCode = item.MatchCode
                            };
                            this.HBPrintedItems.Insert(0, printedItemVm);
                            this.PrintResultView.Invalidate();
                        }
                    }
                    Thread.Sleep(10);
                }
                LogHelper.PrintWriteLog("虚拟包签打印" + CenName + "打印结束");
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog(string.Format("打印出错：{0}", ex));
            }

        }

        /// <summary>
        /// Unity calls this after building the control, because of the InjectionMethod attribute;
        /// the body is empty.
        /// </summary>
        [InjectionMethod]
        public void Initialize()
        {
        }

        private void Binding()
        {
            this.Load += new System.EventHandler(this.PackageView_Load);
        }

        /// <summary>
        /// 窗体加载完成
        /// </summary>
        private void PackageView_Load(object sender, EventArgs e)
        {
            // The login's organisation becomes the center used for searches and the source name
            // printed on labels.
            CenCode = Global.GlobalConfig.LoginInfoData.orgCode;
            CenName = Global.GlobalConfig.LoginInfoData.orgName;
            // After a 500 ms pause on a worker thread, Invoke switches back to the UI thread to
            // tick the center option. That raises rB_CenterSearch_CheckedChanged, which fills the
            // grid with the center's destinations.
            new Thread(() =>
            {
                Thread.Sleep(500);
                this.Invoke(new InvokeHandler(() =>
                {
                    rB_CenterSearch.Checked = true;
                }));
            }).Start();
        }
        /// <summary>
        /// Parameterless delegate used with Invoke for code that touches controls.
        /// </summary>
        private delegate void InvokeHandler();

        /// <summary>
        /// 查询目的地信息并填充打印列表
        /// </summary>
        /// <param name="CenCode"></param>
        /// <param name="OrgCode"></param>
        private void GetOrgInfo(string CenCode, string OrgCode)
        {
            // The query type is fixed at "5" and the view type at "1". extend1 carries the center
            // code and extend2 the typed name or code; each caller leaves one of the two empty.
            BaseRequest<GetOrgInfoRequest> baseRequest = new BaseRequest<GetOrgInfoRequest>()
            {
                devMac = Global.GlobalConfig.LocalMac,
                devType = "0",
                body = new GetOrgInfoRequest()
                {
                    queryValue = "",
                    queryType = "5",
                    viewType = "1",
                    extend1 = CenCode,
                    extend2 = OrgCode,
                    extend3 = ""
                }
            };

            HttpFacade httpFacade = new HttpFacade();
            BaseResponse<List<GetOrgInfoResponse>> response = httpFacade.GetOrgInfo(baseRequest);
            // The reply's list becomes the grid's data source, replacing earlier rows together
            // with their ticks and counts. OnPrint later casts DataSource back to this list type.
            // Both callers run on the UI thread, where Invoke runs the delegate at once. When rows
            // come back, the count cell of the first row is selected.
            this.Invoke(new InvokeHandler(() =>
            {
                this.PrintListView.DataSource = response.data;
                if (response.data?.Count > 0)
                {
                    this.PrintListView.Rows[0].Cells[5].Selected = true;
                }
            }));
        }

        /// <summary>
        /// Wired by the designer; the handler that does the work is attached in the constructor.
        /// </summary>
        private void PrintListView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
        }

        /// <summary>
        /// Rejects every key except digits and backspace.
        /// </summary>
        private void CellKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != 8 && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Raised when a typed value can't be converted to the bound property's type. In the count
        /// column an open edit is cancelled, so the cell goes back to its previous value. Errors in
        /// other columns are left as they are.
        /// </summary>
        private void PrintListView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            if (PrintListView.Columns[e.ColumnIndex].Name.Equals("PrePrintTotal_Col"))
            {
                if (PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].IsInEditMode)
                    PrintListView.CancelEdit();
            }
        }

        /// <summary>
        /// Enter (char 13) searches by the typed name or code, with no center code. The loading
        /// form is shown from its own thread while the query runs on the UI thread, and is hidden
        /// afterwards. Empty text only shows a notice.
        /// </summary>
        private void NameTxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == char.ConvertFromUtf32(13)[0])
            {
                if (!string.IsNullOrEmpty(NameTxt.Text))
                {
                    new Thread(() =>
                    {
                        LoadingForm.ShowForm();
                    }).Start();
                    LogHelper.PrintWriteLog("loading窗体展示完成");

                    GetOrgInfo("", NameTxt.Text);
                    Refresh();
                    LoadingForm.HideForm();
                    LogHelper.PrintWriteLog("loading窗体准备关闭");
                }
                else
                {
                    MessageFrm.NoticeFrmShow("请输入目的地名称或代码", "", "", false);
                }
            }
        }

        /// <summary>
        /// Ticking the center option clears and locks the text box, then loads every destination
        /// for the login center. Both options are disabled while the query runs and enabled again
        /// once it returns.
        /// </summary>
        private void rB_CenterSearch_CheckedChanged(object sender, EventArgs e)
        {
            if (rB_CenterSearch.Checked == true)
            {
                NameTxt.Enabled = false;
                NameTxt.Text = "";
                Refresh();
                new Thread(() =>
                {
                    LoadingForm.ShowForm();
                }).Start();
                LogHelper.PrintWriteLog("loading窗体展示完成");
                rB_CenterSearch.Enabled = false;
                rB_OrgName.Enabled = false;
                GetOrgInfo(CenCode, "");
                Refresh();
                LoadingForm.HideForm();
                LogHelper.PrintWriteLog("loading窗体准备关闭");
                rB_CenterSearch.Enabled = true;
                rB_OrgName.Enabled = true;

            }
        }

        /// <summary>
        /// Only unlocks the text box; the search itself waits for Enter in NameTxt.
        /// </summary>
        private void rB_OrgName_CheckedChanged(object sender, EventArgs e)
        {
            if (rB_OrgName.Checked == true)
            {
                NameTxt.Enabled = true;
            }
        }

        /// <summary>
        /// When a tick in column 0 turns on, focus jumps to the count cell (column 5) of the same
        /// row and editing starts there, so the count can be typed at once. EditedFormattedValue is
        /// read because the tick has not been committed to the cell yet.
        /// </summary>
        private void PrintListView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0 && PrintListView.CurrentCell != null && PrintListView.CurrentCell.ColumnIndex == 0 && (bool)(PrintListView.CurrentCell.EditedFormattedValue))
            {
                PrintListView.Rows[e.RowIndex].Cells[5].Selected = true;
                //单击选中列中的CheckBox单元格时执行“编辑”操作，
                //否则两次单击该单元格时执行“编辑”操作

                PrintListView.CurrentCell = PrintListView.Rows[e.RowIndex].Cells[5];
                //单击CheckBox时开始编辑单元格内容
                PrintListView.BeginEdit(true);
            }
        }

        /// <summary>
        /// Values of columns 1 and 4 captured when an edit begins, so that CellEndEdit saves only
        /// when the text has actually changed.
        /// </summary>
        private string NewName = "", NewSubdivisionCode = "";
        private void PrintListView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            int CurRowIndex = e.RowIndex;
            int CurCellIndex = e.ColumnIndex;
            // A value that reads "true" or "false" is ignored, and the earlier capture is kept.
            if (CurCellIndex == 1 && PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
            {
                if (PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().ToLower() == "false" || PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().ToLower() == "true")
                {
                    return;
                }
                NewName = PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
            }
            if (CurCellIndex == 4 && PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
            {
                if (PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().ToLower() == "false" || PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().ToLower() == "true")
                {
                    return;
                }
                NewSubdivisionCode = PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
            }

        }

        /// <summary>
        /// Saves a renamed destination or a changed sorting code through SaveBagOrg. It sends the
        /// row's OrgCode from column 2 along with the current name and code.
        /// </summary>
        private void PrintListView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            int CurRowIndex = e.RowIndex;
            int CurCellIndex = e.ColumnIndex;
            if (CurCellIndex == 1 && PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
            {
                string NewValue = PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                if (NewValue != NewName)
                {
                    string OrgCode = PrintListView.Rows[e.RowIndex].Cells[2].Value.ToString();
                    string OrgName = NewValue;
                    string SubdivisionCode = "";
                    if (PrintListView.Rows[e.RowIndex].Cells[4].Value == null)
                    {
                        SubdivisionCode = "";
                    }
                    else
                    {
                        SubdivisionCode = PrintListView.Rows[e.RowIndex].Cells[4].Value.ToString();
                    }
                    SaveBagOrg(OrgCode, OrgName, SubdivisionCode);
                }
            }
            else if (CurCellIndex == 4)
            {
                // Column 4 is upper-cased and written back before the check. For example, "a1"
                // becomes "A1" and passes, while "A-" fails the letters-and-digits pattern, shows
                // a notice and is not saved, though the cell keeps the entered text. An emptied
                // cell passes and saves an empty code.
                string NewValue = "";
                if (PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null)
                {
                    NewValue = "";
                }
                else
                {
                    NewValue = PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().ToUpper();
                    PrintListView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = NewValue;
                }
                if (Regex.IsMatch(NewValue, "^[0-9A-Z]+$") || NewValue.Length == 0)
                {
                    if (NewValue != NewSubdivisionCode)
                    {
                        string OrgCode = PrintListView.Rows[e.RowIndex].Cells[2].Value.ToString();
                        string OrgName = PrintListView.Rows[e.RowIndex].Cells[1].Value.ToString();
                        string SubdivisionCode = NewValue;
                        SaveBagOrg(OrgCode, OrgName, SubdivisionCode);
                    }
                }
                else
                {
                    MessageFrm.NoticeFrmShow("输入字符串不规范，请输入字母或者数字", "", "", false);
                }

            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the layout: a 50-pixel top bar with the two search options and the text box, and
        /// below it a three-row table. The table holds the destination grid (66%), a 50-pixel
        /// caption bar and the result grid (34%). The count column caps typed input at 3
        /// characters.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rB_OrgName = new System.Windows.Forms.RadioButton();
            this.rB_CenterSearch = new System.Windows.Forms.RadioButton();
            this.NameTxt = new CommonUserControl.MyTextBox();
            this.PrintListView = new System.Windows.Forms.DataGridView();
            this.PrintResultView = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UnpackOrgCode_Col2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.Select_Col = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.UnpackOrgName_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UnpackOrgCode_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ThreeCode_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SubdivisionCode_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PrePrintTotal_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PrintListView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PrintResultView)).BeginInit();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(210, 221, 236);
            this.panel1.Controls.Add(this.rB_OrgName);
            this.panel1.Controls.Add(this.rB_CenterSearch);
            this.panel1.Controls.Add(this.NameTxt);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(946, 50);
            this.panel1.TabIndex = 0;
            // 
            // rB_OrgName
            // 
            this.rB_OrgName.AutoSize = true;
            this.rB_OrgName.Location = new System.Drawing.Point(148, 13);
            this.rB_OrgName.Name = "rB_OrgName";
            this.rB_OrgName.Size = new System.Drawing.Size(181, 24);
            this.rB_OrgName.TabIndex = 8;
            this.rB_OrgName.TabStop = true;
            this.rB_OrgName.Text = "按目的地名称或代码查询";
            this.rB_OrgName.UseVisualStyleBackColor = true;
            this.rB_OrgName.CheckedChanged += new System.EventHandler(this.rB_OrgName_CheckedChanged);
            // 
            // rB_CenterSearch
            // 
            this.rB_CenterSearch.AutoSize = true;
            this.rB_CenterSearch.Location = new System.Drawing.Point(17, 13);
            this.rB_CenterSearch.Name = "rB_CenterSearch";
            this.rB_CenterSearch.Size = new System.Drawing.Size(125, 24);
            this.rB_CenterSearch.TabIndex = 7;
            this.rB_CenterSearch.TabStop = true;
            this.rB_CenterSearch.Text = "按中心名称查询";
            this.rB_CenterSearch.UseVisualStyleBackColor = true;
            this.rB_CenterSearch.CheckedChanged += new System.EventHandler(this.rB_CenterSearch_CheckedChanged);
            // 
            // NameTxt
            // 
            this.NameTxt.Location = new System.Drawing.Point(335, 12);
            this.NameTxt.Name = "NameTxt";
            this.NameTxt.PlaceHolderStr = "支持目的地名称/代码查询";
            this.NameTxt.Size = new System.Drawing.Size(196, 26);
            this.NameTxt.TabIndex = 5;
            this.NameTxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NameTxt_KeyPress);
            // 
            // PrintListView
            // 
            this.PrintListView.AllowUserToAddRows = false;
            this.PrintListView.AllowUserToDeleteRows = false;
            this.PrintListView.AllowUserToResizeColumns = false;
            this.PrintListView.AllowUserToResizeRows = false;
            this.PrintListView.BackgroundColor = System.Drawing.Color.White;
            this.PrintListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.PrintListView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.PrintListView.ColumnHeadersHeight = 40;
            this.PrintListView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Select_Col,
            this.UnpackOrgName_Col,
            this.UnpackOrgCode_Col,
            this.ThreeCode_Col,
            this.SubdivisionCode_Col,
            this.PrePrintTotal_Col});
            this.PrintListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PrintListView.Location = new System.Drawing.Point(3, 3);
            this.PrintListView.Name = "PrintListView";
            this.PrintListView.RowHeadersVisible = false;
            this.PrintListView.RowTemplate.Height = 30;
            this.PrintListView.Size = new System.Drawing.Size(940, 347);
            this.PrintListView.TabIndex = 1;
            this.PrintListView.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.PrintListView_CellBeginEdit);
            this.PrintListView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.PrintListView_CellContentClick);
            this.PrintListView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.PrintListView_CellEndEdit);
            this.PrintListView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.PrintListView_DataError);
            this.PrintListView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.PrintListView_EditingControlShowing);
            // 
            // PrintResultView
            // 
            this.PrintResultView.AllowUserToAddRows = false;
            this.PrintResultView.AllowUserToDeleteRows = false;
            this.PrintResultView.AllowUserToResizeColumns = false;
            this.PrintResultView.AllowUserToResizeRows = false;
            this.PrintResultView.BackgroundColor = System.Drawing.Color.White;
            this.PrintResultView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.PrintResultView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.PrintResultView.ColumnHeadersHeight = 40;
            this.PrintResultView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.UnpackOrgCode_Col2,
            this.Column2,
            this.Column4,
            this.Column5,
            this.Column6});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.PrintResultView.DefaultCellStyle = dataGridViewCellStyle3;
            this.PrintResultView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PrintResultView.Location = new System.Drawing.Point(3, 406);
            this.PrintResultView.Name = "PrintResultView";
            this.PrintResultView.ReadOnly = true;
            this.PrintResultView.RowHeadersVisible = false;
            this.PrintResultView.RowTemplate.Height = 30;
            this.PrintResultView.RowTemplate.ReadOnly = true;
            this.PrintResultView.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.PrintResultView.Size = new System.Drawing.Size(940, 176);
            this.PrintResultView.TabIndex = 2;
            // 
            // Column1
            // 
            this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column1.DataPropertyName = "DestOrgName";
            this.Column1.HeaderText = "目的地名称";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // UnpackOrgCode_Col2
            // 
            this.UnpackOrgCode_Col2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.UnpackOrgCode_Col2.DataPropertyName = "DestOrgCode";
            this.UnpackOrgCode_Col2.HeaderText = "目的地代码";
            this.UnpackOrgCode_Col2.Name = "UnpackOrgCode_Col2";
            this.UnpackOrgCode_Col2.ReadOnly = true;
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column2.DataPropertyName = "ThreeCode";
            this.Column2.HeaderText = "三段码";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // Column4
            // 
            this.Column4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column4.DataPropertyName = "PrePrintTotal";
            this.Column4.HeaderText = "预打印数量";
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            // 
            // Column5
            // 
            this.Column5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column5.DataPropertyName = "PrintedCount";
            this.Column5.HeaderText = "已打印数量";
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            // 
            // Column6
            // 
            this.Column6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column6.DataPropertyName = "FailedCount";
            this.Column6.HeaderText = "失败数量";
            this.Column6.Name = "Column6";
            this.Column6.ReadOnly = true;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(210, 221, 236);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 356);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(940, 44);
            this.panel2.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "打印结果";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.PrintResultView, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.PrintListView, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 50);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 66F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 34F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(946, 585);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // Select_Col
            // 
            this.Select_Col.DataPropertyName = "IsSelected";
            this.Select_Col.HeaderText = "选择";
            this.Select_Col.Name = "Select_Col";
            this.Select_Col.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Select_Col.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Select_Col.Width = 70;
            // 
            // UnpackOrgName_Col
            // 
            this.UnpackOrgName_Col.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.UnpackOrgName_Col.DataPropertyName = "OrgName";
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.Black;
            this.UnpackOrgName_Col.DefaultCellStyle = dataGridViewCellStyle4;
            this.UnpackOrgName_Col.FillWeight = 51.46497F;
            this.UnpackOrgName_Col.HeaderText = "目的地名称";
            this.UnpackOrgName_Col.Name = "UnpackOrgName_Col";
            // 
            // UnpackOrgCode_Col
            // 
            this.UnpackOrgCode_Col.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.UnpackOrgCode_Col.DataPropertyName = "OrgCode";
            this.UnpackOrgCode_Col.FillWeight = 49.8828F;
            this.UnpackOrgCode_Col.HeaderText = "目的地代码";
            this.UnpackOrgCode_Col.Name = "UnpackOrgCode_Col";
            this.UnpackOrgCode_Col.ReadOnly = true;
            // 
            // ThreeCode_Col
            // 
            this.ThreeCode_Col.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ThreeCode_Col.DataPropertyName = "MatchCode";
            this.ThreeCode_Col.FillWeight = 61.17763F;
            this.ThreeCode_Col.HeaderText = "三段码";
            this.ThreeCode_Col.Name = "ThreeCode_Col";
            this.ThreeCode_Col.ReadOnly = true;
            // 
            // SubdivisionCode_Col
            // 
            this.SubdivisionCode_Col.DataPropertyName = "SubdivisionCode";
            this.SubdivisionCode_Col.HeaderText = "自定义(分拣标识码)";
            this.SubdivisionCode_Col.Name = "SubdivisionCode_Col";
            this.SubdivisionCode_Col.Width = 150;
            // 
            // PrePrintTotal_Col
            // 
            this.PrePrintTotal_Col.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.PrePrintTotal_Col.DataPropertyName = "PrintCount";
            dataGridViewCellStyle5.NullValue = null;
            this.PrePrintTotal_Col.DefaultCellStyle = dataGridViewCellStyle5;
            this.PrePrintTotal_Col.FillWeight = 39.47461F;
            this.PrePrintTotal_Col.HeaderText = "预打印数量";
            this.PrePrintTotal_Col.MaxInputLength = 3;
            this.PrePrintTotal_Col.Name = "PrePrintTotal_Col";
            // 
            // PackageView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "PackageView";
            this.Size = new System.Drawing.Size(946, 635);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PrintListView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PrintResultView)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Handlers address this grid's cells by index: 0 tick (IsSelected), 1 name, 2 OrgCode, 3
        /// MatchCode, 4 SubdivisionCode, 5 print count. Reordering the columns changes which cell
        /// each handler reads.
        /// </summary>
        private System.Windows.Forms.DataGridView PrintListView;
        private System.Windows.Forms.DataGridView PrintResultView;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private CommonUserControl.MyTextBox NameTxt;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn UnpackOrgCode_Col2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private System.Windows.Forms.RadioButton rB_CenterSearch;
        private System.Windows.Forms.RadioButton rB_OrgName;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Select_Col;
        private System.Windows.Forms.DataGridViewTextBoxColumn UnpackOrgName_Col;
        private System.Windows.Forms.DataGridViewTextBoxColumn UnpackOrgCode_Col;
        private System.Windows.Forms.DataGridViewTextBoxColumn ThreeCode_Col;
        private System.Windows.Forms.DataGridViewTextBoxColumn SubdivisionCode_Col;
        private System.Windows.Forms.DataGridViewTextBoxColumn PrePrintTotal_Col;
    }
}
