/*
 * Shows one export task read-only, lets the user edit its settings, and runs the export on a
 * background task. Init stores the ExportData, fills the fields and sets up the API. OnShown then
 * opens the settings dialog that matches ExportType, and the dialog's result is kept as JSON in
 * txtExportSet. A click on Export deserializes that JSON and starts ExecMsSql, ExecMySql or
 * ExecExcel on a worker thread. Each of these hands a step lambda to DoExport, which times it,
 * writes a success or failure log through the API and reports the result, while ToTable decodes
 * the table payloads and ShowMsg records progress.
 */
using NPOI.XSSF.UserModel;
using Push.Export.Properties;
using Push.BRAVEREN.Json;
using SyraZo;
using Push.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Push.Export
{
    public partial class ExportForm : Form
    {
        public ExportForm()
        {
            InitializeComponent();
        }

        #region 基本方法

        /// <summary>
        /// Only Init sets this. OnShown calls tsbtnSet_Click, which reads Data.DoExport, so Init
        /// has to run before the form is shown or that read fails on null.
        /// </summary>
        public ExportData Data { get; private set; }

        public void Init(ExportData data)
        {
            Data = data;

            // Data is assigned before the try, so it is set even when filling the fields or
            // initialising the API throws; in that case the exception is shown and the form is
            // closed.
            try
            {
                InitExport(data);

                // The API is initialised after the fields are filled, so a failure here still
                // leaves the task details visible in the error path until Close runs.
                App.InitApi(data.ApiUrl, data.ApiAgent, data.SessionID);
                App.InitEnvir();
                App.InitServices();
            }
            catch (Exception e)
            {
                UIHelper.ShowException(e);

                Close();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // The handler is called directly, so the settings dialog opens as soon as the form
            // appears. For an export type the handler does not handle, nothing opens.
            tsbtnSet_Click(this, e);
        }

        private void InitExport(ExportData data)
        {
            txtExportGuid.Text = data.DoExport.ExportGuid;
            txtExportDesc.Text = data.DoExport.ExportDesc;
            txtExportType.Text = data.DoExport.ExportType;

            // Only the two database types show DbName; every other type, Excel included, shows
            // FileName.
            if (data.DoExport.ExportType.In("MSSQL", "MYSQL"))
                txtExportName.Text = data.DoExport.DbName;
            else
                txtExportName.Text = data.DoExport.FileName;

            tslbUser.Text = "用户: " + data.UserName;
            tslbApiUrl.Text = "API: " + data.ApiUrl;

            StringBuilder strParams = new StringBuilder();
            // Each parameter becomes one line. For example, ParamDesc "Year", ParamName "Y" and
            // ParamValue 5 give "Year[Y] = 5".
            data.DoExport.Params.ForEach(pa => strParams.AppendLine(pa.ParamDesc + "[" + pa.ParamName + "] = " + pa.ParamValue));
            txtExportParams.Text = strParams.ToString();
        }

        #endregion
        #region 设置连接

        /// <summary>
        /// Handles MSSQL, MYSQL and Excel and does nothing for other types. The hard-coded defaults
        /// apply only while txtExportSet is empty. After a first OK, the stored JSON seeds the
        /// dialog instead, so earlier edits carry over between openings.
        /// </summary>
        private void tsbtnSet_Click(object sender, EventArgs e)
        {
            string exportType = Data.DoExport.ExportType;

            if (exportType.IsEqual("MSSQL"))
            {
                MsSqlSetInfo setInfo = new MsSqlSetInfo();
                setInfo.DbServer = ".";
                setInfo.DbUser = "sa";
                setInfo.DbPassword = "<password>";
                setInfo.DbPath = @"D:\Data";

                // The deserialized object replaces the defaults as a whole; the two are not
                // merged.
                if (txtExportSet.Text.IsNotEmpty())
                    setInfo = JSON.Deserialize<MsSqlSetInfo>(txtExportSet.Text);

                MsSqlConnForm f = new MsSqlConnForm();
                f.SetInfo = setInfo;

                // Only OK writes the dialog's SetInfo back. Cancel leaves the previous JSON, or
                // the empty box, unchanged.
                if (f.ShowDialog() == DialogResult.OK)
                {
                    txtExportSet.Text = JSON.Serialize(f.SetInfo);
                }
            }
            else if (exportType.IsEqual("MYSQL"))
            {
                MySqlSetInfo setInfo = new MySqlSetInfo();
                setInfo.DbServer = "127.0.0.1:3306";
                setInfo.DbUser = "root";
                setInfo.DbPassword = "<password>";

                if (txtExportSet.Text.IsNotEmpty())
                    setInfo = JSON.Deserialize<MySqlSetInfo>(txtExportSet.Text);

                MySqlConnForm f = new MySqlConnForm();
                f.SetInfo = setInfo;

                if (f.ShowDialog() == DialogResult.OK)
                {
                    txtExportSet.Text = JSON.Serialize(f.SetInfo);
                }
            }
            else if (exportType.IsEqual("Excel"))
            {
                // Excel has no preset values, so a first opening starts from whatever
                // ExcelSetInfo's constructor leaves.
                ExcelSetInfo setInfo = new ExcelSetInfo();

                if (txtExportSet.Text.IsNotEmpty())
                    setInfo = JSON.Deserialize<ExcelSetInfo>(txtExportSet.Text);

                ExcelForm f = new ExcelForm();
                f.SetInfo = setInfo;

                if (f.ShowDialog() == DialogResult.OK)
                {
                    txtExportSet.Text = JSON.Serialize(f.SetInfo);
                }
            }
        }
        #endregion
        #region 事件方法

        /// <summary>
        /// Export refuses to start until a setting has been saved. For each type, the user confirms
        /// and the JSON is deserialized on the UI thread; only the resulting object is handed to
        /// the worker task.
        /// </summary>
        private void tsbtnExport_Click(object sender, EventArgs e)
        {
            if (txtExportSet.Text.IsEmpty()) { UIHelper.ShowWarning("尚未配置导出设置!"); return; }

            var doExport = Data.DoExport;

            if (doExport.ExportType.IsEqual("MSSQL"))
            {
                if (UIHelper.ShowQuestion("确定要导出[" + doExport.ExportDesc + "][" + doExport.DbName + "]吗?") == DialogResult.Yes)
                {
                    MsSqlSetInfo setInfo = JSON.Deserialize<MsSqlSetInfo>(txtExportSet.Text);

                    // The task is not awaited. Errors inside the export are caught by DoExport on
                    // the worker thread, not here.
                    Task.Factory.StartNew(() => { ExecMsSql(setInfo); });
                }
            }
            else if (doExport.ExportType.IsEqual("MYSQL"))
            {
                if (UIHelper.ShowQuestion("确定要导出[" + doExport.ExportDesc + "][" + doExport.DbName + "]吗?") == DialogResult.Yes)
                {
                    MySqlSetInfo setInfo = JSON.Deserialize<MySqlSetInfo>(txtExportSet.Text);

                    Task.Factory.StartNew(() => { ExecMySql(setInfo); });
                }
            }
            else if (doExport.ExportType.IsEqual("Excel"))
            {
                if (UIHelper.ShowQuestion("确定要导出[" + doExport.ExportDesc + "][" + doExport.FileName + "]吗?") == DialogResult.Yes)
                {
                    ExcelSetInfo setInfo = JSON.Deserialize<ExcelSetInfo>(txtExportSet.Text);

                    Task.Factory.StartNew(() => { ExecExcel(setInfo); });
                }
            }
        }

        #endregion
        #region 数据导出

        /// <summary>
        /// Runs the given step with the export API proxy and a shared log builder. On success it
        /// sets the progress to 100%, sends the log with success and the elapsed seconds to
        /// WriteLog, shows okInfo and closes the form. On failure it logs the innermost exception's
        /// message, calls WriteLog with false and shows the exception. The form stays open in that
        /// case, so the export can be started again.
        /// </summary>
        protected void DoExport(string okInfo, Action<IApiDoExport, StringBuilder> action)
        {
            var log = new StringBuilder();
            var watch = Stopwatch.StartNew();
            var doExport = Data.DoExport;
            var iDoExport = ApiProxy.Get<IApiDoExport>();

            try
            {
                // A null action skips straight to the success path.
                if (action != null) action(iDoExport, log);

                ShowMsg(log, "数据导出已完成", string.Empty, 1);
                iDoExport.WriteLog(doExport, true, log.ToString(), watch.Elapsed.TotalSeconds);

                UIHelper.ShowInformation(okInfo);
                // DoExport runs on a worker thread, so Close is marshalled to the UI thread
                // through lbMsg1.
                UIHelper.Invoke(lbMsg1, () => { Close(); });
            }
            catch (Exception e)
            {
                ShowMsg(log, "系统异常: " + UIHelper.GetInnerError(e).Message, string.Empty, 1);
                iDoExport.WriteLog(doExport, false, log.ToString(), watch.Elapsed.TotalSeconds);
                UIHelper.ShowException(e);
            }
        }

        /// <summary>
        /// Runs in three phases: creating the database and configuration, creating every table,
        /// then filling each table. A table is filled either once per row of the split table or in
        /// a single call.
        /// </summary>
        protected void ExecMsSql(MsSqlSetInfo setInfo)
        {
            var doExport = Data.DoExport;
            string okInfo = "数据导出已完成, 已生成数据库[" + doExport.DbName + "]";

            DoExport(okInfo, (iDoExport, log) =>
            {
                string logTitle;

                logTitle = "创建数据库[" + doExport.DbName + "]";
                ShowMsg(log, logTitle, string.Empty, 0);
                // CreateTable and BulkCopy below receive only the table info and data, never
                // setInfo, so this is the only place the connection settings reach the helper, and
                // these calls come first.
                MsSqlExportHelper.InitMasterConfig(setInfo);
                MsSqlExportHelper.CreateDB(setInfo, doExport);
                MsSqlExportHelper.InitConfig(setInfo, doExport);

                DoExportTblInfo[] tbls = iDoExport.GetTbls(doExport);

                for (int i = 0; i < tbls.Length; i++)
                {
                    var tbl = tbls[i];
                    // With 4 tables, i = 0 gives 1/4 = 0.25, shown as 25, and the last table gives
                    // 100. When the list is empty the loop never runs, so nothing divides by zero.
                    decimal percent = 1.0M * (i + 1) / tbls.Length;

                    ShowMsg(log, logTitle, "创建表[" + tbl.TableName + "]", percent);
                    MsSqlExportHelper.CreateTable(tbl);
                }

                string strSplit = iDoExport.GetSplit(doExport);
                // The split table is fetched and decoded once, then reused for every table whose
                // UseSplit is set.
                var splitTbl = ToTable(strSplit);

                for (int i = 0; i < tbls.Length; i++)
                {
                    var tbl = tbls[i];

                    logTitle = "导入表[" + tbl.TableName + "]";

                    if (tbl.UseSplit)
                    {
                        for (int j = 0; j < splitTbl.Rows.Count; j++)
                        {
                            var splitRow = splitTbl.Rows[j];

                            var strSplits = new List<string>();
                            var htSplits = new Dictionary<string, object>();

                            // With 3 split rows, j = 1 gives 2/3; ShowMsg truncates this to 66.
                            decimal subPercent = 1.0M * (j + 1) / splitTbl.Rows.Count;

                            foreach (DataColumn splitCol in splitTbl.Columns)
                            {
                                // Each split column becomes one named value. A column Y holding 5
                                // adds "@Y=5" to the message and the key Y with value 5 to the
                                // dictionary sent to GetPartData. DataTable column names are
                                // unique, so Add does not hit a duplicate key.
                                strSplits.Add(string.Format("@{0}={1}", splitCol.ColumnName, splitRow[splitCol]));
                                htSplits.Add(splitCol.ColumnName, splitRow[splitCol]);
                            }

                            ShowMsg(log, logTitle, "参数[" + string.Join(", ", strSplits.ToArray()) + "], 正在查询数据", subPercent);

                            string strData = iDoExport.GetPartData(doExport, tbl.TableName, htSplits);

                            // An empty result skips decoding and copying, so that slice adds no
                            // rows.
                            if (strData.IsNotEmpty())
                            {
                                DataTable data = ToTable(strData);

                                ShowMsg(log, logTitle, string.Format("参数[{0}], 正在导入数据, 共{1}行", string.Join(", ", strSplits.ToArray()), data.Rows.Count), subPercent);
                                MsSqlExportHelper.BulkCopy(tbl, data);
                            }
                        }
                    }
                    else
                    {
                        // An unsplit table shows 50% while its data is queried and 100% while it
                        // is copied.
                        ShowMsg(log, logTitle, "正在查询数据", 0.5M);
                        string strData = iDoExport.GetData(doExport, tbl.TableName);

                        if (strData.IsNotEmpty())
                        {
                            DataTable data = ToTable(strData);

                            ShowMsg(log, logTitle, string.Format("正在导入数据, 共{0}行", data.Rows.Count), 1);
                            MsSqlExportHelper.BulkCopy(tbl, data);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Follows the same phases and progress rules as ExecMsSql, but through MySqlExportHelper.
        /// </summary>
        protected void ExecMySql(MySqlSetInfo setInfo)
        {
            var doExport = Data.DoExport;
            string okInfo = "数据导出已完成, 已生成数据库[" + doExport.DbName + "]";

            DoExport(okInfo, (iDoExport, log) =>
            {
                string logTitle;

                logTitle = "创建数据库[" + doExport.DbName + "]";
                ShowMsg(log, logTitle, string.Empty, 0);
                // CreateDB here takes only doExport. setInfo reaches the helper only through
                // InitSysConfig and InitConfig, before any table is created.
                MySqlExportHelper.InitSysConfig(setInfo);
                MySqlExportHelper.CreateDB(doExport);
                MySqlExportHelper.InitConfig(setInfo, doExport);

                DoExportTblInfo[] tbls = iDoExport.GetTbls(doExport);

                for (int i = 0; i < tbls.Length; i++)
                {
                    var tbl = tbls[i];
                    decimal percent = 1.0M * (i + 1) / tbls.Length;

                    ShowMsg(log, logTitle, "创建表[" + tbl.TableName + "]", percent);
                    MySqlExportHelper.CreateTable(tbl);
                }

                string strSplit = iDoExport.GetSplit(doExport);
                var splitTbl = ToTable(strSplit);

                for (int i = 0; i < tbls.Length; i++)
                {
                    var tbl = tbls[i];

                    logTitle = "导入表[" + tbl.TableName + "]";

                    if (tbl.UseSplit)
                    {
                        for (int j = 0; j < splitTbl.Rows.Count; j++)
                        {
                            var splitRow = splitTbl.Rows[j];

                            var strSplits = new List<string>();
                            var htSplits = new Dictionary<string, object>();

                            decimal subPercent = 1.0M * (j + 1) / splitTbl.Rows.Count;

                            foreach (DataColumn splitCol in splitTbl.Columns)
                            {
                                strSplits.Add(string.Format("@{0}={1}", splitCol.ColumnName, splitRow[splitCol]));
                                htSplits.Add(splitCol.ColumnName, splitRow[splitCol]);
                            }

                            ShowMsg(log, logTitle, "参数[" + string.Join(", ", strSplits.ToArray()) + "], 正在查询数据", subPercent);

                            string strData = iDoExport.GetPartData(doExport, tbl.TableName, htSplits);

                            if (strData.IsNotEmpty())
                            {
                                DataTable data = ToTable(strData);

                                ShowMsg(log, logTitle, string.Format("参数[{0}], 正在导入数据, 共{1}行", string.Join(", ", strSplits.ToArray()), data.Rows.Count), subPercent);
                                MySqlExportHelper.BulkCopy(tbl, data);
                            }
                        }
                    }
                    else
                    {
                        ShowMsg(log, logTitle, "正在查询数据", 0.5M);
                        string strData = iDoExport.GetData(doExport, tbl.TableName);

                        if (strData.IsNotEmpty())
                        {
                            DataTable data = ToTable(strData);

                            ShowMsg(log, logTitle, string.Format("正在导入数据, 共{0}行", data.Rows.Count), 1);
                            MySqlExportHelper.BulkCopy(tbl, data);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Builds one sheet per table in memory and writes them all to a single file at the end. If
        /// any step throws, the exception reaches DoExport's catch before Writes, and no file is
        /// written.
        /// </summary>
        protected void ExecExcel(ExcelSetInfo setInfo)
        {
            var doExport = Data.DoExport;
            string okInfo = "数据导出已完成, 已生成Excel[" + doExport.FileName + "]";

            DoExport(okInfo, (iDoExport, log) =>
            {
                // The split table is fetched before the table list here. It is decoded even when
                // no table uses it.
                string strSplit = iDoExport.GetSplit(doExport);
                DataTable splitTbl = ToTable(strSplit);

                List<ExcelSheet> sheets = new List<ExcelSheet>();
                DoExportTblInfo[] tbls = iDoExport.GetTbls(doExport);

                for (int i = 0; i < tbls.Length; i++)
                {
                    var tbl = tbls[i];

                    string logTitle = "导入表[" + tbl.TableName + "]";
                    // The sheet is built before any data is fetched. A table whose queries all
                    // come back empty still gets the sheet BuildSheet returns.
                    var sheet = ExcelHelper2.BuildSheet(tbl);

                    if (tbl.UseSplit)
                    {
                        for (int j = 0; j < splitTbl.Rows.Count; j++)
                        {
                            DataRow splitRow = splitTbl.Rows[j];

                            var strSplits = new List<string>();
                            var htSplits = new Dictionary<string, object>();

                            decimal subPercent = 1.0M * (j + 1) / splitTbl.Rows.Count;

                            foreach (DataColumn splitCol in splitTbl.Columns)
                            {
                                strSplits.Add(string.Format("@{0}={1}", splitCol.ColumnName, splitRow[splitCol]));
                                htSplits.Add(splitCol.ColumnName, splitRow[splitCol]);
                            }

                            ShowMsg(log, logTitle, "参数[" + string.Join(", ", strSplits.ToArray()) + "], 正在查询数据", subPercent);
                            string strData = iDoExport.GetPartData(doExport, tbl.TableName, htSplits);

                            if (strData.IsNotEmpty())
                            {
                                DataTable data = ToTable(strData);

                                ShowMsg(log, logTitle, string.Format("参数[{0}], 正在导入数据, 共{1}行", string.Join(", ", strSplits.ToArray()), data.Rows.Count), subPercent);
                                ExcelHelper2.AddData(tbl, sheet, data);
                            }
                        }
                    }
                    else
                    {
                        ShowMsg(log, logTitle, "正在查询数据", 0.5M);
                        string strData = iDoExport.GetData(doExport, tbl.TableName);

                        if (strData.IsNotEmpty())
                        {
                            DataTable data = ToTable(strData);

                            ShowMsg(log, logTitle, string.Format("正在导入数据, 共{0}行", data.Rows.Count), 1);
                            ExcelHelper2.AddData(tbl, sheet, data);
                        }
                    }

                    // The sheet is added only after all of its data slices have been appended, so
                    // sheet order follows table order.
                    sheets.Add(sheet);
                }

                ShowMsg(log, "生成Excel", string.Empty, 1);
                // With Path "out" and FileName "report", the result is "out\report.xlsx". A
                // FileName such as "report.xls" already has an extension and is kept as it is.
                string path = Path.Combine(setInfo.Path, doExport.FileName);
                if (Path.GetExtension(path).IsEmpty()) path += ".xlsx";

                ExcelHelper excelHelper = new ExcelHelper();
                excelHelper.Writes(path, sheets);
            });
        }

        /// <summary>
        /// Reverses the transfer encoding: Base64 text to bytes, GZip decompression, then
        /// DataTable.ReadXml. A fresh DataTable cannot infer a schema, so the XML must carry its
        /// own schema. Malformed Base64 throws FormatException, which reaches DoExport's catch.
        /// </summary>
        protected DataTable ToTable(string dataStr)
        {
            byte[] buffer = Convert.FromBase64String(dataStr);
            byte[] bytes = GZip.Decompress(buffer);

            DataTable tbl = new DataTable();

            using (MemoryStream stream = new MemoryStream(bytes))
                tbl.ReadXml(stream);

            return tbl;
        }

        #endregion
        #region 其他方法

        /// <summary>
        /// Builds "title: msg", or just the title when msg is empty. It appends that with a
        /// timestamp to the log on the calling thread, then updates the label and the progress bar
        /// on the UI thread. percent is expected in the range 0 to 1 and is scaled to 0 to 100 by
        /// truncation, so 0.999 becomes 99.
        /// </summary>
        public void ShowMsg(StringBuilder log, string title, string msg, decimal percent)
        {
            string display = msg.IsNotEmpty() ? title + ": " + msg : title;

            log.AppendLine("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "]" + display);

            UIHelper.Invoke(lbMsg1, () =>
            {
                // When title is null and msg is empty, display is null, and the label is cleared
                // instead.
                lbMsg1.Text = display ?? "";
                progress1.Value = (int)(percent * 100);
            });
        }

        #endregion
    }
}
