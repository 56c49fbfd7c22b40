/*
 * Prints inbound virtual bag labels for destination organisations selected in an embedded browser
 * page, and reports progress and history back to that page through registered JavaScript
 * callbacks. The public methods are thin entry points for the page: they look up organisations,
 * save a bag organisation's subdivision code, and submit a print list. A submitted list is
 * validated and copied into the shared items list, then a background task runs the print pass.
 * That pass requests bag numbers from the server, matches each response to an item, and prints one
 * label per number. Each label is recorded in the local database and folded into the cumulative
 * printed-items list that is pushed back to the page.
 */
using FastReport;
using HttpTransport;
using HttpTransport.DataService;
using Newtonsoft.Json;
using PostSharp.Aspects;
using PostSharp.Extensibility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using NORRAREL.Automation.DAL;
using NORRAREL.Automation.Model.HttpModel;
using NorrarelControl;
using LannoZo;

namespace InboundVirtualPacketPrint
{
    /// <summary>
    /// Holds the state shared by all print passes: the pending items, the busy flag, the registered
    /// callbacks and the running printed-items history.
    /// </summary>
    public class InboundVirtualPacketPrintCore
    {
        /// <summary>
        /// Read only when a destination lookup is made with a null center code, to supply the
        /// logged-in organisation's code.
        /// </summary>
        public LoginData_Return loginData_Return;
        /// <summary>
        /// Holds the two page callbacks under the keys PrintedCountCallback and
        /// PrintedDataCallback; each send uses a null-conditional call, so a send with no callback
        /// stored does nothing.
        /// </summary>
        CallbackDictionary callbackdic;
        /// <summary>
        /// Guards the print pass against being started again while a pass is still running; it is
        /// cleared on every exit of that pass.
        /// </summary>
        public bool IsPainting = false;
        /// <summary>
        /// Filled by a submission and read by the print pass; each new submission clears it first,
        /// so it only ever holds the latest list.
        /// </summary>
        List<GetOrgInfoResponse> items = new List<GetOrgInfoResponse>();
        /// <summary>
        /// Cumulative history of printed destinations shown on the page; new destinations are
        /// inserted at position 0, so the newest appear first.
        /// </summary>
        BindingList<Models.HBPrintedItemVm> hBPrintedItems;
        /// <summary>
        /// Sets the history through its property setter, so GetPrintedItems and the field refer to
        /// the same list from the start.
        /// </summary>
        public InboundVirtualPacketPrintCore()
        {
            callbackdic = new CallbackDictionary();
            HBPrintedItems = new BindingList<Models.HBPrintedItemVm>();
        }

        /// <summary>
        /// Registers the page function that receives progress updates as PrintCountModel objects
        /// (current label, total, loading flag, title).
        /// </summary>
        public void regist_PrintedCountCallback(CefSharp.IJavascriptCallback callback)
        {
            //暂时用于刷新打印次数，用json字符串返回打印次数
            SetPrintedCountCallback(callback);
        }
        /// <summary>
        /// Registers the page function that receives the whole printed-items history after each
        /// label, whether it printed or failed.
        /// </summary>
        public void regist_PrintedDataCallback(CefSharp.IJavascriptCallback callback)
        {
            //暂时用于刷新已打印的列表，用json字符串返回打印列表
            SetPrintedDataCallback(callback);
        }

        /// <summary>
        /// 获取网点信息
        /// </summary>
        /// <param name="CenCode">中心代码</param>
        /// <param name="OrgCode">网点代码</param>
        /// <returns></returns>
        public string GetOrgInfo(string CenCode, string OrgCode)
        {
            // Returns the server response serialized as JSON, or the literal "[]" when there is
            // nothing to query.
            return QueryOrgInfo(CenCode, OrgCode);
        }

        /// <summary>
        /// 提交打印
        /// </summary>
        /// <param name="printlist">打印网点列表</param>
        public void SubmitPrint(List<object> printlist)
        {
            // Each element of the list must be a Dictionary<string, object> carrying countNum,
            // orgCode, matchCode, orgName, subdivisionCode and printKeyWord.
            SubmitPrintItems(printlist);
        }

