/*
 * Connects a browser page to package label printing: the page registers JavaScript callbacks, asks
 * for package lists, printers, org codes and print history, and submits the rows it wants printed.
 * SubmitPrint stores the chosen rows and input model, reads the server's total print count and
 * calls Print. Print runs its guard checks and starts PrintVm on a background task. PrintVm picks
 * a template file from the product type, asks the gateway for label numbers, then prints them one
 * at a time through PrintOne, reporting each label to the server and progress to the page. Print
 * refuses to start while isPrinting is set, and each path that ends a run clears that flag.
 */
using CefSharp;
using Global;
using HttpTransport;
using HttpTransport.DataService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PackagePrint.Vo;
using PostSharp.Aspects;
using PackagePrint.ViewModel;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using NORRAREL.Automation.Model.HttpModel;
using LannoZo;
using System.Drawing.Printing;
using System.Net;
using System.IO;
using System.Reflection;
using FastReport;
using common;
using static HttpTransport.DataService.PackagePrintService;

namespace PackagePrint
{
    public class PackagePrintCore
    {
        /// <summary>
        /// Set just before each message box that displays it in Print and PrintVm.
        /// </summary>
        private string errorMessage
        {
            set;
            get;
        }
        #region 回调字典
        /// <summary>
        /// Maps fixed names to the page's JavaScript callbacks. Registering again under the same
        /// name replaces the earlier callback; the search path and the print path look up
        /// SearchPrintDataCallback and PrintedCountCallback here.
        /// </summary>
        private CallbackDictionary callbackdic = new CallbackDictionary();
        
        public void regist_PrintedCountCallback(IJavascriptCallback callback)
        {
            callbackdic["PrintedCountCallback"] = callback;
        }
        public void regist_SearchPrintDataCallback(IJavascriptCallback callback)
        {
            callbackdic["SearchPrintDataCallback"] = callback;
        }

        public void regist_SearchPrintedDataCallback(IJavascriptCallback callback)
        {
            callbackdic["SearchPrintedDataCallback"] = callback;
        }

        /// <summary>
        /// Returns the server's Data string as is, so a null Data comes back as null. A null
        /// response or any exception gives "0" instead.
        /// </summary>
        public string GetTotalPrintCount() {
            try {
                var response = new HttpTransport.DataService.PackagePrintService().GetTotalPrintCount();
                string res = "0";
                if (response != null) {
                    res = response.Data;
                }
                return res;
            } catch (Exception)
            {
                return "0";
            }
        }

        /// <summary>
        /// Overwrites matOrgCode in the caller's own dictionary with the login org before posting,
        /// so any value the page sent is replaced. The whole response envelope goes back as JSON,
        /// and a null response serializes to the text null.
        /// </summary>
        public string GetHistoryNum(Dictionary<string, object> obj) {
            obj["matOrgCode"] = _loginData.orgCode;
            var response = HttpHelp.Post<HttpApiResponse<PrintGetHistoryDetailResponseData[]>>(null, "/Norrarel_BusiGateway/print/getHistoryNum",
                obj);
            return JsonConvert.SerializeObject(response);
        }

        #endregion

        #region 回调执行
        /// <summary>
        /// Progress snapshot handed to PrintedCountCallback: labels printed so far, labels in the
        /// run, a flag that stays true while printing or after a failure and is false once all are
        /// done, and a status title.
        /// </summary>
        public class PrintCountModel
        {
            public int printedCount { get; set; }
            public int totalCount { get; set; }
            public bool loadingEnable { get; set; }
            public string title { get; set; }

        }
        #endregion

        #region 打印前的验证接口调用
        /// <summary>
        /// Optional check that Print runs before anything else. Any respcode other than "000" shows
        /// respMessage and cancels the run; when this is null, the check is skipped.
        /// </summary>
        public Func<HttpTransport.HttpApiResponse> BeforePrint { get; set; }
        #endregion

        #region 全局变量
        /// <summary>
        /// Comes from the constructor. Supplies matOrgCode for history queries and the operator
        /// code and name sent with each printed label.
        /// </summary>
        private readonly HttpTransport.LoginData_Return _loginData;

        private PrintingDialogFormViewModel printingInfoVM;
        /// <summary>
        /// Not assigned inside this class; GetPackageList sends whatever value it holds at the time
        /// as orgCode.
        /// </summary>
        public string OrgCode = "";
        #region 提交打印

