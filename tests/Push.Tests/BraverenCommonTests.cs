using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Push.Api2.Core;
using Push.BRAVEREN.Common;
using Push.Core;
using Push.Core.Caching;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.Query;
using Push.Data.Server;
using Push.Utils;
using SyraZo;
using Xunit;
using Xunit.Abstractions;

namespace Push.Tests
{
    /// <summary>
    /// The ERP server's session service as it hands it to Push.BRAVEREN.Common: logged-in sessions by id,
    /// the current one bound to the logical call (it flows into tasks, as the caching loads data on a pool thread).
    /// </summary>
    public class ErpSessionService : ISessionService
    {
        private readonly Dictionary<string, SessionState> sessions = new Dictionary<string, SessionState>();
        private readonly AsyncLocal<SessionState> current = new AsyncLocal<SessionState>();

        public SessionState Login(SessionData data)
        {
            var state = new SessionState(data);
            lock (sessions) sessions[data.SessionID] = state;
            current.Value = state;
            return state;
        }
        public void Logout(string sessionId) { lock (sessions) sessions.Remove(sessionId); }
        public void GLogout(string sessionId) => Logout(sessionId);
        public SessionState FindOrNull(string sessionId) { lock (sessions) return sessions.TryGetValue(sessionId, out var s) ? s : null; }
        public SessionState Reload(string sessionId) => FindOrNull(sessionId);
        public SessionState Activate(string sessionId) => Binding(sessionId);
        public SessionState Binding(string sessionId) => current.Value = FindOrNull(sessionId);
        public void Unactivate() => current.Value = null;
        public void UpdateClientID(string sessionId, string clientId) => FindOrNull(sessionId)?.SetClient(clientId);
        public void UpdateSOrg(string sessionId, string sOrgId, string sLegalId) => FindOrNull(sessionId)?.SetSOrg(sOrgId, sLegalId);
        public string CurrentID => current.Value?.SessionID;
        public SessionState Current => current.Value ?? throw new WarnException(1, "no session");
        public SessionState CurrentOrNull => current.Value;
        public SessionUser CurrentUser => current.Value?.ToUser();
    }

    /// <summary>The ERP server's system data: precision, currencies and company variables.</summary>
    public class ErpSysDataProvider : ISysDataProvider
    {
        public bool IsUsed => false;
        public string CalcVersion<TData>() => "1";
        public string CalcKey<TData>() => typeof(TData).Name;
        public TData InitData<TData>()
        {
            object data = null;
            if (typeof(TData) == typeof(Precision))
            {
                var p = new Precision();
                p.BeginWrite();
                p.Quantity = 3; p.Price = 4; p.Money = 2; p.Rate = 6; p.Percent = 2; p.Duration = 1;
                p.EndWrite();
                data = p;
            }
            else if (typeof(TData) == typeof(Currencies))
            {
                var c = new Currencies();
                c.BeginWrite();
                c.Add("CNY", 2);
                c.Add("JPY", 0);
                c.EndWrite();
                data = c;
            }
            else if (typeof(TData) == typeof(Variables))
            {
                var v = new Variables();
                v.BeginWrite();
                v.CurrID = "CNY"; v.CorpID = "C01"; v.CorpName = "Corp"; v.SOrgID = "S01"; v.SLegalID = "L01";
                v.EndWrite();
                data = v;
            }
            return (TData)data;
        }
    }

    /// <summary>The ERP server's user data, built from the current session.</summary>
    public class ErpUserDataProvider : IUserDataProvider
    {
        public bool IsUsed => false;
        public string CalcVersion<TData>() => "1";
        public string CalcKey<TData>() => typeof(TData).Name + "/" + SessionUser.GetCurrent().SessionID;
        public TData InitData<TData>()
        {
            var user = SessionUser.GetCurrent();
            var v = new UserVariables();
            v.BeginWrite();
            v.SessionID = user.SessionID; v.UserSign = user.UserSign; v.UserName = user.UserName; v.DepID = user.DepID;
            v.EndWrite();
            return (TData)(object)v;
        }
    }