        /// <summary>
        /// 保存科室代码信息
        /// </summary>
        /// <param name="OrgCode"></param>
        /// <param name="OrgName"></param>
        /// <param name="SubdivisionCode"></param>
        public void SaveBagOrg(string OrgCode, string OrgName, string SubdivisionCode)
        {
            SaveBagOrgInfo(OrgCode, OrgName, SubdivisionCode);
        }


        /// <summary>
        /// Runs on the background task started by a submission and prints whatever is in the shared
        /// items list.
        /// </summary>
        public void OnPrint()
        {
            PrintSelectedItems();
        }

        #region 属性

        /// <summary>
        /// Wraps the field through GetPrintedItems and SetPrintedItems, so reads through the
        /// property and direct field reads see the same list.
        /// </summary>
        private BindingList<Models.HBPrintedItemVm> HBPrintedItems { get => GetPrintedItems(); set => SetPrintedItems(value); }
        #endregion

        #region 虚拟包签打印


        /// <summary>
        /// Prints every bag number already attached to the item's HbNoList; the item must have that
        /// list filled by the print pass first.
        /// </summary>
        void PrintItem(GetOrgInfoResponse item)
        {
            PrintOrgLabels(item);
        }

        /// <summary>
        /// Forwards a progress update to the page; index is 1-based, so the third of ten labels
        /// arrives as 3 of 10.
        /// </summary>
        void PrintResultCallback(int index, int totalCount, bool loadingEnable, string title)
        {
            NotifyPrintCount(index, totalCount, loadingEnable, title);
        }

        #endregion
        #region 实现

        /// <summary>
        /// Replaces any earlier callback stored under this key, so only the most recent
        /// registration is kept.
        /// </summary>
        void SetPrintedCountCallback(CefSharp.IJavascriptCallback callback)
        {
            callbackdic["PrintedCountCallback"] = callback;
        }
        void SetPrintedDataCallback(CefSharp.IJavascriptCallback callback)
        {
            callbackdic["PrintedDataCallback"] = callback;
        }
        /// <summary>
        /// Builds a destination query from the center and organisation codes and returns the server
        /// reply as JSON.
        /// </summary>
        string QueryOrgInfo(string CenCode, string OrgCode)
        {
            //查询目的地信息方式
            if (CenCode == null)
            {
                CenCode = loginData_Return.orgCode;
                OrgCode = "";
            }
            // Both codes empty, including the case where the login code itself is empty, asks the
            // user for a destination and returns an empty JSON array without calling the server.
            if ("" == CenCode && "" == OrgCode)
            {
                MessageFrm.NoticeFrmShow("请输入目的地名称或代码", "", "", false, null);
                return "[]";
            }
            // The query value is left empty, so the lookup is driven only by the two codes in
            // extend1 and extend2.
            BaseRequest<GetOrgInfoRequest> paramModel = new BaseRequest<GetOrgInfoRequest>
            {
                devMac = Global.GlobalConfig.LocalMac,
                devType = "0",
                body = new GetOrgInfoRequest
                {
                    queryValue = "",//目的地名称
                    queryType = "5",//目的地代码
                    viewType = "1",//行政区划方式查询
                    extend1 = CenCode,
                    extend2 = OrgCode,
                    extend3 = ""
                }
            };
            var response = (new HttpFacade()).GetOrgInfo(paramModel);
            return JsonConvert.SerializeObject(response);
        }