        private string SelectedTemplate = "";
        private bool isPrinting;
        /// <summary>
        /// Replaced by SubmitPrint. Read later on the print task by PrintVm and mapToRequest, and
        /// PrintVm rewrites its product type.
        /// </summary>
        private InputDataModel inputDataModel = new InputDataModel();
        #endregion
        private List<PrintModelFromForm> Printlist = new List<PrintModelFromForm>();
        /// <summary>
        /// The same list instance is cleared and refilled on each successful search, then handed to
        /// the search callback.
        /// </summary>
        private List<PackageViewModel.PackageModel> PackageModels = new List<PackageViewModel.PackageModel>();
        #endregion

        #region 打印日志
        /// <summary>
        /// Static, so handlers see requests from every instance. Posting fires before the upload
        /// with the request id, JSON body and full URI. Posted fires after it with the same id, the
        /// response text, null and the elapsed milliseconds.
        /// </summary>
        public static event common.OnPostMessage Posting;

        public static event common.OnPostMessageEnd Posted;
        #endregion

        /// <summary>
        /// 关于打印的请求实例
        /// </summary>
        public string GetAllPackageIdList(List<PrintRequest> allPrintRequest)
        {
            // The GUID pairs the Posting and Posted events of one request. The difference of the
            // two TickCount readings gives the elapsed milliseconds, and int subtraction still
            // gives the right difference when TickCount wraps.
            Guid id = Guid.NewGuid();
            int cc = Environment.TickCount;
            string url = "Norrarel_BusiGateway/print/getPrintNo";
            using (var client = new CWebClient())
            {
                client.Headers.Add(HttpRequestHeader.ContentType, "application/json");
                var data = JsonConvert.SerializeObject(allPrintRequest);
                Posting?.Invoke(id, data, client.GetUri(url).ToString());
                // If the upload throws, Posted is not raised and the exception passes to the
                // caller.
                var reslut = client.UploadString(url, data);
                int cd = Environment.TickCount; //记录毫秒
                Posted?.Invoke(id, reslut, null, cd - cc);
                return reslut;
            }
        }

        #region 返回信息

        private void SetErrorMessage()
        {
        }

        #endregion