    /// <summary>The ERP server's memory pool (LocalOS.Memory).</summary>
    public class ErpMemory : IMemory
    {
        public readonly Dictionary<string, object> Items = new Dictionary<string, object>();
        public void Set(string key, object value, int minutes) { lock (Items) Items[key] = value; }
        public object Get(string key) { lock (Items) return Items.TryGetValue(key, out var v) ? v : null; }
        public void Remove(string key) { lock (Items) Items.Remove(key); }
        public bool Contains(string key) { lock (Items) return Items.ContainsKey(key); }
    }

    /// <summary>The ERP model's code table, as the ERP server registers it in DbModel (by class name).</summary>
    public class ABHshA : DbTable
    {
        public ABHshA() : base("ABHshA", "Default")
        {
            AddDbKey("HashField", DType.NVarChar, 30, DbKeyRule.Customer);
            AddDbKey("HashKey", DType.NVarChar, 30, DbKeyRule.Customer);
            AddDbKey("VID", DType.NVarChar, 30, DbKeyRule.Customer);
            AddDbCol("VName", DType.NVarChar, 50);
            AddDbCol("VLang", DType.NVarChar, 200);
            AddDbCol("LineNum", DType.Int, 4);
        }
    }

    /// <summary>A model table kept under an id of its own (ParcelDraft) with T_Parcel's name and columns.</summary>
    public class ParcelDraft : T_Parcel { }

    [Table("ParcelDraft")]
    public class ParcelDraftInfo : ParcelInfo
    {
        public ParcelDraftInfo(RecordSchema schema) : base(schema) { }
    }

    /// <summary>An ERP service built on a common contract, as the ERP server declares it.</summary>
    [ApiService("ParcelSync", "1.0")]
    public interface IApiParcelSync : IApiSyncData
    {
    }

    /// <summary>
    /// Push.BRAVEREN.Common with the services the ERP server hands in (session, system and user data, memory,
    /// string serializer) and the MariaDB connection of MySqlDataTests.
    /// </summary>
    [Collection("AppEnvironment")]
    public class BraverenCommonTests
    {
        private static readonly ErpSessionService session = new ErpSessionService();
        private static readonly ErpMemory memory = new ErpMemory();
        private readonly ITestOutputHelper output;

        public BraverenCommonTests(ITestOutputHelper output)
        {
            this.output = output;
            var log = DbSetup.Init();
            string connStr = Environment.GetEnvironmentVariable("PUSH_TEST_MYSQL")
                ?? "Server=127.0.0.1;Port=3306;Database=push_test;Uid=push_test;Pwd=push_test";
            DbSetup.Connect(log, DbProvider.MySql, "push_test", DbHelper.BuildConnectionBuilder(DbProvider.MySql).NormalizeConnectionString(connStr));
            DbModel.InitTables(typeof(ABHshA));
            Reg<IStringSerializer>(new NewtonsoftSerializer());
            Reg<ISessionService>(session);
            Reg<ISysDataProvider>(new ErpSysDataProvider());
            Reg<IUserDataProvider>(new ErpUserDataProvider());
            Reg<IMemory>(memory);
            session.Login(new SessionData { SessionID = "S-U01", UserSign = "U01", UserName = "Lee", DepID = "D01" });
        }

        private static void Reg<T>(T service)
        {
            if (!AppRoot.IsRegister<T>()) AppRoot.Register<T>(service);
        }

        private static void NewParcelTable(params (int id, string code, decimal weight)[] rows)
        {
            NewTable("T_Parcel");
            foreach (var r in rows)
            {
                var p = InfoCreater.NewInfo<ParcelInfo>();
                p.ParcelId = r.id; p.BarCode = r.code; p.Weight = r.weight;
                DbFactory.Create(p);
            }
        }

