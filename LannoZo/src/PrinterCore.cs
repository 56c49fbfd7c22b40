/*
 * Runs the page's print jobs through FastReport templates kept as resources. Two static
 * dictionaries shared by every PrinterCore hold the state: one maps a printer name to its
 * PrinterTask pool and is filled by Init from a WMI printer query, the other maps a batch key to
 * its PrintReqList. PrintMultiple builds a batch, registers it and queues it in the pool of its
 * first valid item's printer; StartPrint, PausePrint and ResumePrint then drive the batch by key.
 * PrintThread prints a batch item by item, reports progress to the page's PrintMultipleItem
 * callback, and on completion starts the batches queued after it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using CefSharp;
using CefSharp.WinForms;
using LannoZo;
using BizEntity.Modles.ViewModel;
using Newtonsoft.Json;
using FastReport;
using System.Data;
using common;
using System.Management;
using LannoZo.Models;
using System.Threading;
using System.IO;

namespace LannoZo
{
    public class PrinterCore : WebCore
    {
        /// <summary>
        /// Maps a printer name to its pool; only printers found when Init ran have an entry.
        /// </summary>
        private static Dictionary<string, PrinterTask> printerRequestPrintList = new Dictionary<string, PrinterTask>();

        /// <summary>
        /// Maps a batch key to its batch. Entries are only added or replaced, never removed, so a
        /// key can still be found after its batch finishes.
        /// </summary>
        private static Dictionary<string, PrintReqList> printRequestPrintList = new Dictionary<string, PrintReqList>();

        /// <summary>
        /// Thread body for one batch. obj must be the PrintReqList; anything else is logged and
        /// ignored.
        /// </summary>
        private void PrintThread(object obj)
        {
            PrintReqList printReqList = obj as PrintReqList;
            if (printReqList == null)
            {
                LogHelper.PrintWriteLog("参数错误，无法打印, 参数: " + obj?.GetType().FullName);
                return;
            }

            var cb = GetJavascriptCallback("PrintMultipleItem");
            // Each report goes to PrintMultipleItem as (batch key, field name, value). The page
            // receives IsRunning first, printedCount after each item, and at the end IsRunning
            // false and IsComplete true.
            cb?.ExecuteAsync(printReqList.Key, "IsRunning", printReqList.IsRunning);

            foreach (PrintReq i in printReqList.List)
            {
                try
                {
                    // Before each item the thread checks IsRunning. When it is false, the thread
                    // reports that value and returns without sending IsComplete and without
                    // starting later batches, leaving the remaining items untouched.
                    if (!printReqList.IsRunning)
                    {
                        cb = GetJavascriptCallback("PrintMultipleItem");
                        cb?.ExecuteAsync(printReqList.Key, "IsRunning", printReqList.IsRunning);
                        return;
                    }

                    // Only items still at result 0 are printed. This loop sets 1 on success and 2
                    // on failure, so a resumed batch does not repeat those items.
                    if (i.PrintResult != 0)
                    {
                        continue;
                    }

                    // The item is printed here rather than through Print, so a template result
                    // other than "OK" or an exception in this block gives a PrintResult of 2.
                    i.PrintResult = PrintByTemplate(ToDataSet(i.data), i.templateName, i.printer) == "OK" ? 1 : 2;
                }
                catch (Exception exception)
                {
                    // i is null for slots PrintMultiple left empty. Reading its PrintResult
                    // throws, no result is set, and the count below still advances.
                    if (i != null)
                    {
                        i.PrintResult = 2;
                    }
                    LogHelper.Error("开启多线程打印异常，函数名【PrintThread】, 参数: " + i?.data + ", " + i?.templateName + ", " + i?.printer, exception);
                }

                // Counts attempts, not successes: failed items and empty slots are included.
                printReqList.PrintedCount += 1;
                cb = GetJavascriptCallback("PrintMultipleItem");
                cb?.ExecuteAsync(printReqList.Key, "printedCount", printReqList.PrintedCount);
            }

            printReqList.IsRunning = false;
            cb = GetJavascriptCallback("PrintMultipleItem");
            cb?.ExecuteAsync(printReqList.Key, "IsRunning", false);
            cb = GetJavascriptCallback("PrintMultipleItem");
            cb?.ExecuteAsync(printReqList.Key, "IsComplete", true);

            // After this batch, StartPrint is called for every key that follows its key across the
            // pool's TaskList, in order. Example: with keys A, B, C and A just finished, the
            // thread calls StartPrint(B) and then StartPrint(C), and each call goes through
            // StartPrint's own busy check.
            PrinterTask pool = FindPrinterTask(printReqList);
            if (pool == null)
            {
                return;
            }

            var found = false;
            foreach (var dict in pool.TaskList)
            {
                foreach (var taskKey in dict.Keys)
                {
                    if (found)
                    {
                        StartPrint(taskKey);
                    }

                    if (taskKey == printReqList.Key)
                    {
                        found = true;
                    }
                }
            }
        }

        /// <summary>
        /// 初始化，填充打印队列池
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public string Init(params object[] values)
        {
            // Builds a fresh PrinterTask for each printer WMI reports, replacing any pool already
            // stored under that name. WMI errors are not caught here.
            var printers = GetAllPrintersList();
            foreach (Printer printer in printers)
            {
                printerRequestPrintList[printer.printName] = new PrinterTask();
            }
            return "ok";
        }

        /// <summary>
        /// 添加打印任务
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public string PrintMultiple(params object[] values)
        {
            object[] list = null;
            // values[0] must be an object[] of item dictionaries holding printData, templatePath
            // and printerName; values[1] is an optional batch key.
            if (values.Length >= 1)
                list = values[0] as object[];

            if (list == null)
            {
                LogHelper.PrintWriteLog(string.Format("参数错误，无法打印, 函数名【PrintMultiple】, 参数: {0}", (object)values));
                return null;
            }

            string key = WebUtils.GetStrValue(values, 1);
            if (string.IsNullOrEmpty(key))
            {
                // When the page sends no key, a 32-digit hex GUID is used and returned as the
                // batch key.
                key = Guid.NewGuid().ToString("N");
            }

            Dictionary<string, PrintReqList> printDictionary = new Dictionary<string, PrintReqList>();
            PrintReqList printReqList = new PrintReqList();
            printReqList.Key = key;
            // The array is sized to the input, so items that are not dictionaries or lack any of
            // the three fields leave null slots at their index.
            printReqList.List = new PrintReq[list.Length];
            for (int i = 0; i < list.Length; i++)
            {
                var tt = list[i] as Dictionary<string, object>;
                if (tt != null)
                {
                    tt.TryGetValue("printData", out var data);
                    tt.TryGetValue("templatePath", out var templateName);
                    tt.TryGetValue("printerName", out var printer);
                    PrintReq printReq = new PrintReq()
                    {
                        data = data?.ToString(),
                        templateName = templateName?.ToString(),
                        printer = printer?.ToString(),
                    };
                    if (string.IsNullOrEmpty(printReq.data) || string.IsNullOrEmpty(printReq.templateName)
                        || string.IsNullOrEmpty(printReq.printer))
                    {
                        continue;
                    }
                    // The first valid item's printer chooses the pool for the whole batch. Later
                    // items still print on their own printer but are queued in this pool.
                    if (string.IsNullOrEmpty(printReqList.PrinterKey))
                    {
                        printReqList.PrinterKey = printReq.printer;
                    }
                    printReqList.List[i] = printReq;
                }
            }

            printReqList.PrintThread = new Thread(PrintThread);
            printDictionary[key] = printReqList;
            // The batch is registered before the printer check, so a batch that returns "no
            // printer" can still be found by key.
            printRequestPrintList[key] = printReqList;

            PrinterTask pool = FindPrinterTask(printReqList);

            if (pool == null)
            {
                LogHelper.PrintWriteLog("未找到打印机, 函数名【PrintMultiple】, 打印机: " + printReqList.PrinterKey);
                return "no printer";
            }

            pool.Add(printDictionary);
            pool.IsRunning();

            // This key identifies the batch for StartPrint, PausePrint and ResumePrint.
            return key;
        }

        /// <summary>
        /// 暂停打印
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public string PausePrint(params object[] values)
        {
            string key = WebUtils.GetStrValue(values, 0);
            if (string.IsNullOrEmpty(key))
            {
                LogHelper.PrintWriteLog(string.Format("参数错误，无法停止打印任务, 函数名【StopPrintTask】, 参数: {0}", (object)values));
                return "找不到打印任务";
            }

            // Returns an empty string once the batch is found. PrintThread checks IsRunning only
            // between items.
            PrintReqList printReqList = FindPrintTask(key);

            if (printReqList != null)
            {
                printReqList.Pause();
                return "";
            }

            return "找不到打印任务";
        }

        /// <summary>
        /// 恢复打印
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public string ResumePrint(params object[] values)
        {
            string key = WebUtils.GetStrValue(values, 0);

            if (string.IsNullOrEmpty(key))
            {
                LogHelper.PrintWriteLog("参数错误，无法恢复打印任务, 函数名【ResumePrint】, 函数名: " + key);
                return "找不到打印任务";
            }

            PrintReqList printReqList = FindPrintTask(key);

            if (printReqList != null)
            {
                // A .NET Thread cannot be started twice, so resuming builds a new Thread. Resuming
                // is refused while the old thread is alive or the printer's pool reports running.
                if (printReqList.PrintThread != null && printReqList.PrintThread.IsAlive)
                {
                    return "打印机正在打印中，请稍后再试";
                }

                PrinterTask task = FindPrinterTask(printReqList);
                if (task != null && task.IsRunning())
                {
                    return "打印机正在打印中，请稍后再试";
                }

                printReqList.PrintThread = new Thread(PrintThread);
                printReqList.Start();
                return "";
            }

            return "找不到打印任务";
        }

        /// <summary>
        /// 开始打印任务
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public string StartPrint(params object[] values)
        {
            string key = WebUtils.GetStrValue(values, 0);

            if (string.IsNullOrEmpty(key))
            {
                LogHelper.PrintWriteLog("参数错误，无法开始打印任务, 函数名【StartPrint】, 函数名: " + key);
                return "no task";
            }

            PrintReqList printReqList = FindPrintTask(key);
            if (printReqList != null)
            {
                // Refused while the batch's pool reports running. A batch with no pool skips this
                // check and is started anyway.
                PrinterTask task = FindPrinterTask(printReqList);
                if (task != null && task.IsRunning())
                {
                    return "打印机正在打印中，请稍后再试";
                }

                printReqList.Start();
                return "";
            }

            return "找不到打印任务";
        }
        private static PrintReqList FindPrintTask(string key)
        {
            printRequestPrintList.TryGetValue(key, out PrintReqList reqList);
            return reqList;
        }
        /// <summary>
        /// Also returns null when Init never registered the batch's printer name.
        /// </summary>
        private static PrinterTask FindPrinterTask(PrintReqList printReqList)
        {
            // A batch that names no printer has no pool.
            if (printReqList.PrinterKey == null)
                return null;
            printerRequestPrintList.TryGetValue(printReqList.PrinterKey, out PrinterTask task);
            return task;
        }
        private static DataSet ToDataSet(string data)
        {
            // data must be a JSON array of flat objects: each object becomes a row and each
            // property a column, in a table named "data".
            var dt = JsonConvert.DeserializeObject<DataTable>(data);
            dt.TableName = "data";
            var ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>
        /// 获取所有打印机列表
        /// </summary>
        /// <returns></returns>
        private List<Printer> GetAllPrintersList()
        {
            //创建ManagementScope对象
            ManagementScope objManagementScope = new ManagementScope(@"\root\cimv2");

            //打开连接 
            objManagementScope.Connect();

            //实例化ObjectQuery对象
            ObjectQuery objObjectQuery = new ObjectQuery("SELECT * FROM Win32_Printer");

            //创建ManagementOBjectSearcher对象
            ManagementObjectSearcher objManagementObjectSearcher = new ManagementObjectSearcher(objObjectQuery);

            List<Printer> result = new List<Printer>();

            //枚举结果
            foreach (ManagementObject objManagementObject in objManagementObjectSearcher.Get())
            {
                Printer printer = new Printer();
                // Name later keys the pool in Init; every WMI property of the printer is copied
                // into the Printer as well.
                printer.printName = objManagementObject["Name"].ToString();
                List<PropertyData> list = new List<PropertyData>();
                foreach (PropertyData data in objManagementObject.Properties)
                {
                    list.Add(data);
                }
                printer.propertyDatas = list;
                result.Add(printer);
            }
            return result;
        }
        public string GetAllPrinters()
        {
            try
            {
                // WMI failures become an empty string here, unlike in Init, which lets them
                // propagate.
                return JsonConvert.SerializeObject(GetAllPrintersList());
            }
            catch (Exception)
            {
                return "";
            }
        }
        public string Print(params object[] values)
        {
            try
            {
                // Prints a single item. The arguments are data, template path and printer. The
                // template's result is ignored, and an empty string is returned either way.
                string data = WebUtils.GetStrValue(values, 0);

                string templateName = WebUtils.GetStrValue(values, 1);

                string printer = WebUtils.GetStrValue(values, 2);

                PrintByTemplate(ToDataSet(data), templateName, printer);

                return "";
            }
            catch (Exception ex)
            {
                LogHelper.Error("print error", ex);
                return "";
            }
        }
        //是否存在纸张 选项
        public bool HasPaperSizeOption()
        {
            // This and the next three feature checks always return true.
            return true;
        }

        public bool HasThreeCodeSearch()
        {
            return true;
        }

        public bool HasNewCreatePackageRule()//新增验证开关
        {
            return true;
        }

        /// <summary>
        /// 是否是恒孔的
        /// </summary>
        /// <returns></returns>
        public bool HasHKPackageRule()
        {
            return true;
        }

        public string PrintByTemplate(DataSet ds, string templateName, string printer)
        {
            // templateName is appended to the working directory, but only the file name without
            // extension is used below, as the resource key.
            var path = Environment.CurrentDirectory + templateName;
            Report Reportobj = new Report();
            // Names without the New suffix are redirected to their New variant. Each test reads
            // the unchanged path, so a later rule overwrites an earlier one. Example: for
            // ...InboundVirtualPacketLabelNormal.frx the first rule yields ...LabelNewNormal, and
            // the second then replaces that with ...LabelNormalNew.
            if (path.Contains("InboundVirtualPacketLabel") && !path.Contains("InboundVirtualPacketLabelNew"))
            {
                templateName = path.Replace("InboundVirtualPacketLabel", "InboundVirtualPacketLabelNew");
            }
            if (path.Contains("InboundVirtualPacketLabelNormal") && !path.Contains("InboundVirtualPacketLabelNormalNew"))
            {
                templateName = path.Replace("InboundVirtualPacketLabelNormal", "InboundVirtualPacketLabelNormalNew");
            }
            if (path.Contains("LatticeNoPrint") && !path.Contains("LatticeNoPrintNew"))
            {
                templateName = path.Replace("LatticeNoPrint", "LatticeNoPrintNew");
            }
            var buffer = GetTemplateResourceContent(Path.GetFileNameWithoutExtension(templateName));
            // A missing template returns a message other than "OK", which PrintThread records as
            // result 2.
            if (buffer == null)
            {
                LogHelper.PrintWriteLog("打印队列模块=》模板" + templateName + "不存在");
                return "模板不存在";
            }
            try
            {
                
                // FastReport's report settings are global, so the handlers are attached for each
                // call and removed in finally; otherwise they would pile up across calls.
                FastReport.Utils.Config.ReportSettings.StartProgress += ReportSettings_StartProgress;  //开始打印时触发
                FastReport.Utils.Config.ReportSettings.Progress += ReportSettings_Progress;   //打印出来时持续触  
                FastReport.Utils.Config.ReportSettings.FinishProgress += ReportSettings_FinishProgress;

                using (MemoryStream memStream = new MemoryStream(buffer))
                {
                    Reportobj.Load(memStream);
                }

                LogHelper.PrintWriteLog("打印队列模块=》复制并且FastReport加载成功");
                #region 填充数据，打印
                Reportobj.PrintSettings.Printer = printer;
                Reportobj.PrintSettings.PageRange = PageRange.All;
                Reportobj.PrintSettings.PageNumbers = "";
                // Each data band is bound to the data source whose name matches the band's name,
                // and that source is enabled.
                Reportobj.RegisterData(ds);
                foreach (FastReport.Base b in Reportobj.AllObjects)
                {
                    if (b is FastReport.DataBand)
                    {
                        (b as FastReport.DataBand).DataSource = Reportobj.GetDataSource(b.Name);
                        Reportobj.GetDataSource(b.Name).Enabled = true;
                    }
                }
                // With no dialog, printing runs unattended on the named printer.
                Reportobj.PrintSettings.ShowDialog = false;
                var waybillNo = GetWayBillNo(ds);
                LogHelper.PrintWriteLog("打印队列模块=》向模板中填充数据成功，开始打印" + waybillNo);
                // If Prepare returns false, nothing is printed, yet the method still returns "OK"
                // below.
                if (Reportobj.Prepare())
                {
                    // More than one prepared page is only logged; all pages still print.
                    if (Reportobj.PreparedPages?.Count > 1)
                    {
                        LogHelper.PrintWriteLog($"打印队列模块=》打印页数重复{Reportobj.PreparedPages.Count}");
                    }

                    Reportobj.PrintPrepared();

                    LogHelper.PrintWriteLog("打印队列模块=》向模板中填充数据成功，开始完成" + waybillNo);

                }

                try
                {
                    LogHelper.PrintWriteLog("打印队列模块=》打印结束" + JsonConvert.SerializeObject(ds));
                }
                catch (Exception e)
                {
                    LogHelper.PrintWriteLog("打印队列模块=》向模板中填充数据成功，打印异常" + e.ToString());
                }

                #endregion

                return "OK";
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog("打印队列模块=》打印过程中出现异常：" + ex);
                // Any exception returns its message instead of "OK", which PrintThread counts as a
                // failure.
                return ex.Message;
            }
            finally
            {
                FastReport.Utils.Config.ReportSettings.StartProgress -= ReportSettings_StartProgress;  //开始打印时触发
                FastReport.Utils.Config.ReportSettings.Progress -= ReportSettings_Progress;   //打印出来时持续触  
                FastReport.Utils.Config.ReportSettings.FinishProgress -= ReportSettings_FinishProgress;
                Reportobj.Dispose();
            }
        }

        private void ReportSettings_FinishProgress(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Logs only the "Printing page" progress messages from the second page onward.
        /// </summary>
        private void ReportSettings_Progress(object sender, FastReport.ProgressEventArgs e)
        {
            if ((e.Message?.Contains("Printing page") ?? false)
                && e.Progress > 1)
            {
                var report = sender as Report;
                var temp = report != null ? report.PrintSettings.Copies.ToString() : string.Empty;
                LogHelper.PrintWriteLog($"打印队列模块=》进度打印页数{e.Progress}{temp}");
            }
        }

        private void ReportSettings_StartProgress(object sender, EventArgs e)
        {
        }

        private string GetWayBillNo(DataSet ds)
        {
            try
            {
                // The waybill number is used only in log lines. A missing table, row or column
                // gives an empty string.
                return ds.Tables[0].Rows[0]["WayBillNo"].ToString();
            }
            catch(Exception ex)
            {
                LogHelper.PrintWriteLog(ex.ToString());
                return string.Empty;
            }
        }
        /// <summary>
        /// 根据资源文件名字获得打印模板
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static byte[] GetTemplateResourceContent(string name)
        {
            try
            {
                // Returns null when no resource has that name. A resource that is not a byte array
                // throws on the cast and also yields null.
                return (byte[])LannoZo.Properties.Resources.ResourceManager.GetObject(name, Properties.Resources.Culture);
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog("打印队列模块=》获取打印模板资源文件失败：" + ex);
                return null;
            }
        }
    }
}