        /// <summary>
        /// Validates the whole list before touching the items list, so one bad entry rejects the
        /// entire submission and leaves earlier state intact.
        /// </summary>
        void SubmitPrintItems(List<object> printlist)
        {
            if (printlist == null || printlist.Count() < 1)
            {
                MessageFrm.NoticeFrmShow("请重新选择打印项，或者重新输入数量", "", "", false, null);
                return;
            }

            // Clearing happens only after the empty-list check, so an empty submission keeps the
            // previous items.
            items.Clear();

            int totalCount = 0;
            int itemTotal = 0;
            // The cast to Dictionary<string, object> happens in the foreach, outside the try, so
            // an element of another type throws to the caller.
            foreach (Dictionary<string, object> item in printlist)
            {
                // A missing countNum key or non-numeric text lands in the catch, shows an input
                // error and rejects the whole list.
                try
                {
                    itemTotal = int.Parse(item["countNum"].ToString());
                }
                catch (Exception)
                {
                    MessageFrm.NoticeFrmShow("输入数据有误，请重新输入数量", "", "", false, null);
                    return;
                }
                // Per-item and total limits: items of 400, 400 and 300 give 1100 and pass; one
                // item of 501 fails here; twenty-five items of 500 give 12500 and fail the total
                // check below.
                if (itemTotal > 500)
                {
                    MessageFrm.NoticeFrmShow("单项的打印数量超过500张，请重新输入数量", "", "", false, null);
                    return;
                }
                totalCount += itemTotal;
            }
            if (totalCount > 10000)
            {
                MessageFrm.NoticeFrmShow("打印的总数超过10000张，请重新输入需要打印的数量", "", "", false, null);
                return;
            }
            // Counts are parsed again without a try because the first loop has already proved
            // every countNum parses.
            foreach (Dictionary<string, object> item in printlist)
            {
                itemTotal = int.Parse(item["countNum"].ToString());
                // Every copied item is marked selected; absent text fields become empty strings,
                // although a missing key would throw.
                items.Add(new GetOrgInfoResponse()
                {
                    IsSelected = true,
                    PrintCount = itemTotal,
                    OrgCode = item["orgCode"] == null ? "" : item["orgCode"].ToString(),
                    MatchCode = item["matchCode"] == null ? "" : item["matchCode"].ToString(),
                    OrgName = item["orgName"] == null ? "" : item["orgName"].ToString(),
                    SubdivisionCode = item["subdivisionCode"] == null ? "" : item["subdivisionCode"].ToString(),
                    PrintKeyWord = item["printKeyWord"] == null ? "" : item["printKeyWord"].ToString()
                });
            }
            // Printing runs on a background task so the page call returns at once; progress and
            // results reach the page only through the callbacks.
            if (items.Count() > 0)
                Task.Factory.StartNew(() => { common.LogHelper.PrintWriteLog("进港虚拟包签打印开始"); OnPrint(); });
        }

        /// <summary>
        /// Saves a subdivision code for one bag organisation on the server; failures are reported,
        /// not thrown.
        /// </summary>
        void SaveBagOrgInfo(string OrgCode, string OrgName, string SubdivisionCode)
        {
            try
            {
                // Null or empty codes are accepted; anything else must be uppercase letters or
                // digits only, so "A12" passes while "a12" or "A-1" is rejected.
                if (SubdivisionCode != null && SubdivisionCode.Length > 0 && !Regex.IsMatch(SubdivisionCode, "^[0-9A-Z]+$"))
                {
                    MessageFrm.NoticeFrmShow("输入字符串不规范，请输入字母或者数字", "", "", false, null);
                    return;
                }
                common.LogHelper.PrintWriteLog("虚拟包签开始进行保存");
                // The body is a list, but only one organisation is ever added to it here.
                BaseRequest<List<SaveBagOrgRequest>> paramModel = new BaseRequest<List<SaveBagOrgRequest>>
                {
                    devMac = Global.GlobalConfig.LocalMac,
                    devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                    body = new List<SaveBagOrgRequest>()
                };
                paramModel.body.Add(new SaveBagOrgRequest()
                {
                    orgCode = OrgCode,
                    orgName = OrgName,
                    extend1 = SubdivisionCode,
                    extend2 = "",
                    extend3 = ""
                });
                common.LogHelper.PrintWriteLog("虚拟保包签保存:OrgCode:" + OrgCode + ",OrgName:" + OrgName + ",SubdivisionCode:" + SubdivisionCode);
                var response = (new HttpFacade()).SaveBagOrg(paramModel);
                // Only a response code of "000" counts as success; any other code is logged and
                // shown to the user with the server message.
                if (response.respcode != "000")
                {
                    common.LogHelper.PrintWriteLog("保存虚拟包签组织与代码出现异常,错误原因是：" + response.respMessage);
                    MessageFrm.NoticeFrmShow("保存虚拟包签组织与代码出现异常,错误原因是：" + response.respMessage, "", "", false, null);
                    return;
                }
                else
                {
                    common.LogHelper.PrintWriteLog("保存虚拟包签组织与代码成功");
                }
                return;
            }
            catch (System.Exception ex)
            {
                // Exceptions, including transport failures, are only logged, so the user sees no
                // message in that case.
                common.LogHelper.PrintWriteLog("保存虚拟包签组织与代码出现异常" + ex.Message);
            }
        }