        private static void NewTable(string name)
        {
            var t = DbModel.GetTable(name);
            var cols = t.Columns.Cast<DbColumn>().Select(c => new SqlColumn { Name = c.Name, Type = c.Type, Size = c.Size, Nullable = false }).ToArray();
            var pk = new SqlPrimaryKey { Name = "PK_" + name, Columns = t.DbKeys.Select(c => c.Name).ToArray() };
            DbManager.Execute(dbConn =>
            {
                dbConn.ExecuteNonQuery(new DbCommand("DROP TABLE IF EXISTS `" + name + "`"));
                dbConn.ExecuteNonQuery(new DbCommand(DbHelper.GetSqlBuilder(dbConn.Provider).CreateTable(name, pk, cols)));
            });
        }

        private static RecordInfo NewRecord(params RecordField[] fields) => new RecordInfo(new RecordSchema(fields));

        // J9: the current user comes from the caller's session service, also on a task started under it.
        [Fact]
        public void SessionUserComesFromTheCallersSessionAlsoInATask()
        {
            Assert.Equal("U01", SessionUser.GetCurrent().UserSign);
            Assert.Equal("Lee", UserData.Variables.UserName);

            string seen = null;
            var done = new ManualResetEventSlim();
            TaskHelper.StartNew(() => { seen = SessionUser.GetCurrent().UserSign; done.Set(); });
            Assert.True(done.Wait(5000));
            Assert.Equal("U01", seen);

            session.Unactivate();
            Assert.Same(SessionUser.SYS, SessionUser.GetCurrent());
        }

        // J5: audit fields stamped from the session user and the system variables.
        [Fact]
        public void AuditFieldsAreStampedFromSessionAndSystemData()
        {
            var info = NewRecord(new RecordField("SOrgID", VType.String), new RecordField("SLegalID", VType.String),
                new RecordField("OpUserSign", VType.String), new RecordField("OpUserName", VType.String),
                new RecordField("OpDate", VType.DateTime), new RecordField("OpTime", VType.Int),
                new RecordField("ChUserSign", VType.String), new RecordField("IsClose", VType.String), new RecordField("ClDate", VType.DateTime));
            SystemFields.FillOp(info);
            SystemFields.FillCh(info);
            SystemFields.FillClose(info);

            Assert.Equal(new object[] { "S01", "L01", "U01", "Lee", DateTime.Today, "U01", "Y", DateTime.Today },
                new[] { info["SOrgID"], info["SLegalID"], info["OpUserSign"], info["OpUserName"], info["OpDate"], info["ChUserSign"], info["IsClose"], info["ClDate"] });
            int time = (int)info["OpTime"];
            Assert.InRange(time % 100, 0, 59);
            Assert.InRange(time / 100, 0, 23);
        }

        // J6 (PrintFields, LookupFactory.cs): print count, user and date stamped on a document, the changed fields listed.
        [Fact]
        public void PrintStampCountsUpAndListsTheFields()
        {
            var info = NewRecord(new RecordField("PrnCount", VType.Int), new RecordField("PrnUserSign", VType.String),
                new RecordField("PrnDate", VType.DateTime), new RecordField("Copies", VType.Int));
            info["PrnCount"] = 1;
            var cust = new PrintCustFillInfo { CountFields = new[] { "Copies" } };

            var fields = PrintFields.FillPrnData(info, "U01", "Lee", cust);

            Assert.Equal(new[] { "PrnCount", "Copies", "PrnUserSign", "PrnDate" }, fields);
            Assert.Equal(new object[] { 2, 1, "U01", DateTime.Today }, new[] { info["PrnCount"], info["Copies"], info["PrnUserSign"], info["PrnDate"] });
        }