        #region 执行打印的方法
        /// <summary>
        /// Builds a one-row DataSet from a single label result and prints it with the template on
        /// the given printer. It returns true only when the print queue answers "OK"; any other
        /// answer or any exception is logged as false, which ends PrintVm's loop.
        /// </summary>
        private bool PrintOne(ListNo result, string templatePath,string printer) {
            try
            {
                LogHelper.PrintWriteLog($"开始构造模板数据源，包签号：{result.WaybillNo}");
                DataTable dt = new DataTable() { TableName = "data" };
                // For example, "ABC-12" gives PackageName "ABC" and Datoubi "12". "ABC" gives a
                // null Datoubi, and in "ABC-12-3" the part "3" is dropped.
                var detailNames = result.PackageName.Split('-');
                DateTime temptime;
                string endDate = "";
                // A parsable expiry is reduced to yyyy-MM-dd. Any other text, empty text included,
                // is printed exactly as received.
                if (DateTime.TryParse(result.ExpireDateTime, out temptime))
                {
                    endDate = temptime.ToString("yyyy-MM-dd");
                }
                else
                {
                    endDate = result.ExpireDateTime;
                }
                PrintSourceData psd = new PrintSourceData()
                {
                    WayBillNo = result.WaybillNo,
                    Datoubi = detailNames.Length > 1 ? detailNames[1] : null,
                    EndDate = endDate,
                    PrintDate = DateTime.Today.ToString("yyyy-MM-dd"),
                    PrintTime = DateTime.Now.ToString("HH:mm:ss"),
                    UnpackOrgCode = result.UnBagOrgCode,
                    UnpackOrgName = result.UnBagOrgName,
                    SrcOrgCode = GlobalConfig.LoginInfoData.orgCode,
                    PackageName = detailNames.Length > 0 ? detailNames[0] : null
                };
                // Key fields are packed into one JSON string under the short keys mn, dtb, dest
                // and src, and that string is stored in Info.
                Dictionary<string, string> dy = new Dictionary<string, string>()
                {
                    { "mn", psd.WayBillNo },
                    {"dtb", psd.Datoubi },
                    {"dest",psd.UnpackOrgCode },
                    {"src", psd.SrcOrgCode }
                };
                psd.Info = Newtonsoft.Json.JsonConvert.SerializeObject(dy);
                //定义数据集
                System.Reflection.PropertyInfo[] propertyInfos = psd.GetType().GetProperties();

                // Reflection creates one column for each public property of PrintSourceData, Info
                // included, and fills a single row from them, so a new property on that class adds
                // a column without any change here.
                foreach (System.Reflection.PropertyInfo pro in propertyInfos)
                {
                    dt.Columns.Add(pro.Name);
                }
                DataRow dr = dt.NewRow();
                foreach (System.Reflection.PropertyInfo pro in propertyInfos)
                {
                    dr[pro.Name] = pro.GetValue(psd);
                }
                dt.Rows.Add(dr);

                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                var res = PrintTaskQueue.PrintByTemplate(ds, templatePath, null, printer);

                return res == "OK";
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog($"打印出错：{ex}");
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Tells the server that one label has printed, with Result "1" and the operator from the
        /// login data. Any argument that is not a ListNo is ignored. The server's answer is not
        /// checked, and an exception here ends the run through the task's catch in Print.
        /// </summary>
        private void PrintCallback(object data)
        {
            if (data is ListNo item)
            {
                new PackagePrintService().PrintCallback(new PackageCallback()
                {
                    ID = item.Key,
                    Name = item.PackageName,
                    UnpackOrgCode = item.UnBagOrgCode,
                    UnpackOrgName = item.UnBagOrgName,
                    WayBillNo = item.WaybillNo,
                    OperatorID = _loginData.userCode,
                    OperatorName = _loginData.userName,
                    Result = "1"
                });
            }
        }
        /// <summary>
        /// The default printer comes first and installed printers follow without repeats. For
        /// example, default "B" with installed "A" and "B" gives ["B","A"]. Any exception returns
        /// null.
        /// </summary>
        public string GetAllPrinters() {
            try
            {
                PrintDocument pd = new PrintDocument();
                string defaultPrinter = pd.PrinterSettings.PrinterName;
                List<string> printers = new List<string>();
                printers.Add(defaultPrinter);
                foreach (string item in PrinterSettings.InstalledPrinters)
                {
                    if (!printers.Contains(item))
                    {
                        printers.Add(item);
                    }
                }
                return JsonConvert.SerializeObject(printers);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// int.Parse throws on a count that is not numeric and keeps a negative sign. ProductType
        /// is read after PrintVm has remapped it, so the requests carry the remapped name. The
        /// operator here comes from GlobalConfig and not from the constructor's login data.
        /// </summary>
        private PrintRequest mapToRequest(PrintModelFromForm v) {
            return  new PrintRequest()
            {
                ID = v.ID,
                Name = v.Name,
                UnpackOrgCode = v.UnpackOrgCode,
                UnpackOrgName = v.UnpackOrgName,
                Type = v.Type,
                PrePrintTotal = int.Parse(v.countNum),
                OperatorID = GlobalConfig.LoginInfoData.userCode,
                OperatorName = GlobalConfig.LoginInfoData.userName,
                ProductType = inputDataModel.input_ProductType,
            };
        }

        public PackagePrintCore(LoginData_Return loginData)
        {
            _loginData = loginData;
        }
        /// <summary>
        /// An empty or null list only shows a message. Otherwise the rows and model are stored
        /// before Print runs its guards. A count that does not parse skips printing silently, and
        /// exceptions are only logged.
        /// </summary>
        public void SubmitPrint(InputDataModel _inputDataModel, List<PrintModelFromForm> printlist)
        {
            if (printlist == null || !printlist.Any())
            {
                MessageBox.Show("请先选择需要打印的行");
                return;
            }
            Printlist = printlist;
            inputDataModel = _inputDataModel;
            PackagePrintService service = new PackagePrintService();
            try
            {
                if (int.TryParse(service.GetTotalPrintCount().Data, out int currentTotalCount))
                {
                    Print(currentTotalCount);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error($"SubmitPrint error", ex);
            }
        }
        /// <summary>
        /// The guards run in order: the BeforePrint check, then the template check, then the busy
        /// flag. Only after all of them pass does the run start.
        /// </summary>
        public void Print(int currentTotalCount)
        {
            if (BeforePrint != null)
            {
                var r = BeforePrint();
                if (r.respcode != "000")
                {
                    errorMessage = r.respMessage;
                    MessageBox.Show(errorMessage);
                    return;
                }
            }
            if (SelectedTemplate == null)
            {
                errorMessage = "未选择模板";
                MessageBox.Show(errorMessage);
                return;
            }
            if (isPrinting)
            {
                errorMessage = "有打印任务正在执行";
                MessageBox.Show(errorMessage);
                return;
            }
            // isPrinting is set before the task starts, so a second quick call is refused by the
            // check above.
            isPrinting = true;
            // Exceptions from PrintVm are logged and clear isPrinting here. PrintVm's own returns
            // clear the flag themselves, and no progress callback is sent from this catch.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    LogHelper.PrintWriteLog($"包签打印开始");
                    PrintVm(null, currentTotalCount);
                }
                catch (Exception ex)
                {
                    LogHelper.PrintWriteLog($"打印出错：{ex}");
                    isPrinting = false;
                }
            });
        }

        /// <summary>
        /// 获取包签列表
        /// </summary>
        /// <param name="inputDataModel"></param>
        public void GetPackageList(InputDataModel inputDataModel)
        {
            try
            {
                LogHelper.PrintWriteLog($"开始包签查询");
                // pageOrgCode is filled from input_UnpackOrgName, and page and rows are sent
                // empty.
                GetNewPrintListRequest req = new GetNewPrintListRequest()
                {
                    orgCode = OrgCode,
                    pageOrgCode = inputDataModel.input_UnpackOrgName,
                    packageName = inputDataModel.input_PackageName,
                    packageType = inputDataModel.input_PackageType,
                    productType = inputDataModel.input_ProductType,
                    page = "",
                    rows = ""

                };
                var rsp = new HttpFacade().GetNewPrintList(req);
                // On any respcode other than "000", the failure is logged and no search callback
                // is made.
                if (rsp.respcode != "000")
                {
                    LogHelper.PrintWriteLog("包签查询成功调用接口失败,错误原因是："+rsp.respMessage);
                    return;
                }
                LogHelper.PrintWriteLog("包签查询成功调用接口");
                PackageModels.Clear();
                if (rsp.data != null)
                {
                    foreach (var item  in rsp.data)
                    {
                        PackageModels.Add(new PackageViewModel.PackageModel()
                        {
                            ID = item.key,
                            Name = item.packageName,
                            Type = item.packageType,
                            UnpackOrgCode = item.unBagOrgCode,
                            UnpackOrgName = item.unBagOrgName
                        });
                    }
                }
                else
                {
                  LogHelper.PrintWriteLog("包签查询成功调用接口，但是返回数据为空");
                }
                // Runs after every successful response, even when data was null, in which case the
                // page receives an empty list.
                callbackdic["SearchPrintDataCallback"]?
                            .ExecuteAsync(
                                new object[] { PackageModels }
                );
         
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog("包签查询异常:" + ex);
                return;
            }
        }

        public string GetOrgCodeListByPage(int pageSize, int current, string filter)
        {
            // A null filter throws here, outside the try, so the exception reaches the caller.
            string result = new MyHttpTransport().GetOrgCodeListByPage(pageSize, current, filter.Trim());
            if (result != null)
            {
                try
                {
                    // Reads data.busiData.records. For example, records [{"code":"A1","name":"X"}]
                    // give one entry with value A1 and label X. A missing node or bad JSON is
                    // caught and returns "".
                    JObject busiData = JsonConvert
                        .DeserializeObject<JObject>(result)
                        .Value<JObject>("data")
                        .Value<JObject>("busiData");                    
                    List<OrgCodeLabelValue> list = new List<OrgCodeLabelValue>();
                    foreach(var x in busiData.Value<JArray>("records"))
                    {
                        list.Add(new OrgCodeLabelValue()
                        {
                            value = x.Value<string>("code"),
                            label = x.Value<string>("name")
                        });
                    }
                    return JsonConvert.SerializeObject(list);
                }
                catch(Exception)
                {
                    return "";
                }
            }
            return "";
        }

        public string GetPrintGetHistoryDetail(PrintGetHistoryDetailRequest request)
        {
            // Overwrites the request's matOrgCode with the login org, as GetHistoryNum does.
            request.matOrgCode = _loginData.orgCode;
            var response = HttpHelp.Post<HttpApiResponse<PrintGetHistoryDetailResponseData[]>>(null, "/Norrarel_BusiGateway/print/getHistoryDetail",
                request);
            return JsonConvert.SerializeObject(response);
        }
        #region 执行打印任务
        private void PrintVm(string waybillNo, int currentTotalCount)
        {
            LogHelper.PrintWriteLog("开始下载模板");

            // Package type "QY" keeps the product type unchanged. Other types map 普通, 圆准达 and VIP
            // to their 航空 names, and unknown values stay unchanged. For example, type HK with 圆准达
            // becomes 圆准达航空. Running this again on the same model changes nothing, because the
            // mapped names are not cases.
            if (inputDataModel.input_PackageType == "QY")
            {
                switch (inputDataModel.input_ProductType)
                {
                    case "普通":
                        inputDataModel.input_ProductType = "普通";
                        break;
                    case "圆准达":
                        inputDataModel.input_ProductType = "圆准达";
                        break;
                    case "VIP":
                        inputDataModel.input_ProductType = "VIP";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (inputDataModel.input_ProductType)
                {
                    case "普通":
                        inputDataModel.input_ProductType = "航空";
                        break;
                    case "圆准达":
                        inputDataModel.input_ProductType = "圆准达航空";
                        break;
                    case "VIP":
                        inputDataModel.input_ProductType = "VIP航空";
                        break;
                }
            }

            // For example, 圆准达航空 selects PrintTemplate\圆准达航空.frx under the current directory. Only
            // the folder is created when missing; the file itself is not checked here.
            var filePath = Environment.CurrentDirectory + "\\PrintTemplate\\" + inputDataModel.input_ProductType + ".frx";

            FileInfo fi = new FileInfo(filePath);
            if (!fi.Directory.Exists)
            {
                fi.Directory.Create();
            }

            LogHelper.PrintWriteLog("加载默认打印机");
            var printer = inputDataModel.input_PrinterName;
            if (string.IsNullOrEmpty(printer))
            {
                errorMessage = "未设置默认打印机";
                MessageBox.Show(errorMessage);
                isPrinting = false;
                return;
            }
            LogHelper.PrintWriteLog($"默认打印机：{printer}");
            string info = "";
            // Builds one log line per row as code|name|type|count.
            foreach (var v in Printlist)
            {
                PackageViewModel.PrintResultModel item = new PackageViewModel.PrintResultModel()
                {
                    ID = v.ID,
                    Name = v.Name,
                    UnpackOrgCode = v.UnpackOrgCode,
                    UnpackOrgName = v.UnpackOrgName,
                    Type = ("HK".Equals(v.Type)) ? "航空" : "汽运",
                    PrePrintTotal = Math.Abs(int.Parse(v.countNum))
                };
                info += "\r\n" + item.UnpackOrgCode + "|" + item.UnpackOrgName + "|" + v.Type + "|" + v.countNum;
            }
            LogHelper.PrintWriteLog($"开始打印，打印信息汇总：{info}");
            List<PrintRequest> allPrintRequest = new List<PrintRequest>();
            allPrintRequest.AddRange(Printlist.Select(fx => mapToRequest(fx)));
            LogHelper.PrintWriteLog($"通过接口获取包签号列表，参数：{JsonConvert.SerializeObject(allPrintRequest)}");
            // GetAllPackageIdList throws on a transport failure; it is not caught here but in the
            // task started by Print, which clears isPrinting.
            GetPrintNoRes resObj = JsonConvert.DeserializeObject<GetPrintNoRes>(GetAllPackageIdList(allPrintRequest));
            // A code other than "000" shows the server message. A "000" answer with no label
            // numbers just clears the flag, with no message and no progress callback.
            if (resObj.Respcode == "000")
            {
                if (resObj.Data?.ListNos?.Any() == true)
                {
                    // With three labels, each success reports (1,3), (2,3) and (3,3) as "打印中", and
                    // the run ends with (3,3,false,"打印完成"). If the second label fails, the page
                    // gets (1,3,true,"打印异常") and printing stops; the first label has already been
                    // reported to the server.
                    int index = 0;
                    int totalCount = resObj.Data.ListNos.Count();
                    foreach (var result in resObj.Data.ListNos)
                    {
                        if (PrintOne(result, filePath, printer) == false)
                        {
                            PrintResultCallback(index, totalCount, true, "打印异常");
                            isPrinting = false;
                            return;
                        }
                        index++;
                        PrintResultCallback(index, totalCount, true, "打印中");
                        PrintCallback(result);
                    }
                    PrintResultCallback(index, totalCount, false, "打印完成");
                    isPrinting = false;
                    return;
                }
                isPrinting = false;
            }
            else
            {
                MessageBox.Show(resObj.RespMessage);
                isPrinting = false;
                return;
            }

        }
        #endregion

        #region 包签打印相关
        /// <summary>
        /// ExecuteAsync is not awaited, so the print loop does not wait for the page. When no
        /// callback is registered, nothing is sent.
        /// </summary>
        private void PrintResultCallback( int index, int totalCount, bool loadingEnable, string title)
        {
            PrintCountModel x = new PrintCountModel()
            {
                printedCount = index,
                totalCount = totalCount,
                loadingEnable = loadingEnable,
                title = title
            };
            callbackdic["PrintedCountCallback"]?
                        .ExecuteAsync(new object[] { x } );
        }
        #endregion


    }
}