        /// <summary>
        /// Requests bag numbers for the selected items in one server call and prints each returned
        /// list in turn.
        /// </summary>
        void PrintSelectedItems()
        {
            if (IsPainting)
            {
                MessageFrm.NoticeFrmShow("虚拟包签正在打印中，请勿重复打印", "", "", false, null);
                return;
            }
            try
            {
                IsPainting = true;
                if (items == null) return;
                // At least one selected item must have a positive count; otherwise the user is
                // asked to select items or enter quantities.
                if (items.Any(f => f.IsSelected && f.PrintCount > 0))
                {
                    List<Models.HBPrintRequest> inboundDatasList = new List<Models.HBPrintRequest>();
                    // Any selected item outside 1 to 500, including 0, aborts the whole pass
                    // before the server is called, so nothing is printed.
                    foreach (var data in items.Where(f => f.IsSelected))
                    {
                        if (data.PrintCount > 0 && data.PrintCount <= 500)
                        {
                            // One request entry per item: the organisation code, the count, and
                            // the logged-in user's code and name.
                            inboundDatasList.Add(new Models.HBPrintRequest() { CreateUserCode = Global.GlobalConfig.LoginInfoData.userCode, CreateUserName = Global.GlobalConfig.LoginInfoData.userName, Num = data.PrintCount, OrgCode = data.OrgCode });
                        }
                        else
                        {
                            MessageFrm.NoticeFrmShow("打印的数量小于0，或者大于500", "", "", false, null);
                            inboundDatasList = new List<Models.HBPrintRequest>();
                            return;
                        }
                    }

                    var path = "/Norrarel_BusiGateway/newPrint/HbPrint";
                    var result = HttpHelp.Post<HttpApiResponse<Models.HBPrintResponse[]>>(HttpHelp.ServerHttpClient, path, inboundDatasList);
                    // Printing proceeds only when the code is "000" and the data array has at
                    // least one entry; any other reply ends the pass silently.
                    if (result?.Respcode == "000" && result != null && result.Data?.Any() == true)
                    {
                        HashSet<GetOrgInfoResponse> matchedItems = new HashSet<GetOrgInfoResponse>();
                        foreach (Models.HBPrintResponse response in result.Data)
                        {
                            // Responses are matched to items by OrgCode in request order, so when
                            // two items share an OrgCode each one receives its own list.
                            GetOrgInfoResponse item = items.Where(f => f.IsSelected && f.OrgCode == response.OrgCode && !matchedItems.Contains(f)).FirstOrDefault();
                            // A response whose OrgCode matches no remaining selected item is
                            // skipped.
                            if (item != null)
                            {
                                matchedItems.Add(item);
                                item.HbNoList = response.HbNoList;
                                PrintItem(item);
                                System.Threading.Thread.Sleep(1);
                            }
                        }
                    }
                }
                else
                {
                    MessageFrm.NoticeFrmShow("请先选择需要打印的项，或者输入预打印\r\n的数量", "", "", false, null);
                }
                // Cleared here as well as in catch and finally, so a later submission can start a
                // new pass whatever way this one ends.
                IsPainting = false;
            }
            catch (Exception ex)
            {
                common.LogHelper.PrintWriteLog("虚拟包签打印方法Onpaint出现异常" + ex.Message);
                IsPainting = false;
            }
            finally
            {
                IsPainting = false;
            }

        }

        /// <summary>
        /// Plain accessor for the history field behind the HBPrintedItems property.
        /// </summary>
        BindingList<Models.HBPrintedItemVm> GetPrintedItems()
        {
            return this.hBPrintedItems;
        }
        void SetPrintedItems(BindingList<Models.HBPrintedItemVm> value)
        {
            this.hBPrintedItems = value;
        }