        // J10: money rounded to the smaller of the system and currency digits, converted by rate.
        [Fact]
        public void MoneyRoundsByPrecisionAndCurrency()
        {
            var cny = Money.Create(10.456m);
            Assert.Equal(10.46m, cny.Amount);
            Assert.Equal("CNY", cny.Currency.CurrID);

            var jpy = Money.Create(1234.5m, Currency.Create("JPY", 0.05m));
            Assert.Equal(0, jpy.Digits);
            output.WriteLine($"{cny} / {jpy} / {jpy.ToLocal()}");
            Assert.Equal(Math.Round(1234.5m, 0, MidpointRounding.AwayFromZero) * 0.05m, jpy.ToLocal().Amount);
            Assert.Equal(1.2346m, 1.23456m.ToPrice());
            Assert.Throws<WarnException>(() => Currency.Create("USD", 1m));
        }

        // J10: a sum that is already of mixed rates stays so when a plain amount of its rate is added.
        [Fact]
        public void MoneyOfMixedRatesStaysMixedWhenAPlainAmountIsAdded()
        {
            var mixed = Money.Create(10m, Currency.Create("JPY", 0.05m)) + Money.Create(10m, Currency.Create("JPY", 0.06m));
            var sum = mixed + Money.Create(1m, Currency.Create("JPY", 0.05m));
            Assert.True(sum.IsComplex);
            Assert.Throws<WarnException>(() => sum.ToLocal());
        }

        // J10: quantities compared with null by == and != give a bool.
        [Fact]
        public void QuantityComparedWithNullGivesABool()
        {
            Quantity none = null;
            var qty = Quantity.Create(2m);
            Assert.Equal(new[] { false, true, true, false }, new[] { qty == none, qty != none, none == null, none != null });
        }

        // J8: system, precision and user values as query parameters and macro values.
        [Fact]
        public void SystemParametersReachQueriesAndMacros()
        {
            var ps = SQLHelper.GetSystemParameters().Cast<IParameter>().ToDictionary(p => p.Name, p => p.Value);
            Assert.Equal("CNY", ps["Sys_CurrID"]);
            Assert.Equal(2m, ps["Sys_Money"]);
            Assert.Equal("U01", ps["Sys_UserSign"]);

            var order = new DataTable("Order");
            order.Columns.Add("No");
            order.Rows.Add("A1");
            string text = Macro.Interpret("[Order:No] by [@Sys_UserSign] in [@Sys_CurrID]", MacroHelper.AsValue(order.Rows[0]));
            Assert.Equal("A1 by U01 in CNY", text);
        }

        // J1: SQL text in the MSSQL, MySQL and ADO forms run on the configured connection, with system parameters.
        [Fact]
        public void SqlTextRunsInEachSyntaxWithSystemParameters()
        {
            NewParcelTable((1, "U01", 1.5m), (2, "JT0002", 2m), (3, "U01", 3m));

            var ms = SQLHelper.ExecuteDataTable(new SQLSettings { SqlText = "Select ParcelId From T_Parcel Where BarCode = @Sys_UserSign Order By ParcelId" });
            Assert.Equal(new[] { 1, 3 }, ms.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToArray());

            var my = SQLHelper.ExecuteScalar(new SQLSettings { Syntax = SQLSyntax.MYSQL, SqlText = "Select Count(*) From T_Parcel Where Weight > 1.5" });
            Assert.Equal(2, Convert.ToInt32(my));

            var ado = new SQLSettings { Syntax = SQLSyntax.ADO, SqlText = "select BarCode from T_Parcel where ParcelId = @Id" };
            ado.Parameters.Add(new ValueParameter("Id", VType.Int) { Value = 2 });
            Assert.Equal("JT0002", SQLHelper.ExecuteScalar(ado));
        }

        // J1: in the ADO form a substitution parameter replaces only its own whole name, not the start of a longer one.
        [Fact]
        public void AdoSqlSubstitutesAParameterOnlyWhereItsWholeNameStands()
        {
            NewParcelTable((1, "JT0001", 1m), (2, "JT0002", 2m), (3, "JT0003", 3m));
            var ado = new SQLSettings { Syntax = SQLSyntax.ADO, SqlText = "select count(*) from T_Parcel where @Id > @IdMin" };
            ado.Parameters.Add(new InsteadParameter("Id") { Value = "ParcelId" });
            ado.Parameters.Add(new ValueParameter("IdMin", VType.Int) { Value = 1 });
            Assert.Equal(2, Convert.ToInt32(SQLHelper.ExecuteScalar(ado)));
        }

