using System.Linq;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.Query;
using Push.Data.Server;
using Xunit;
using Xunit.Abstractions;

namespace Push.Tests
{
    [Table("T_StampParcel")]
    [TimeStamp]
    public class StampParcelInfo : RecordInfo, ITimeStamp
    {
        public StampParcelInfo(RecordSchema schema) : base(schema) { }
        [KeyProperty]
        public int ParcelId { get { return this["ParcelId"].ToInt(); } set { this["ParcelId"] = value; } }
        [Property]
        public decimal Weight { get { return this["Weight"].ToDecimal(); } set { this["Weight"] = value; } }
        public long TimeStamp { get; set; }
    }

    public class T_StampParcel : DbTable
    {
        public T_StampParcel() : base("T_StampParcel", "Default")
        {
            AddDbKey("ParcelId", DType.Int, 4, DbKeyRule.Customer);
            AddDbCol("Weight", DType.Money, 16);
            AddDbCol("DateTimeStamp", DType.BigInt, 8);
        }
    }

    /// <summary>
    /// The SQL Server dialect (044): no server runs here, so its jobs are checked on the T-SQL that
    /// Push.Data.Server's builders produce with it.
    /// </summary>
    [Collection("AppEnvironment")]
    public class MsSqlTextTests
    {
        private readonly ITestOutputHelper output;
        private readonly MapParameter pa;

        public MsSqlTextTests(ITestOutputHelper output)
        {
            this.output = output;
            DbSetup.Connect(DbSetup.Init(), DbProvider.MsSql, "push_test", "Server=127.0.0.1;Database=push_test");
            pa = new MapParameter(typeof(ParcelInfo));
        }

        private static ParcelInfo NewParcel()
        {
            var p = InfoCreater.NewInfo<ParcelInfo>();
            p.ParcelId = 2;
            p.BarCode = "JT0002";
            p.Weight = 3.5m;
            return p;
        }

        private string Text(ISqlQuery query) => Text(pa, query);

        private string Text(MapParameter pa, ISqlQuery query)
        {
            DbCommand command = pa.BuildCommand(query);
            output.WriteLine(command.CommandText);
            foreach (DbParameter p in command.Parameters) output.WriteLine("{0} = {1}", p.Name, p.Value);
            return OneLine(command.CommandText);
        }

        private static string OneLine(string sql) => System.Text.RegularExpressions.Regex.Replace(sql, @"\s+", " ");

        [Fact]
        public void InsertAndUpdate()
        {
            pa.Fmt.TableRenamed = false;
            var info = NewParcel();
            string insert = Text(new DbInsertBuilder(pa.Schema, pa.Parameters, pa.Fmt).Build(info));
            Assert.Equal("Insert Into [T_Parcel]([ParcelId], [BarCode], [Weight]) Values (@ParcelId, @BarCode, @Weight)", insert);
            Assert.Equal(new object[] { 2, "JT0002", 3.5m }, pa.Parameters.Cast<DbParameter>().Select(p => p.Value).ToArray());

            var pu = new MapParameter(typeof(ParcelInfo));
            pu.Fmt.TableRenamed = false;
            string update = Text(pu, new DbUpdateBuilder(pu.Schema, pu.Parameters, pu.Fmt).BuildByColumns(info, "Weight"));
            Assert.Equal("Update [T_Parcel] Set [Weight] = @Weight Where [ParcelId] = @ParcelId", update);
        }

        [Fact]
        public void ColumnUpdateOfARecordTableSetsTheTimeStamp()
        {
            DbModel.InitTables(typeof(T_StampParcel));
            var sp = new MapParameter(typeof(StampParcelInfo));
            sp.Fmt.TableRenamed = false;
            var info = InfoCreater.NewInfo<StampParcelInfo>();
            info.ParcelId = 2;
            info.Weight = 3.5m;
            var table = new RecordTable<StampParcelInfo>(info.Schema) { info };
            string update = Text(sp, new DbUpdateBuilder(sp.Schema, sp.Parameters, sp.Fmt).BuildByColumns(table, "Weight"));
            Assert.Contains("[DateTimeStamp]", update);
            Assert.NotEqual(0L, info.TimeStamp);
        }

