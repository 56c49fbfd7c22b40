using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using ExportApi;
using NPOI.XSSF.UserModel;
using Push.Api2.Client;
using Push.Core;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.Query;
using Push.Data.Server;
using Push.Export;
using Xunit;

namespace Push.Tests
{
    /// <summary>The export form with its export methods in reach (they are protected).</summary>
    public class TestExportForm : ExportForm
    {
        public void RunMySql(MySqlSetInfo setInfo) => ExecMySql(setInfo);
        public void RunExcel(ExcelSetInfo setInfo) => ExecExcel(setInfo);
    }

    /// <summary>
    /// 037 Push.Export against the ExportApi stand-in (in-process, on a loopback port), which reads the MariaDB
    /// database push_export_src; the MySQL export writes to push_export_* (user push_export, set up by .ci/run).
    /// </summary>
    [Collection("AppEnvironment")]
    public class ExportTests
    {
        private const string Agent = "ClientID=PushExport,ClientAppID=PushExport,ClientVersion=1.0";
        private static readonly string Server = Environment.GetEnvironmentVariable("PUSH_TEST_EXPORT_SERVER") ?? "127.0.0.1:3306";
        private static readonly Lazy<string> Api = new Lazy<string>(Start);

        private static string Conn(string db) => $"Server={Server.Split(':')[0]};Port={Server.Split(':')[1]};Database={db};Uid=push_export;Pwd=push_export";

        private static void Sql(string db, string sql)
        {
            using (var conn = new MySql.Data.MySqlClient.MySqlConnection(Conn(db)))
            {
                conn.Open();
                new MySql.Data.MySqlClient.MySqlCommand(sql, conn).ExecuteNonQuery();
            }
        }

        private static System.Data.DataTable Select(string db, string sql)
        {
            var t = new System.Data.DataTable();
            new MySql.Data.MySqlClient.MySqlDataAdapter(sql, Conn(db)).Fill(t);
            return t;
        }

        /// <summary>Drops the service and its keyed registrations (keys are "Type:subkey").</summary>
        private static void Free<T>()
        {
            string key = AppRoot.GetServiceKey<T>();
            foreach (string k in AppRoot.hashService.Keys.Cast<string>().Where(k => k == key || k.StartsWith(key + ":")).ToArray())
                AppRoot.UnRegisterService(k);
        }

        private static string Start()
        {
            Sql("push_export_src", "DROP TABLE IF EXISTS T_Station, T_Waybill");
            Sql("push_export_src", "CREATE TABLE T_Station (StationId INT NOT NULL PRIMARY KEY, StationName VARCHAR(50) COMMENT '站点名称', Weight DECIMAL(10,2)) COMMENT '站点'");
            Sql("push_export_src", "INSERT INTO T_Station VALUES (1, '北京', 12.50), (2, 'Shang \"hai\"', 7.25)");
            Sql("push_export_src", "CREATE TABLE T_Waybill (WaybillNo VARCHAR(20) NOT NULL PRIMARY KEY, OrgCode VARCHAR(10), Pieces INT)");
            Sql("push_export_src", "INSERT INTO T_Waybill VALUES ('YT1', 'S001', 1), ('YT2', 'S002', 3), ('YT3', 'S001', 2)");

            // What App.InitServices registers, dropped where another test class registered it first.
            Free<IDbConnectionBuilder>(); Free<ISqlFormatterBuilder>(); Free<ISqlParserBuilder>(); Free<ISqlBuilder>(); Free<ISqlSchema>();
            Free<IDbVersionManager>(); Free<IDbLogger>(); Free<IDDHelper>();
            Free<IFLogFactory>(); Free<IProxyGenerator>(); Free<IStringSerializer>(); Free<IApiClientContainer>();
            App.InitEnvir();
            App.InitServices();
            return ExportApiServer.Start(Conn("push_export_src"), 0, "PushExport");
        }

        /// <summary>A form set up by its own Init, as the plug-in does, for an export of the given type.</summary>
        private static TestExportForm NewForm(string type, string dbName, string fileName, params DoExportParamInfo[] ps)
        {
            string url = Api.Value;
            var form = new TestExportForm();
            form.Init(new ExportData
            {
                ApiUrl = url, ApiAgent = Agent, SessionID = "S-1", UserName = "tester",
                DoExport = new DoExportInfo { ExportGuid = Guid.NewGuid().ToString(), ExportDesc = "测试导出", ExportType = type, DbName = dbName, FileName = fileName, Params = ps }
            });
            Assert.False(form.IsDisposed);
            return form;
        }

        /// <summary>Runs the action while a timer on this thread answers each message box; gives the boxes' texts.</summary>
        private static List<string> AnswerDialogs(Action action)
        {
            var texts = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    var field = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (field == null) continue;
                    texts.Add((string)field.GetValue(f));
                    f.DialogResult = DialogResult.OK;
                    f.Close();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return texts;
        }