        // J1: an empty multi-value parameter in the ADO form drops its own condition only, not the others before it.
        [Fact]
        public void AdoSqlEmptyMultiValueParameterKeepsTheOtherConditions()
        {
            NewParcelTable((1, "A", 1m), (2, "B", 2m), (3, "C", 3m));
            var ado = new SQLSettings { Syntax = SQLSyntax.ADO, SqlText = "select count(*) from T_Parcel where Weight > 1 and BarCode in @Codes" };
            ado.Parameters.Add(new MultiParameter("Codes", VType.String) { MultiValues = new object[0] });
            Assert.Equal(2, Convert.ToInt32(SQLHelper.ExecuteScalar(ado)));
        }

        // J1: a row count runs on the connection the SQL text's first line (or the settings) name.
        [Fact]
        public void RowCountRunsOnTheConnectionTheSettingsName()
        {
            AppConfig.Register<DbConnectionConfig>("Info", new DbConnectionConfig { ConfigKey = "Info", Provider = DbProvider.MySql, Database = "information_schema",
                ConnectionString = new MySql.Data.MySqlClient.MySqlConnectionStringBuilder(DbConfig.Default.ConnectionString) { Database = "information_schema" }.ConnectionString });
            string text = "select SCHEMA_NAME from SCHEMATA where SCHEMA_NAME = 'information_schema'";
            Assert.Equal(new[] { 1, 1 }, new[] { SQLHelper.ExecuteDataRows(new SQLSettings { Syntax = SQLSyntax.MYSQL, SqlText = "--Config:DbConnect=Info\n" + text }),
                SQLHelper.ExecuteDataRows(new SQLSettings { Syntax = SQLSyntax.ADO, ConfigKey = "Info", SqlText = text }) });
        }

        // J7: a code table read as a dropdown lookup (value, text) in its line order.
        [Fact]
        public void CodeTableLookupListsItsValuesInLineOrder()
        {
            NewTable("ABHshA");
            foreach (var row in new[] { ("PCS", "Piece", 2), ("BOX", "Box", 1), ("KG", "Kilo", 3) })
            {
                DbManager.ExecuteNonQuery(new DbCommand("insert into ABHshA (HashField, HashKey, VID, VName, VLang, LineNum) values (@f, @k, @v, @n, '', @l)",
                    new[] { new DbParameter("@f", DType.NVarChar, "Unit"), new DbParameter("@k", DType.NVarChar, row.Item1 == "KG" ? "W" : "DF"),
                        new DbParameter("@v", DType.NVarChar, row.Item1), new DbParameter("@n", DType.NVarChar, row.Item2), new DbParameter("@l", DType.Int, row.Item3) }));
            }

            var lookup = LookupFactory.Create("Unit");
            Assert.Equal(new[] { "BOX", "PCS" }, lookup.Data.Rows.Cast<DataRow>().Select(r => (string)r["VID"]).ToArray());
            Assert.Equal("Piece", lookup.GetTextByValue("PCS"));
            Assert.Equal("Kilo", LookupFactory.Create("Unit", "W").GetTextByValue("KG"));
        }

        // J3: key criteria built from the table and a key value, then a delete by them.
        [Fact]
        public void KeyCriteriaDeleteOneRecord()
        {
            NewParcelTable((1, "A", 1m), (2, "B", 2m));
            var t = DbModel.GetTable("T_Parcel");
            var key = KeyHelper.AsKey("T_Parcel", 2);

            Assert.Equal(1, SQLHelper.Delete(t, KeyHelper.BuildCriterias(t, key)));
            Assert.False(DbFactory.Exists<ParcelInfo>(2));
            Assert.True(DbFactory.Exists<ParcelInfo>(1));
        }