        /// <summary>
        /// Prints one label per bag number of an item, updating progress, the database and the
        /// history after each one.
        /// </summary>
        void PrintOrgLabels(GetOrgInfoResponse item)
        {
            // Holds the last loop index outside the loop so the final and error progress messages
            // can report how far the loop got.
            int _index = 0;

            try
            {
                // An empty bag-number list returns before any progress message, so the page gets
                // no completion update for such an item.
                if (item.HbNoList.Count == 0)
                    return;
                common.LogHelper.PrintWriteLog("虚拟包签打印" + Global.GlobalConfig.LoginInfoData.orgName + "打印开始：" + string.Format("共有{0}张,", item.HbNoList.Count) + "SubdivisionCode:" + item.SubdivisionCode);
                for (int index = 0; index < item.HbNoList.Count; index++)
                {
                    _index = index;
                    // The progress update is sent on its own task so the print loop does not wait
                    // on the browser.
                    Task.Run(() => { PrintResultCallback(_index + 1, item.HbNoList.Count, true, "打印中"); });

                    DataTable outboundData = null;
                    DataRow dr = null;
                    Report report = null;
                    MemoryStream pMemoryStream = null;
                    String frxFile = "";
                    DataSet ds = null;
                    string printerName = null;
                    try
                    {
                        // A bag number the local database already records as printed is logged as
                        // a duplicate and skipped, so it is never printed twice.
                        if (ExpWayBillCheckDAL.IsBagNoPrinted(item.HbNoList[index]))
                        {
                            string billno = item.HbNoList[index];
                            string time = DateTime.Now.ToString();
                            ExpWayBillCheckDAL.InsertBagPrintDetail(billno, time, 1, 2, string.Format("虚拟包签号码出现重复"));
                            common.LogHelper.PrintWriteLog(string.Format("虚拟包签打印第{0}张发现重复：", index + 1) + "WayBillNo：" + item.HbNoList[index] + ",已经跳过打印");
                            continue;
                        }
                        common.LogHelper.PrintWriteLog(string.Format("虚拟包签开始打印第{0}张：", index + 1) + "SrcOrgCode：" + Global.GlobalConfig.LoginInfoData.orgName + "  PrintTime：" + DateTime.Now.ToString("yyyy-MM-dd") + "  WayBillNo：" + item.HbNoList[index] + "  PackageName：" + item.MatchCode + "  PrintKeyWord：" + item.PrintKeyWord + "  UnpackOrgName：" + item.OrgName + "  UnpackOrgCode：" + item.OrgCode + "SubdivisionCode：" + item.SubdivisionCode);
                        // The single-row table is named data and registered through a DataSet, so
                        // the template sees it under that name with these column names.
                        outboundData = new DataTable() { TableName = "data" };
                        outboundData.Columns.Add("SrcOrgCode", typeof(string));
                        outboundData.Columns.Add("PrintTime", typeof(string));
                        outboundData.Columns.Add("WayBillNo", typeof(string));
                        outboundData.Columns.Add("PackageName", typeof(string));
                        outboundData.Columns.Add("UnpackOrgName", typeof(string));
                        outboundData.Columns.Add("UnpackOrgCode", typeof(string));
                        outboundData.Columns.Add("SubdivisionCode", typeof(string));
                        // A non-blank print keyword, trimmed, replaces the organisation name on
                        // the label: "  East  " prints as "East", while an empty keyword prints
                        // OrgName.
                        var unpackOrgName = item.PrintKeyWord.Trim() == "" ? item.OrgName : item.PrintKeyWord.Trim();
                        dr = outboundData.NewRow();
                        dr["SrcOrgCode"] = Global.GlobalConfig.LoginInfoData.orgName ?? "";

                        dr["PrintTime"] = DateTime.Now.ToString("yyyy-MM-dd") ?? "";
                        dr["WayBillNo"] = item.HbNoList[index] ?? "";
                        dr["PackageName"] = item.MatchCode ?? "";
                        dr["UnpackOrgName"] = unpackOrgName ?? "";
                        dr["UnpackOrgCode"] = item.OrgCode ?? "";
                        dr["SubdivisionCode"] = item.SubdivisionCode ?? "";
                        outboundData.Rows.Add(dr);


                        report = new FastReport.Report();
                        pMemoryStream = null;
                        frxFile = "";
                        // Items without a subdivision code use the Normal template; items with one
                        // use the template that carries the subdivision field.
                        if (item.SubdivisionCode == null || item.SubdivisionCode.Length < 1)
                        {
                            frxFile = "PrintTemplate\\InboundVirtualPacketLabelNormal.frx";
                            // A template file on disk takes priority; otherwise the embedded copy
                            // is loaded and written out so later labels find the file.
                            if (File.Exists(frxFile))
                            {
                                report.Load(frxFile);
                            }
                            else
                            {
                                pMemoryStream = new MemoryStream(Properties.Resources.InboundVirtualPacketLabelNormal);
                                // If that write fails, the embedded copy is still used for this label.
                                try
                                {
                                    File.WriteAllBytes(frxFile, Properties.Resources.InboundVirtualPacketLabelNormal);
                                }
                                catch (Exception writeEx) when (writeEx is IOException || writeEx is UnauthorizedAccessException)
                                {
                                    common.LogHelper.PrintWriteLog(string.Format("打印出错：{0}", writeEx));
                                }
                                report.Load(pMemoryStream);
                            }
                        }
                        else
                        {
                            frxFile = "PrintTemplate\\InboundVirtualPacketLabel.frx";
                            if (File.Exists(frxFile))
                            {
                                report.Load(frxFile);
                            }
                            else
                            {
                                pMemoryStream = new MemoryStream(Properties.Resources.InboundVirtualPacketLabel);
                                try
                                {
                                    File.WriteAllBytes(frxFile, Properties.Resources.InboundVirtualPacketLabel);
                                }
                                catch (Exception writeEx) when (writeEx is IOException || writeEx is UnauthorizedAccessException)
                                {
                                    common.LogHelper.PrintWriteLog(string.Format("打印出错：{0}", writeEx));
                                }
                                report.Load(pMemoryStream);
                            }
                        }

                        ds = new DataSet();
                        ds.Tables.Add(outboundData);

                        // A new PrintDocument reports the system default printer, so labels go to
                        // whatever printer is the default at that moment.
                        printerName = new System.Drawing.Printing.PrintDocument().PrinterSettings.PrinterName;
                        report.PrintSettings.Printer = printerName;
                        // Only page 2 of the loaded template is printed, so each label prints just
                        // that page.
                        report.PrintSettings.PageRange = FastReport.PageRange.PageNumbers;
                        report.PrintSettings.PageNumbers = "2";
                        report.RegisterData(ds);
                        report.Print();
                        report.Dispose();
                        outboundData.Dispose();
                        ds.Dispose();
                        pMemoryStream?.Dispose();

                        // An existing history row is reused only when all six fields match;
                        // otherwise a new row is started for this destination.
                        var hbPrintedItem = HBPrintedItems.Where(f => f.DestOrgName == item.OrgName && f.DestOrgCode == item.OrgCode && f.ThreeCode == item.MatchCode && f.CenCode == item.CenCode && f.PrintKeyWord == item.PrintKeyWord && f.SubdivisionCode == item.SubdivisionCode).FirstOrDefault();
                        if (hbPrintedItem != null)
                        {
                            // The item's label count is added to the planned total only when the
                            // current index is 0, so one pass adds it at most once.
                            if (_index == 0)
                            {
                                hbPrintedItem.PrePrintTotal += item.HbNoList.Count;
                            }
                            hbPrintedItem.PrintedCount += 1;
                        }
                        else
                        {
                            // A new row starts with the item's requested count as its planned
                            // total and one printed label.
                            Models.HBPrintedItemVm hBPrintedItem = new Models.HBPrintedItemVm()
                            {
                                DestOrgName = item.OrgName,
                                DestOrgCode = item.OrgCode,
                                FailedCount = 0,
                                CenCode = item.CenCode,
                                CenName = item.CenName,
                                PrePrintTotal = item.PrintCount,
                                PrintedCount = 1,
                                ThreeCode = item.MatchCode,
                                SubdivisionCode = item.SubdivisionCode,
                                PrintKeyWord = item.PrintKeyWord
                            };
                            this.HBPrintedItems.Insert(0, hBPrintedItem);
                        }

                        // The success record uses the same form as the duplicate and failure
                        // records and differs from them only in the fourth argument.
                        ExpWayBillCheckDAL.InsertBagPrintDetail(item.HbNoList[index], DateTime.Now.ToString(), 1, 1, string.Format("虚拟包签打印成功"));
                        common.LogHelper.PrintWriteLog(string.Format("虚拟包签打印第{0}张打印结束：", index + 1) + "WayBillNo：" + item.HbNoList[index]);
                    }
                    catch (Exception ex)
                    {
                        // A failed label is recorded with the full exception text and counted as
                        // failed, and the loop continues with the next bag number.
                        ExpWayBillCheckDAL.InsertBagPrintDetail(item.HbNoList[index], DateTime.Now.ToString(), 1, 2, ex.ToString());
                        common.LogHelper.PrintWriteLog(string.Format("打印出错：{0}", ex));
                        // The failure path looks up the history row by name, code, three-code and
                        // center code only, without the keyword or subdivision.
                        var hbPrintedItem = HBPrintedItems.Where(f => f.DestOrgName == item.OrgName && f.DestOrgCode == item.OrgCode && f.ThreeCode == item.MatchCode && f.CenCode == item.CenCode).FirstOrDefault();
                        if (hbPrintedItem != null)
                        {
                            if (_index == 0)
                            {
                                hbPrintedItem.PrePrintTotal += item.HbNoList.Count;
                            }
                            hbPrintedItem.FailedCount = hbPrintedItem.FailedCount + 1;
                        }
                        else
                        {
                            Models.HBPrintedItemVm hBPrintedItem = new Models.HBPrintedItemVm()
                            {
                                DestOrgName = item.OrgName,
                                DestOrgCode = item.OrgCode,
                                FailedCount = 1,
                                CenCode = item.CenCode,
                                CenName = item.CenName,
                                PrePrintTotal = item.PrintCount,
                                PrintedCount = 0,
                                ThreeCode = item.MatchCode,
                                SubdivisionCode = item.SubdivisionCode,
                                PrintKeyWord = item.PrintKeyWord
                            };
                            this.HBPrintedItems.Insert(0, hBPrintedItem);
                        }
                    }
                    // After every label, printed or failed, the whole history is pushed to the
                    // page; duplicates skip this push through the continue above.
                    System.Threading.Thread.Sleep(10);
                    callbackdic["PrintedDataCallback"]?.ExecuteAsync(hBPrintedItems);
                }
                // The final update turns the page's loading indicator off and reports the last
                // index reached out of the list size.
                Task.Run(() => { PrintResultCallback(_index + 1, item.HbNoList.Count, false, "打印完成"); });
                common.LogHelper.PrintWriteLog("虚拟包签打印" + Global.GlobalConfig.LoginInfoData.orgName + "打印结束");
            }
            catch (Exception ex)
            {
                // An exception outside the per-label handling leaves the loading indicator on and
                // sends an error title with the last index reached.
                Task.Run(() => { PrintResultCallback(_index + 1, item.HbNoList.Count, true, "打印异常"); });
                common.LogHelper.PrintWriteLog(string.Format("打印出错：{0}", ex));
            }
        }


        /// <summary>
        /// Wraps the progress values in a PrintCountModel and passes that object to the page
        /// callback.
        /// </summary>
        void NotifyPrintCount(int index, int totalCount, bool loadingEnable, string title)
        {
            PrintCountModel result = new PrintCountModel()
            {
                printedCount = index,
                totalCount = totalCount,
                loadingEnable = loadingEnable,
                title = title
            };
            callbackdic["PrintedCountCallback"]?.ExecuteAsync(result);
        }

        #endregion

    }
}