        private static readonly DoExportParamInfo Org = new DoExportParamInfo { ParamName = "OrgCode", ParamDesc = "机构", ParamVType = VType.String, ParamValue = "S001" };

        [Fact]
        public void ListsTheTablesThroughTheApiProxy()
        {
            NewForm("Excel", null, "x", Org).Dispose();
            var tbls = ApiProxy.Get<IApiDoExport>().GetTbls(new DoExportInfo { ExportGuid = "G", Params = new[] { Org } });

            Assert.Equal(new[] { "T_Station", "T_Waybill" }, tbls.Select(t => t.TableName).ToArray());
            var station = tbls[0];
            Assert.Equal("站点", station.TableDesc);
            Assert.False(station.UseSplit);
            Assert.Equal(new[] { "StationId", "StationName", "Weight" }, station.Fields.Select(f => f.FieldName).ToArray());
            Assert.True(station.Fields[0].IsKey);
            Assert.Equal(DType.Int, station.Fields[0].FieldType);
            Assert.Equal("站点名称", station.Fields[1].FieldDesc);
            Assert.Equal(50, station.Fields[1].Length);
            Assert.True(tbls[1].UseSplit);
        }

        [Fact]
        public void ExportsToANewMariaDbSchema()
        {
            string db = "push_export_t" + Environment.TickCount % 100000;
            Sql("Sys", "DROP DATABASE IF EXISTS `" + db + "`");
            var form = NewForm("MYSQL", db, null, Org);
            string guid = form.Data.DoExport.ExportGuid;

            var dialogs = AnswerDialogs(() => form.RunMySql(new MySqlSetInfo { DbServer = Server, DbUser = "push_export", DbPassword = "push_export" }));

            Assert.Equal(new[] { "数据导出已完成, 已生成数据库[" + db + "]" }, dialogs.ToArray());
            var stations = Select(db, "SELECT StationId, StationName, Weight FROM T_Station ORDER BY StationId");
            Assert.Equal(2, stations.Rows.Count);
            Assert.Equal("北京", stations.Rows[0]["StationName"]);
            Assert.Equal("Shang \"hai\"", stations.Rows[1]["StationName"]);
            Assert.Equal(7.25m, stations.Rows[1]["Weight"]);
            // T_Waybill has the parameter's column: only the part for OrgCode S001 is exported.
            var waybills = Select(db, "SELECT WaybillNo FROM T_Waybill ORDER BY WaybillNo");
            Assert.Equal(new object[] { "YT1", "YT3" }, waybills.Rows.Cast<System.Data.DataRow>().Select(r => r[0]).ToArray());
            var log = ExportApiServer.Logs.Last(l => l.ExportGuid == guid);
            Assert.True(log.Success);
            Assert.Contains("导入表[T_Waybill]: 参数[@OrgCode=S001], 正在导入数据, 共2行", log.Log);
            Sql("Sys", "DROP DATABASE `" + db + "`");
        }

        [Fact]
        public void ExportsToAnExcelFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "push_export_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var form = NewForm("Excel", null, "stations", Org);

            var dialogs = AnswerDialogs(() => form.RunExcel(new ExcelSetInfo { Path = dir }));

            Assert.Equal(new[] { "数据导出已完成, 已生成Excel[stations]" }, dialogs.ToArray());
            XSSFWorkbook book;
            using (var stream = File.OpenRead(Path.Combine(dir, "stations.xlsx"))) book = new XSSFWorkbook(stream);
            Assert.Equal(2, book.NumberOfSheets);
            var sheet = book.GetSheet("站点");
            Assert.Equal(new[] { "StationId", "站点名称", "Weight" }, sheet.GetRow(0).Cells.Select(c => c.StringCellValue).ToArray());
            Assert.Equal(1.0, sheet.GetRow(1).GetCell(0).NumericCellValue);
            Assert.Equal("北京", sheet.GetRow(1).GetCell(1).StringCellValue);
            Assert.Equal(12.5, sheet.GetRow(1).GetCell(2).NumericCellValue);
            Assert.Equal(2, sheet.LastRowNum);
            Assert.Equal(2, book.GetSheet("T_Waybill").LastRowNum);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void FillSheetsWritesTheDataUnderTheTemplatesTextAndNumberHeadersOnly()
        {
            var template = new XSSFWorkbook();
            var header = template.CreateSheet("站点").CreateRow(0);
            header.CreateCell(0).SetCellValue("站点名称");
            header.CreateCell(1).SetCellValue(2024);
            header.CreateCell(3).SetCellValue("");
            header.CreateCell(4).SetCellValue("Weight");
            byte[] bytes;
            using (var stream = new MemoryStream()) { template.Write(stream); bytes = stream.ToArray(); }
            var table = new System.Data.DataTable();
            table.Columns.Add("Name"); table.Columns.Add("Year", typeof(int)); table.Columns.Add("Weight", typeof(double));
            table.Rows.Add("北京", 7, 12.5);

            var filled = new ExcelHelper().FillSheets(new SyraZo.ExcelSheetData { Templete = bytes, Datas = new List<SyraZo.SingleExcelSheetData> { new SyraZo.SingleExcelSheetData { Title = "站点", FirstRowIndex = 2, FirstColumnIndex = 0, Data = table } } });

            XSSFWorkbook book;
            using (var stream = new MemoryStream(filled)) book = new XSSFWorkbook(stream);
            var row = book.GetSheet("站点").GetRow(1);
            Assert.Equal("北京", row.GetCell(0).StringCellValue);
            Assert.Equal(7.0, row.GetCell(1).NumericCellValue);
            Assert.Null(row.GetCell(2));
            Assert.Null(row.GetCell(3));
            Assert.Equal(12.5, row.GetCell(4).NumericCellValue);
        }