        // J2: a query's result kept in the caller's memory pool and reused.
        [Fact]
        public void CachedQueryIsRunOnceAndReused()
        {
            NewParcelTable((1, "A", 1m));
            var t = DbModel.GetTable("T_Parcel");
            var first = SQLMemory.ExecQuery(new SelectQuery().From(t).Select(t["BarCode"]));
            var again = SQLMemory.ExecQuery(new SelectQuery().From(t).Select(t["BarCode"]));

            Assert.Equal("A", first.Rows[0][0]);
            Assert.Same(first, again);
        }

        // J4: a DataTable read as typed records and written back.
        [Fact]
        public void DataTableAndRecordTableConvert()
        {
            var dt = new DataTable("T_Parcel");
            dt.Columns.Add("ParcelId", typeof(int));
            dt.Columns.Add("BarCode", typeof(string));
            dt.Rows.Add(5, "JT5");

            var records = DataHelper.ToTable<ParcelInfo>(dt);
            Assert.Equal("JT5", records[0].BarCode);
            Assert.Equal(5, records[0].ParcelId);

            var back = DataHelper.ToTable(records);
            Assert.Equal("JT5", back.Rows[0]["BarCode"]);
        }

        // J11: a legacy 7.5 XML document read into a record by rules.
        [Fact]
        public void LegacyXmlBecomesARecord()
        {
            string xml = "<Info Name=\"Brivato.Erp.Models.Parcel, Brivato.Erp\"><F N=\"ParcelId\">9</F><F N=\"BarCode\">JT9</F>"
                + "<F N=\"Caption\">&lt;Display&gt;&lt;Caption&gt;&lt;en-US&gt;Box&lt;/en-US&gt;&lt;/Caption&gt;&lt;/Display&gt;</F></Info>";
            var doc = AIO75Helper.ReadXml(xml);
            Assert.Equal("Parcel", doc.Name);

            var seen = new List<string>();
            var parcel = doc.ToBRAVEREN<ParcelInfo>(new AIO75To8Rule[0], (info, src, prop) => seen.Add(prop.Name));
            Assert.Equal(9, parcel.ParcelId);
            Assert.Equal("JT9", parcel.BarCode);
            Assert.Equal(new[] { "ParcelId", "BarCode", "Caption" }, seen);
            Assert.True(doc.Props["Caption"].IsDisplay);
        }

        // J12: an attachment list kept as XML in a field.
        [Fact]
        public void AttachmentListRoundTripsThroughXml()
        {
            var link = AttachHelper.NewLink("a.pdf", "http://127.0.0.1/a.pdf", "1", "note");
            var xml = AttachHelper.ToAttachment(new List<AttachLineInfo> { link });

            var back = AttachHelper.LoadAttachs(xml).Single();
            Assert.Equal(new[] { link.ID, "a.pdf", "http://127.0.0.1/a.pdf", "L", "note" },
                new[] { back.ID, back.FileName, back.FilePath, back.AttType, back.UserText });
        }

        // J13: the custom JSON form of system data (ICustJson through CustJsonConverter) and a localised text.
        [Fact]
        public void SystemDataAndTextsRoundTripThroughJson()
        {
            string json = JsonConvert.SerializeObject(SysData.Precision);
            output.WriteLine(json);
            var back = JsonConvert.DeserializeObject<Precision>(json);
            Assert.Equal(new[] { 3, 4, 2, 6 }, new[] { back.Quantity, back.Price, back.Money, back.Rate });
            Assert.Throws<WarnException>(() => back.Money = 5);

            Assert.Equal("\"箱\"", JsonConvert.SerializeObject(new LocaleString("箱", null)));
        }

        // J14: an ERP service contract read the way the Api2 server registers it.
        [Fact]
        public void ServiceContractIsReadByTheApiServer()
        {
            var service = new ApiServiceInfo(typeof(IApiParcelSync));
            Assert.Equal(new[] { "SyncData", "SyncRemove" }, service.Methods.Select(m => m.Name).ToArray());
            Assert.All(service.Methods, m => Assert.Equal(ApiMethod.Post, m.Method));
        }

