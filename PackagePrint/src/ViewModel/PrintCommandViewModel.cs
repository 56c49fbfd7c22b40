/*
 * Drives package-label printing: it builds a list of templates from the business types that
 * PrintManagementService returns, then runs a print job on a background task. Print checks an
 * optional BeforePrint hook, the selected template and the isPrinting flag before it starts
 * DoPrint. DoPrint collects the selected packages into the parent's PrintResults and checks the
 * totals. It then asks PackagePrintService for label numbers and prints each one through
 * PrintTaskQueue, using a DataTable that PrintOne builds. PrintCallback moves the counters forward
 * on the dialog view model and in PrintResults, and Load makes this instance the shared Default so
 * that package-type changes in PackageView rebuild its template list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using HttpTransport.DataService;

using Global;
using common;
using PackagePrint.View;
using HttpTransport;
using System.ComponentModel;
using System.Windows.Forms;
using Newtonsoft.Json;
using Unity;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Drawing.Printing;
using CommonUserControl;
using System.IO;
using MvvmExtension;

namespace PackagePrint.ViewModel
{
    public class PrintCommandViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for Default; Load overwrites it with the loaded instance, so the static
        /// PackageTypeChange handler reaches that instance rather than a lazily created one.
        /// </summary>
        private static PrintCommandViewModel _default;

        static PrintCommandViewModel()
        {
        }

        private PackagePrintService printService;
        private PrintManagementService managementService;
        /// <summary>
        /// Resolved in the constructor through IocHelp and used by InitTemplateData; the injected
        /// managementService field is separate and is not read in this class.
        /// </summary>
        private PrintManagementService service;
        /// <summary>
        /// Guards against overlapping jobs; Print sets it, and the exits of DoPrint and some
        /// branches of PrintCallback clear it.
        /// </summary>
        private bool isPrinting;

        /// <summary>
        /// Public bound list that InitTemplateData empties and refills on every call.
        /// </summary>
        public BindingList<TemplateModel> TemplateList = new BindingList<TemplateModel>();

        private TemplateModel selectedTemplate;

        /// <summary>
        /// Progress state for the current job; DoPrint replaces it each run and PrintCallback
        /// increments its PrintedCount.
        /// </summary>
        private PrintingDialogFormViewModel printingInfoVM;

        private Notification<PrintingDialogFormViewModel> showPrintingInfo;

        private Action<TemplateModel> addTemplateEvent;

        private Action<BindingList<TemplateModel>> addTemplateEventEnd;

        /// <summary>
        /// Optional pre-print hook; any response whose respcode is not "000" stops Print and shows
        /// its respMessage.
        /// </summary>
        private Func<HttpApiResponse> beforePrint;

        internal static PrintCommandViewModel Default
        {
            get
            {
                // Created lazily on first access; the null check and the assignment are not
                // locked.
                return _default ?? (_default = new PrintCommandViewModel());
            }
        }

        [Dependency]
        public PackagePrintService PrintService { set => printService = value; get => printService; }

        [Dependency]
        public PrintManagementService ManagementService { set => managementService = value; get => managementService; }

        public TemplateModel SelectedTemplate { set => selectedTemplate = value; get => selectedTemplate; }

        public Notification<PrintingDialogFormViewModel> ShowPrintingInfo { set => showPrintingInfo = value; get => showPrintingInfo; }

        public Action<TemplateModel> AddTemplateEvent { get => addTemplateEvent; set => addTemplateEvent = value; }

        public Action<BindingList<TemplateModel>> AddTemplateEventEnd { get => addTemplateEventEnd; set => addTemplateEventEnd = value; }

        public Func<HttpApiResponse> BeforePrint { get => beforePrint; set => beforePrint = value; }

        public PrintCommandViewModel()
        {
            service = IocHelp.Resolve<PrintManagementService>();
        }

        /// <summary>
        /// Rebuilds the templates from the children of the business type named "包签打印" only. Each
        /// kept child becomes a template whose Name and ProductType are both the child's key, and
        /// whose ID is a 1-based counter over the kept entries only.
        /// </summary>
        public void InitTemplateData(string packageType = null)
        {
            TemplateList.Clear();
            // The end callback fires once with the cleared list and again with the filled list, so
            // listeners can reset before the per-template AddTemplateEvent calls arrive.
            AddTemplateEventEnd?.Invoke(TemplateList);
            var businessList = service.GetBusinessTypeList().Data;
            int index = 1;
            foreach (var i in businessList)
            {
                if (i.Name == "包签打印")
                {
                    foreach (var j in i.Childen)
                    {
                        // With a packageType containing "航空", keys "普通" and "圆准达" are skipped
                        // while "VIP航空" and "圆准达航空" are kept. With one containing "汽运", every key
                        // containing "航空" is skipped. A null or empty packageType keeps every key.
                        if (!string.IsNullOrEmpty(packageType) && packageType.Contains("航空"))
                        {
                            if (j.Key.Contains("普通") || (j.Key.Contains("圆准达") && !j.Key.Contains("圆准达航空")))
                                continue;
                            if (j.Key.Contains("VIP") && !j.Key.Contains("VIP航空"))
                                continue;
                        }
                        else if(!string.IsNullOrEmpty(packageType) && packageType.Contains("汽运") && (j.Key.Contains("航空") || j.Key.Contains("VIP航空") || j.Key.Contains("圆准达航空")))
                            continue;
                        var template = new TemplateModel() { ID = index.ToString(), Name = j.Key, ProductType = j.Key };
                        TemplateList.Add(template);
                        AddTemplateEvent?.Invoke(template);
                        index++;
                    }
                }
            }

            AddTemplateEventEnd?.Invoke(TemplateList);
        }

        /// <summary>
        /// Static so it can be assigned to PackageView.PackageTypeChange; it always works on
        /// whichever instance Default currently holds.
        /// </summary>
        private static void PackageTypeChange(string type)
        {
            Default.InitTemplateData(type);
        }

        [LogHelper.AspectLog("初始化包签打印ViewModel")]
        public void Load()
        {
            // Must run before package-type changes are expected, because it both publishes this
            // instance and wires the view's callback to it.
            _default = this;
            PackageView.PackageTypeChange = PackageTypeChange;
        }

        [LogHelper.AspectLog]
        public void Print(int currentTotalCount)
        {
            // The checks run in order: hook, template, then in-progress flag. Each failure is
            // reported only if the weakly held parent MainViewModel can still be obtained.
            if (BeforePrint != null)
            {
                var response = BeforePrint();
                if (response.respcode != "000")
                {
                    if (ParentViewModel.TryGetTarget(out MainViewModel viewModel))
                    {
                        viewModel.MessageNotification(response.respMessage);
                    }
                    return;
                }
            }

            if (SelectedTemplate == null)
            {
                if (ParentViewModel.TryGetTarget(out MainViewModel viewModel))
                {
                    viewModel.MessageNotification("未选择模板");
                }
                return;
            }
            if (isPrinting)
            {
                if (ParentViewModel.TryGetTarget(out MainViewModel viewModel))
                {
                    viewModel.MessageNotification("有打印任务正在执行");
                }
                return;
            }
            // isPrinting is set before the task starts, so a second quick Print call is refused
            // by the check above. Every exit path in DoPrint has to reset the flag, or later
            // prints stay blocked.
            isPrinting = true;
            // The job runs on a thread-pool task. DoPrint is reached only when the parent
            // MainViewModel resolves at that moment.
            Task.Factory.StartNew(() =>
            {
                LogHelper.PrintWriteLog("包签打印开始");
                if (ParentViewModel.TryGetTarget(out MainViewModel viewModel))
                {
                    PrintVm(viewModel, currentTotalCount);
                }
            });
        }

        [LogHelper.AspectLog]
        private void DoPrint(MainViewModel vm, int currentTotalCount)
        {
            LogHelper.PrintWriteLog("开始下载模板");
            // For a template named "VIP航空", this gives <current
            // directory>\PrintTemplate\VIP航空.frx. Only the directory is created here; the path is
            // passed on to PrintOne unchanged.
            string printTemplateFile = Path.Combine(System.Environment.CurrentDirectory, "PrintTemplate", SelectedTemplate.Name + ".frx");
            FileInfo fileInfo = new FileInfo(printTemplateFile);
            if (!fileInfo.Directory.Exists)
            {
                fileInfo.Directory.Create();
            }

            LogHelper.PrintWriteLog("加载默认打印机");
            // A new PrintDocument's PrinterSettings start with the system default printer, so its
            // name is the printer that gets used.
            PrintDocument pd = new PrintDocument();
            PrinterSettings ps = pd.PrinterSettings;

            var printer = ps.PrinterName;
            if (string.IsNullOrEmpty(printer) && ParentViewModel.TryGetTarget(out MainViewModel viewModel))
            {
                viewModel.MessageNotification("未设置默认打印机");
                isPrinting = false;
                return;
            }

            LogHelper.PrintWriteLog("默认打印机：" + printer);


            string printLog = "";
            vm.PackageVM.PrintResults.Clear();
            // Every selected package gets a result row, even one with a zero or negative
            // PrePrintTotal. The total is stored as its absolute value, and Type "HK" becomes "航空"
            // while any other value becomes "汽运".
            foreach (var i in vm.PackageVM.PackageModels)
            {
                if (i.IsSelected)
                {
                    var modle = new PackageViewModel.PrintResultModel()
                    {
                        ID = i.ID,
                        Name = i.Name,
                        UnpackOrgCode = i.UnpackOrgCode,
                        UnpackOrgName = i.UnpackOrgName,
                        Type = "HK".Equals(i.Type) ? "航空" : "汽运",
                        PrePrintTotal = Math.Abs(i.PrePrintTotal)
                    };
                    vm.PackageVM.PrintResults.Add(modle);
                    printLog += $"\r\n{modle.UnpackOrgCode}|{modle.UnpackOrgName}|{i.Type}|{i.PrePrintTotal}";
                }
            }

            // Only positive totals count. For selected totals 3, -2 and 5, PrePrintCount is 8,
            // while PrintResults holds 3, 2 and 5.
            printingInfoVM = new PrintingDialogFormViewModel()
            {
                PrePrintCount = vm.PackageVM.PackageModels.Where(x => x.IsSelected && x.PrePrintTotal > 0).Sum(x => x.PrePrintTotal),
            };
            // Jobs above 10000 labels are refused with a blocking message box, and the dialog
            // state is reset to a blank view model.
            if (printingInfoVM.PrePrintCount > 10000)
            {
                MessageBox.Show($"打印的数量为{printingInfoVM.PrePrintCount}张，总数超过10000张，请重新选择需要打印的数量");
                printingInfoVM = new PrintingDialogFormViewModel();
                isPrinting = false;
                return;
            }
            // Deferred LINQ query using the same filter as PrePrintCount; it is evaluated again by
            // Sum and by Select below, so it reflects the selections at each of those points.
            var data = vm.PackageVM.PackageModels.Where(f => f.IsSelected && f.PrePrintTotal > 0);
            var currentSumPrintCount = data.Sum(f => f.PrePrintTotal);
            // The limit is the currentTotalCount passed into Print; a sum of zero or less is
            // rejected in the next branch.
            if (currentSumPrintCount > currentTotalCount)
            {
                if (this.ParentViewModel.TryGetTarget(out MainViewModel vm2))
                {
                    vm2.MessageNotification("输入数量超出最大打印数量");
                    isPrinting = false;
                    return;
                }
            }
            else if (currentSumPrintCount <= 0)
            {
                isPrinting = false;
                MessageBox.Show("打印的数量为 0 张，请重新选择需要打印的数量", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                return;
            }

            // Invoked asynchronously, so showing the progress dialog does not hold up the request
            // and the print loop.
            ShowPrintingInfo.BeginInvoke(printingInfoVM, null, null);
            LogHelper.PrintWriteLog("开始打印，打印信息汇总：" + printLog);

            var List = new List<PackagePrintService.PrintRequest>();
            // One request per package with a positive total; see mapToRequest for the ProductType
            // sent with each.
            List.AddRange(data.Select(fx => mapToRequest(fx)));
            LogHelper.PrintWriteLog("通过接口获取包签号列表，参数：" + JsonConvert.SerializeObject(List));
            GetPrintNoRes res = null;
            try
            {
                // The service returns a JSON string. Any exception from the call or from
                // deserializing is logged and leaves res null, which is then handled as a failed
                // lookup.
                res = JsonConvert.DeserializeObject<GetPrintNoRes>(PrintService.GetAllPackageIdList(List));
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog(string.Format("获取包签号列表出错：{0}", ex));
            }
            if (res == null)
            {
                printingInfoVM.Info = "获取包签号列表失败";
                isPrinting = false;
                return;
            }
            // On "000", the numbers print in the order returned. The first PrintOne failure stops
            // the remaining ones, and each success is counted through PrintCallback. An empty or
            // missing list only clears the flag.
            if (res.Respcode == "000")
            {
                if (res.Data?.ListNos?.Any() == true)
                {
                    printingInfoVM.PrintedCount = 0;
                    foreach (var i in res.Data.ListNos)
                    {
                        if (!PrintOne(i, printTemplateFile, printer))
                        {
                            isPrinting = false;
                            return;
                        }
                        PrintCallback(i);
                    }
                }

                isPrinting = false;
            }
            else
            {
                printingInfoVM.Info = res.RespMessage;
                isPrinting = false;
            }
        }

        /// <summary>
        /// Rewrites the shared SelectedTemplate.ProductType in place: "VIP航空" becomes "VIP",
        /// "圆准达航空" becomes "圆准达" and "航空" becomes "普通". The first request of a job changes it,
        /// later requests see the mapped value, and the template keeps it afterwards while its Name
        /// stays unchanged.
        /// </summary>
        private PackagePrintService.PrintRequest mapToRequest(PackageViewModel.PackageModel v)
        {
            switch (SelectedTemplate.ProductType)
            {
                case "VIP航空":
                    SelectedTemplate.ProductType = "VIP";
                    break;
                case "圆准达航空":
                    SelectedTemplate.ProductType = "圆准达";
                    break;
                case "航空":
                    SelectedTemplate.ProductType = "普通";
                    break;
            }

            return new PackagePrintService.PrintRequest()
            {
                ID = v.ID,
                Name = v.Name,
                UnpackOrgCode = v.UnpackOrgCode,
                UnpackOrgName = v.UnpackOrgName,
                Type = v.Type,
                PrePrintTotal = v.PrePrintTotal,
                OperatorID = GlobalConfig.LoginInfoData.userCode,
                OperatorName = GlobalConfig.LoginInfoData.userName,
                ProductType = SelectedTemplate.ProductType,
            };
        }

        /// <summary>
        /// Entry in the template list. InitTemplateData fills ID, Name and ProductType, and DoPrint
        /// uses Name to build the .frx file path.
        /// </summary>
        public class TemplateModel
        {
            private string id;
            private string name;

            public string ID { set => id = value; get => id; }

            public string Name { set => name = value; get => name; }

            private string type;

            public string Type { set => type = value; get => type; }

            private string productType;

            public string ProductType { set => productType = value; get => productType; }

            public TemplateModel()
            {
            }
        }

        /// <summary>
        /// Flat record for one label. PrintOne turns every public property, inherited ones
        /// included, into a column of the "data" table.
        /// </summary>
        public class PrintSourceData : PackagePrintService.Package
        {
            private string printDate;

            public string PrintDate { set => printDate = value; get => printDate; }

            private string printTime;

            public string PrintTime { set => printTime = value; get => printTime; }

            private string datoubi;

            public string Datoubi { set => datoubi = value; get => datoubi; }

            private string packageName;

            public string PackageName { set => packageName = value; get => packageName; }

            private string info;

            public string Info { set => info = value; get => info; }

            private string srcOrgCode;

            public string SrcOrgCode { set => srcOrgCode = value; get => srcOrgCode; }

            private string endDate;

            public string EndDate
            {
                get => endDate;
                set => endDate = value;
            }

            public PrintSourceData() : base()
            {
            }
        }

        [LogHelper.AspectLog]
        private bool PrintOne(ListNo result, string templatePath, string printer)
        {
            try
            {
                LogHelper.PrintWriteLog($"开始构造模板数据源，包签号：{result.WaybillNo}");

                #region 构造打印模板数据源

                var dt = new DataTable { TableName = "data" };

                // Split always returns at least one element. "A-B-C" gives PackageName "A" and
                // Datoubi "B", while a name without a dash leaves Datoubi null.
                string[] arr = result.PackageName.Split('-');
                DateTime outTime;
                string ValidDate = "";
                // A parseable expiry becomes yyyy-MM-dd, for example "2020-01-05 08:00" becomes
                // "2020-01-05"; otherwise the raw text is kept.
                if (DateTime.TryParse(result.ExpireDateTime, out outTime))
                    ValidDate = outTime.ToString("yyyy-MM-dd");
                else
                    ValidDate = result.ExpireDateTime;
                var item = new PrintSourceData()
                {
                    WayBillNo = result.WaybillNo,
                    PrintDate = DateTime.Today.ToString("yyyy-MM-dd"),
                    PrintTime = DateTime.Now.ToString("HH:mm:ss"),
                    UnpackOrgCode = result.UnBagOrgCode,
                    UnpackOrgName = result.UnBagOrgName,
                    SrcOrgCode = GlobalConfig.LoginInfoData.orgCode,
                    PackageName = arr.Length > 0 ? arr[0] : null,
                    Datoubi = arr.Length > 1 ? arr[1] : null,
                    EndDate = ValidDate,
                };
                
                // Short-keyed JSON for the label payload, serialized into Info before the row is
                // filled so that it becomes a column value as well.
                var infoJson = new Dictionary<string, string>()
                {
                    { "mn",item.WayBillNo },
                    { "dtb",item.Datoubi },
                    { "dest",item.UnpackOrgCode },
                    { "src",item.SrcOrgCode }
                };
                item.Info = JsonConvert.SerializeObject(infoJson);
                // Columns and values are both read by reflection in the same property order, so
                // the row matches the columns without a hand-kept list.
                foreach (var p in item.GetType().GetProperties())
                {
                    dt.Columns.Add(p.Name);
                }
                var dr = dt.NewRow();
                foreach (var p in item.GetType().GetProperties())
                {
                    dr[p.Name] = p.GetValue(item);
                }
                dt.Rows.Add(dr);

                #endregion

                // The table keeps the name "data" inside the DataSet handed to PrintTaskQueue
                // together with the template path, the label number and the printer.
                var ds = new DataSet() { Tables = { dt } };

                //打印
                PrintTaskQueue.PrintByTemplate(ds, templatePath, result.WaybillNo, printer);
                // Success here means only that PrintByTemplate returned without throwing.
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog(string.Format("打印出错：{0}", ex));
                return false;
            }
        }

        [LogHelper.AspectLog]
        private void PrintCallback(object data)
        {
            this.printingInfoVM.PrintedCount++;
            if (data is ListNo item)
            {
                if (this.ParentViewModel.TryGetTarget(out MainViewModel viewModel))
                {
                    var printResult = viewModel.PackageVM.PrintResults.FirstOrDefault(x => x.ID == item.Key);
                    if (printResult != null)
                        printResult.PrintedCount++;
                }
            }
            else
            {
                if (data is PackagePrintService.Package package)
                {
                    var callback = new PackagePrintService.PackageCallback()
                    {
                        ID = package.AttachID,
                        Name = package.Name,
                        UnpackOrgCode = package.UnpackOrgCode,
                        UnpackOrgName = package.UnpackOrgName,
                        Type = package.Type,
                        WayBillNo = package.WayBillNo,
                        OperatorID = GlobalConfig.LoginInfoData.userCode,
                        OperatorName = GlobalConfig.LoginInfoData.userName,
                        Result = "1"
                    };

                    this.PrintService.PrintCallback(callback);

                    if (this.ParentViewModel.TryGetTarget(out MainViewModel viewModel))
                    {
                        var printResult = viewModel.PackageVM.PrintResults.FirstOrDefault(x => x.ID == package.ID);
                        if (printResult != null)
                            printResult.PrintedCount++;
                    }
                    // The job counts as finished once the printed count reaches the positive total
                    // computed in DoPrint.
                    if (printingInfoVM.PrintedCount.Equals(printingInfoVM.PrePrintCount))
                    {
                        isPrinting = false;
                        printingInfoVM.Info = "打印完成";
                        LogHelper.PrintWriteLog("打印完成");
                    }
                }
                else if (data is string errMsg)
                {
                    printingInfoVM.Info = errMsg;
                    isPrinting = false;
                }
            }
        }

        [Aspect.PerformanceCountAspect]
        private void PrintVm(MainViewModel vm, int currentTotalCount)
        {
            DoPrint(vm, currentTotalCount);
        }
    }
}