        [Fact]
        public void SelectWithPaging()
        {
            var fmt = DbHelper.BuildFormatter(DbProvider.MsSql);
            var t = DbModel.GetTable("T_Parcel");
            var query = new SelectQuery().From(t).Select(t["ParcelId"], t["BarCode"]).Where(t["Weight"] > 1);
            var dbParams = new DbParameterCollection();
            string sql = query.ToNoOrderSql(dbParams, fmt);
            string order = new Order(query.AsTable().As("S0")["ParcelId"], SqlKeys.Direction.Desc).ToSqlString(dbParams, fmt);
            string paging = DbHelper.GetSqlBuilder(DbProvider.MsSql).Paging(sql, order, 20, 10);
            output.WriteLine(paging);
            Assert.Equal("Select S1.* From ( Select ROW_NUMBER() OVER (Order By [S0].[ParcelId] Desc) RowNum, S0.* From ( "
                + "Select [ParcelId], [BarCode] From [T_Parcel] Where [Weight] > @P0 ) S0 ) S1 "
                + "Where S1.RowNum > 20 And S1.RowNum <= 30 Order By S1.RowNum", OneLine(paging));
            Assert.Equal(1, Assert.Single(dbParams).Value);
        }

        [Fact]
        public void AlterColumnDropsTheDefaultConstraintFirst()
        {
            string sql = DbHelper.GetSqlBuilder(DbProvider.MsSql).AlterColumn("T_Parcel",
                new SqlColumn { Name = "BarCode", Type = DType.NVarChar, Size = 50, DefValue = "-" });
            output.WriteLine(sql);
            int drop = sql.IndexOf("DROP CONSTRAINT [DF_T_Parcel_BarCode]");
            Assert.True(drop >= 0 && drop < sql.IndexOf("ALTER COLUMN [BarCode]"), sql);
            Assert.True(sql.IndexOf("ADD  CONSTRAINT [DF_T_Parcel_BarCode]") > sql.IndexOf("ALTER COLUMN [BarCode]"), sql);
        }

        private string Parsed(string sqlText, SqlParserInput input)
        {
            var parser = DbHelper.BuildSelectParser(DbProvider.MsSql);
            parser.Inject(sqlText, input);
            parser.Resolve();
            return OneLine(parser.Query.ToSqlString(new DbParameterCollection(), DbHelper.BuildFormatter(DbProvider.MsSql)));
        }

        [Fact]
        public void ParserKeepsTheJoinsAndTheirConditions()
        {
            DbModel.InitTables(typeof(T_StampParcel));
            string sql = Parsed("Select T0.BarCode From T_Parcel T0 Left Join T_StampParcel On T0.ParcelId = T_StampParcel.ParcelId", new SqlParserInput());
            output.WriteLine(sql);
            Assert.Contains("Left Join [T_StampParcel] On [T0].[ParcelId] = [T_StampParcel].[ParcelId]", sql);

            sql = Parsed("Select T0.BarCode From T_Parcel T0 Left Outer Join T_StampParcel S On T0.ParcelId = S.ParcelId Where T0.Weight > 1", new SqlParserInput());
            output.WriteLine(sql);
            Assert.Equal("Select [T0].[BarCode] From [T_Parcel] [T0] Left Join [T_StampParcel] [S] On [T0].[ParcelId] = [S].[ParcelId] Where [T0].[Weight] > @P0", sql);
        }

        [Fact]
        public void ReadCasePassesOverAWordBeforeCase()
        {
            var read = System.Threading.Tasks.Task.Run(() => Push.Data.SqlServer.MsSqlParser.ReadCase("(1) Case When Weight > 1 Then 1 Else 0 End"));
            Assert.True(read.Wait(5000), "ReadCase did not return");
            Assert.Equal("Weight > 1", Assert.Single(read.Result.When));
            Assert.Equal("0", read.Result.Else);
        }

        [Fact]
        public void LiteralNumberKeepsItsPointOnACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal("1.25", DbHelper.BuildFormatter(DbProvider.MsSql).ValueFormat(1.25m));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ParserSubstitutesOnlyTheWholeParameterName()
        {
            var input = new SqlParserInput();
            input.Parameters.Add(new InsteadParameter("W") { Value = "Weight" });
            input.Parameters.Add(new ValueParameter("WMin", VType.Decimal) { Value = 1m });
            string sql = Parsed("Select BarCode From T_Parcel Where @W > @WMin", input);
            output.WriteLine(sql);
            Assert.Equal("Select [BarCode] From [T_Parcel] Where [Weight] > @WMin", sql);
        }

        [Fact]
        public void LockingReadTakesAnUpdateLock()
        {
            pa.Fmt.TableRenamed = true;
            var query = (SelectQuery)new DbSelectBuilder(pa.Schema, pa.Parameters, pa.Fmt, FindOptions.Default).FindByKey(PrimaryKey.Build("ParcelId", 2));
            query.SetLock(LockMode.ExclusiveLock);
            Assert.Equal("Select [T0].[ParcelId], [T0].[BarCode], [T0].[Weight] From [T_Parcel] [T0] With(UpdLock) "
                + "Where [T0].[ParcelId] = @ParcelId", Text(query));
        }
    }
}