        // J15: wrapped exceptions unwrapped, image and text files recognised by their first bytes.
        [Fact]
        public void HelpersUnwrapExceptionsAndReadFileHeads()
        {
            var inner = new WarnException(42, "stock too low");
            Assert.Same(inner, ExceptHelper.GetInner(new ShellException(new TargetInvocationException(inner))));

            Assert.Equal("png", ImageFormatDetector.GetImageExtension(new byte[] { 137, 80, 78, 71, 13, 10 }));
            Assert.Equal("application/octet-stream", ImageFormatDetector.GetImageMIME(new byte[] { 1, 2, 3 }));

            Assert.Same(Encoding.UTF8, PlatFileHelper.GetEncoding(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes("箱子")).ToArray()));
            Assert.Same(Encoding.Unicode, PlatFileHelper.GetEncoding(Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes("箱子")).ToArray()));
        }

        // J16: action parameters handed in as parsed JSON, not as its text.
        [Fact]
        public void ActionParamsAreReadFromParsedJson()
        {
            var p = ActionHelper.AsParams(Newtonsoft.Json.Linq.JObject.Parse("{\"$values\":[{\"Key\":\"Mode\",\"Value\":\"Copy\"}]}"));
            Assert.Equal("Copy", p["Mode"]);
        }

        // J17: a named colour written with a space after its colon.
        [Fact]
        public void FontStyleReadsANamedColourAfterASpace()
        {
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), new FontDefined("Family:Arial;Color: Red").Color.ToArgb());
        }

        // J18: a text file's content without its byte-order mark.
        [Fact]
        public void FileContentIsReadWithoutItsByteOrderMark()
        {
            Assert.Equal("箱子", PlatFileHelper.GetContent(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes("箱子")).ToArray()));
            Assert.Equal("箱子", PlatFileHelper.GetContent(Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes("箱子")).ToArray()));
        }

        // J19: a scalar asked on the caller's open connection sees what its transaction wrote.
        [Fact]
        public void ScalarRunsOnTheCallersConnectionInItsTransaction()
        {
            NewParcelTable((1, "A", 1m));
            using (var conn = DbHelper.BuildConnection("Default", DbIntention.ReadWrite))
            {
                conn.Open();
                conn.BeginTransaction(DbTransactionOptions.Default);
                conn.ExecuteNonQuery(new DbCommand("insert into T_Parcel (ParcelId, BarCode, Weight) values (2, 'B', 2)"));
                var my = SQLHelper.ExecuteScalar(conn, new SQLSettings { Syntax = SQLSyntax.MYSQL, SqlText = "Select Count(*) From T_Parcel" });
                var ado = SQLHelper.ExecuteScalar(conn, new SQLSettings { Syntax = SQLSyntax.ADO, SqlText = "select count(*) from T_Parcel" });
                conn.Rollback();
                Assert.Equal(new[] { 2, 2 }, new[] { Convert.ToInt32(my), Convert.ToInt32(ado) });
            }
        }

        // J20: records of a table whose name is not its id go into the temp table made for that id.
        [Fact]
        public void TempTableTakesRecordsOfATableNamedApartFromItsId()
        {
            DbModel.InitTables(typeof(ParcelDraft));
            var draft = InfoCreater.NewInfo<ParcelDraftInfo>();
            draft.ParcelId = 7; draft.BarCode = "JT7"; draft.Weight = 1m;
            object count = null;
            DbManager.Execute(dbConn =>
            {
                using (var temp = new SQLTemp())
                {
                    temp.NewTable("ParcelDraft");
                    temp.Insert(draft);
                    count = dbConn.ExecuteScalar(new DbCommand("select count(*) from Tmp_ParcelDraft"));
                }
            });
            Assert.Equal(1, Convert.ToInt32(count));
        }
    }
}