        [Fact]
        public void ReadKeepsTheLastRowsOfASheetStartingBelowTheTop()
        {
            var book = new XSSFWorkbook();
            var sheet = book.CreateSheet("站点");
            sheet.CreateRow(2).CreateCell(0).SetCellValue("站点名称");
            sheet.CreateRow(3).CreateCell(0).SetCellValue("北京");
            byte[] bytes;
            using (var stream = new MemoryStream()) { book.Write(stream); bytes = stream.ToArray(); }

            var read = new ExcelHelper().BinaryRead(new Push.Utils.BinaryFile { FileName = "a.xlsx", FileBytes = bytes });
            Assert.Equal("北京", read.CellVal(3, 0));
        }

        [Fact]
        public void WriteLeavesADateCellWithoutValueBlank()
        {
            var sheet = new SyraZo.ExcelSheet { Title = "站点", NumRows = 1, NumColumns = 1 };
            sheet.Cells = new[] { new[] { new SyraZo.ExcelCell { Type = SyraZo.ExcelCellType.DATETIME } } };

            var file = new ExcelHelper().BinaryWrite("a.xlsx", sheet);

            XSSFWorkbook book;
            using (var stream = new MemoryStream(file.FileBytes)) book = new XSSFWorkbook(stream);
            Assert.Equal(NPOI.SS.UserModel.CellType.Blank, book.GetSheetAt(0).GetRow(0).GetCell(0).CellType);
        }

        [Fact]
        public void FillTableWithoutAnIgnoreTitleLineLeavesOutTheHeaderRow()
        {
            var book = new XSSFWorkbook();
            var sheet = book.CreateSheet("站点");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("站点名称");
            sheet.CreateRow(1).CreateCell(0).SetCellValue("北京");
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            using (var stream = File.Create(path)) book.Write(stream);
            var table = new System.Data.DataTable();
            table.Columns.Add("StationName").Caption = "站点名称";

            new ExcelHelper().FillTable(path, "", table);

            File.Delete(path);
            Assert.Equal(new object[] { "北京" }, table.Rows.Cast<System.Data.DataRow>().Select(r => r[0]).ToArray());
        }

        [Fact]
        public void AFailedApiCallThrowsTheServersCodeAndMessage()
        {
            NewForm("Excel", null, "x").Dispose();
            var e = Assert.Throws<WarnException>(() => ApiProxy.Get<IApiDoExport>().GetData(new DoExportInfo { ExportGuid = "G", Params = new DoExportParamInfo[0] }, "T_Missing"));
            Assert.Equal(9000001, e.ErrCode);
            Assert.Equal("表[T_Missing]不存在", e.Message);
        }

        [Fact]
        public void AFailedExportIsShownAndLoggedToTheApi()
        {
            var form = NewForm("MYSQL", "push_export_never", null);
            string guid = form.Data.DoExport.ExportGuid;

            var dialogs = AnswerDialogs(() => form.RunMySql(new MySqlSetInfo { DbServer = Server, DbUser = "push_export", DbPassword = "wrong" }));

            Assert.Single(dialogs);
            Assert.Contains("push_export", dialogs[0]);
            var log = ExportApiServer.Logs.Last(l => l.ExportGuid == guid);
            Assert.False(log.Success);
            Assert.Contains("系统异常: " + dialogs[0], log.Log);
            Assert.False(form.IsDisposed);
            form.Dispose();
        }

        [Fact]
        public void AFailedSetupShowsTheErrorAndOpensNoForm()
        {
            dynamic p = new ExpandoObject();
            p.data = "{\"ApiUrl\":\"http://127.0.0.1:1/Api\",\"UserName\":\"tester\"}";
            var plugin = new ExportPlugin();

            var dialogs = AnswerDialogs(() => ((Task<object>)plugin.Execute(p)).GetAwaiter().GetResult());

            Assert.Single(dialogs);
            Assert.Empty(Application.OpenForms.Cast<Form>().OfType<ExportForm>());
        }
    }
}
