using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Push.Core;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.MySql;
using Push.Data.Query;
using Push.Data.Server;
using Push.Export;
using Xunit;
using Xunit.Abstractions;

namespace Push.Tests
{
    [Table("T_AutoParcel")]
    public class AutoParcelInfo : RecordInfo
    {
        public AutoParcelInfo(RecordSchema schema) : base(schema) { }
        [KeyProperty]
        public int ParcelId { get { return this["ParcelId"].ToInt(); } set { this["ParcelId"] = value; } }
        [Property]
        public string BarCode { get { return VHelper.ToString(this["BarCode"]); } set { this["BarCode"] = value; } }
    }

    public class T_AutoParcel : DbTable
    {
        public T_AutoParcel() : base("T_AutoParcel", "Default")
        {
            AddDbKey("ParcelId", DType.Int, 4, DbKeyRule.IdentityRead);
            AddDbCol("BarCode", DType.NVarChar, 50);
        }
    }

    public class T_FlagParcel : DbTable
    {
        public T_FlagParcel() : base("T_FlagParcel", "Default")
        {
            AddDbKey("ParcelId", DType.Int, 4, DbKeyRule.Customer);
            AddDbCol("Done", DType.Bool, 1);
        }
    }

    /// <summary>
    /// Push.Data.Server with the MySQL dialect against the MariaDB that .ci/run starts on 127.0.0.1
    /// (connection string in PUSH_TEST_MYSQL).
    /// </summary>
    [Collection("AppEnvironment")]
    public class MySqlDataTests
    {
        private readonly ITestOutputHelper output;

        public MySqlDataTests(ITestOutputHelper output)
        {
            this.output = output;
            var log = DbSetup.Init();
            string connStr = Environment.GetEnvironmentVariable("PUSH_TEST_MYSQL")
                ?? "Server=127.0.0.1;Port=3306;Database=push_test;Uid=push_test;Pwd=push_test";
            DbSetup.Connect(log, DbProvider.MySql, "push_test", DbHelper.BuildConnectionBuilder(DbProvider.MySql).NormalizeConnectionString(connStr));
            CreateTable("T_Parcel");
        }

        /// <summary>
        /// Drops and creates the table from its DbTable mapping, the way 037 creates export tables.
        /// Columns are NOT NULL: MariaDB reports the default of a nullable column as the text 'NULL',
        /// which MySqlSchema (written for MySQL) cannot read as a decimal (README).
        /// </summary>
        private static void CreateTable(string name)
        {
            var t = DbModel.GetTable(name);
            var cols = t.Columns.Cast<DbColumn>().Select(c => new SqlColumn { Name = c.Name, Type = c.Type, Size = c.Size, Nullable = false }).ToArray();
            var pk = new SqlPrimaryKey { Name = "PK_" + name, Columns = t.DbKeys.Select(c => c.Name).ToArray() };
            DbManager.Execute(dbConn =>
            {
                var builder = DbHelper.GetSqlBuilder(dbConn.Provider);
                dbConn.ExecuteNonQuery(new DbCommand("DROP TABLE IF EXISTS `" + name + "`"));
                dbConn.ExecuteNonQuery(new DbCommand(builder.CreateTable(name, pk, cols)));
            });
        }

        private static ParcelInfo NewParcel(int id, string barCode, decimal weight)
        {
            var p = InfoCreater.NewInfo<ParcelInfo>();
            p.ParcelId = id;
            p.BarCode = barCode;
            p.Weight = weight;
            return p;
        }

        private static string Show(ParcelInfo p) => string.Format("{0} {1} {2:0.##}", p.ParcelId, p.BarCode, p.Weight);

        [Fact]
        public void CreatedTableReadsBackThroughTheSchema()
        {
            var columns = DbHelper.GetColumns(DbConfig.DefaultKey, "T_Parcel");
            foreach (var c in columns) output.WriteLine("{0} {1} {2} key={3}", c.ColumnName, c.ColumnType, c.Length, c.IsKey);
            Assert.Equal(new[] { "ParcelId", "BarCode", "Weight" }, columns.Select(c => c.ColumnName).ToArray());
            Assert.Equal(new[] { true, false, false }, columns.Select(c => c.IsKey).ToArray());
            Assert.Equal(50, columns[1].Length);

            SqlIndex[] indexes = null;
            DbManager.Execute(dbConn =>
            {
                var index = new SqlIndex { Name = "IX_BarCode", IsUnique = true };
                index.Columns.Add(new SqlIndexColumn { Name = "BarCode", IsDesc = true });
                dbConn.ExecuteNonQuery(new DbCommand(DbHelper.GetSqlBuilder(dbConn.Provider).CreateIndex("T_Parcel", index)));
                indexes = DbHelper.GetIndexes(dbConn, "T_Parcel");
            });
            var read = Assert.Single(indexes);
            Assert.Equal("IX_BarCode", read.Name);
            Assert.True(read.IsUnique);
            Assert.Equal("BarCode", Assert.Single(read.Columns).Name);
        }

        [Fact]
        public void InsertUpdateSelectAndDeleteRecords()
        {
            Assert.Equal(1, DbFactory.Create(NewParcel(1, "JT0001", 1.25m)));
            Assert.Equal(1, DbFactory.Create(NewParcel(2, "JT0002", 3.5m)));
            Assert.True(DbFactory.Exists<ParcelInfo>(2));

            var p = DbFactory.FindByPrimaryKey<ParcelInfo>(2);
            output.WriteLine("found: " + Show(p));
            Assert.Equal("JT0002", p.BarCode);
            Assert.Equal(3.5m, p.Weight);

            p.Weight = 4.75m;
            Assert.Equal(1, DbFactory.Update(p, "Weight"));

            var t = DbModel.GetTable("T_Parcel");
            var all = DbFactory.FindAll<ParcelInfo>(new[] { Order.Asc(t["ParcelId"]) }, t["Weight"] > 1);
            foreach (var row in all) output.WriteLine("selected: " + Show(row));
            Assert.Equal(new[] { "1 JT0001 1.25", "2 JT0002 4.75" }, all.Select(Show).ToArray());

            var partial = DbFactory.FindAll<ParcelInfo>(FindOptions.Default,
                ByCriterias.Build(ByFields.Build("T_Parcel", "BarCode"), new[] { Order.Desc(t["ParcelId"]) }, t["Weight"] > 1));
            output.WriteLine("partial: " + string.Join(", ", partial.Select(r => r.BarCode)));
            Assert.Equal(new[] { "JT0002", "JT0001" }, partial.Select(r => r.BarCode).ToArray());
            Assert.Equal(new[] { "BarCode" }, partial.Schema.Select(f => f.Name).ToArray());

            Assert.Equal(1, DbFactory.Delete(p));
            Assert.False(DbFactory.Exists<ParcelInfo>(2));
            Assert.Equal(1, DbFactory.Count<ParcelInfo>());
        }

        [Fact]
        public void TransactionRollsBackOnError()
        {
            var ex = Assert.Throws<ShellException>(() => DbManager.Transaction(dbConn =>
            {
                DbFactory.Create(NewParcel(7, "JT0007", 2m));
                Assert.Equal(1, DbFactory.Count<ParcelInfo>());
                throw new InvalidOperationException("stop");
            }));
            Assert.IsType<InvalidOperationException>(ex.InnerException);
            Assert.Equal(0, DbFactory.Count<ParcelInfo>());
        }

        [Fact]
        public void FindForUpdateAfterFindByKeyInATransactionRunsItsOwnRead()
        {
            // A query transaction (ReadUncommitted) takes no row lock: MariaDB refuses the dialect's "For Update OF" (README).
            if (!AppRoot.IsRegister<IStringSerializer>()) AppRoot.Register<IStringSerializer>(new NewtonsoftSerializer());
            DbFactory.Create(NewParcel(1, "JT0001", 1m));
            DbManager.TransactionQuery(dbConn =>
            {
                Assert.Equal(1m, dbConn.Access.FindByKey<ParcelInfo>(FindOptions.Default, 1).Weight);
                using (var other = new MySqlConnection(DbConfig.Default.ConnectionString))
                {
                    other.Open();
                    other.ExecuteNonQuery(new DbCommand("UPDATE T_Parcel SET Weight = 2 WHERE ParcelId = 1"));
                }
                Assert.Equal(2m, dbConn.Access.FindForUpdate<ParcelInfo>(1).Weight);
            });
        }

        private class FailingOnce : IDbOnceHandle
        {
            public int Priority => 0;
            public void Execute(object obj) => throw new InvalidOperationException("buffer");
        }

        [Fact]
        public void FailedBufferCommitIsRolledBackAndTheNextTransactionCommits()
        {
            DbManager.Execute(conn =>
            {
                Assert.Throws<ShellException>(() => DbManager.Transaction(c =>
                {
                    DbFactory.Create(NewParcel(8, "JT0008", 1m));
                    c.Buffer.AddOnce<FailingOnce>(1);
                }));
                DbManager.Transaction(c => DbFactory.Create(NewParcel(9, "JT0009", 1m)));
            });
            Assert.False(DbFactory.Exists<ParcelInfo>(8));
            Assert.True(DbFactory.Exists<ParcelInfo>(9));
        }

        [Fact]
        public void CreateReadsTheIdentityKeyBack()
        {
            DbModel.InitTables(typeof(T_AutoParcel));
            DbManager.Execute(dbConn =>
            {
                dbConn.ExecuteNonQuery(new DbCommand("DROP TABLE IF EXISTS T_AutoParcel"));
                dbConn.ExecuteNonQuery(new DbCommand("CREATE TABLE T_AutoParcel (ParcelId INT AUTO_INCREMENT PRIMARY KEY, BarCode VARCHAR(50) NOT NULL) AUTO_INCREMENT = 5"));
            });
            var p = InfoCreater.NewInfo<AutoParcelInfo>();
            p.BarCode = "JT0005";
            Assert.Equal(1, DbFactory.Create(p));
            Assert.Equal(5, p.ParcelId);
        }

        [Fact]
        public void PagingReturnsTheRequestedPage()
        {
            for (int i = 1; i <= 5; i++) DbFactory.Create(NewParcel(i, "JT000" + i, i));
            var t = DbModel.GetTable("T_Parcel");
            var query = new SelectQuery().From(t).Select(t["ParcelId"], t["BarCode"]).Where(t["Weight"] > 0);

            var fmt = DbHelper.BuildFormatter(DbProvider.MySql);
            var dbParams = new DbParameterCollection();
            string sql = query.ToNoOrderSql(dbParams, fmt);
            string order = new Order(query.AsTable().As("S0")["ParcelId"], SqlKeys.Direction.Desc).ToSqlString(dbParams, fmt);
            string paging = DbHelper.GetSqlBuilder(DbProvider.MySql).Paging(sql, order, 1, 2);
            output.WriteLine(paging);

            DataTable dt = DbManager.ExecuteDataTable(new DbCommand(paging, dbParams.ToArray()));
            Assert.Equal(new object[] { 4, 3 }, dt.Rows.Cast<DataRow>().Select(r => (object)Convert.ToInt32(r["ParcelId"])).ToArray());
        }

        [Fact]
        public void ParserResolvesTablesAndReportsUnknownOnes()
        {
            var parser = DbHelper.BuildSelectParser(DbProvider.MySql);
            parser.Inject("Select ParcelId, BarCode From T_Parcel Where Weight > 2 Order By ParcelId", new SqlParserInput());
            parser.Resolve();
            var dbParams = new DbParameterCollection();
            string sql = parser.Query.ToSqlString(dbParams, DbHelper.BuildFormatter(DbProvider.MySql));
            output.WriteLine(sql);
            DbFactory.Create(NewParcel(3, "JT0003", 3m));
            DataTable dt = DbManager.ExecuteDataTable(new DbCommand(sql, dbParams.ToArray()));
            Assert.Equal("JT0003", dt.Rows.Cast<DataRow>().Single()["BarCode"]);

            var bad = DbHelper.BuildSelectParser(DbProvider.MySql);
            bad.Inject("Select BarCode From T_None", new SqlParserInput());
            var ex = Assert.Throws<WarnException>(() => bad.Resolve());
            output.WriteLine(ex.Message);
        }

        [Fact]
        public void ParserKeepsSignsAfterOperatorsAndBrackets()
        {
            var parser = DbHelper.BuildSelectParser(DbProvider.MySql);
            parser.Inject("Select (Weight + 1) - 1 A, Weight * -2 B From T_Parcel Where ParcelId = 3", new SqlParserInput());
            parser.Resolve();
            var dbParams = new DbParameterCollection();
            string sql = parser.Query.ToSqlString(dbParams, DbHelper.BuildFormatter(DbProvider.MySql));
            output.WriteLine(sql);
            DbFactory.Create(NewParcel(3, "JT0003", 3m));
            DataRow row = DbManager.ExecuteDataTable(new DbCommand(sql, dbParams.ToArray())).Rows.Cast<DataRow>().Single();
            Assert.Equal(3m, Convert.ToDecimal(row["A"]));
            Assert.Equal(-6m, Convert.ToDecimal(row["B"]));
        }

        private DataTable ParseAndRun(string text, SqlParserInput input)
        {
            var parser = DbHelper.BuildSelectParser(DbProvider.MySql);
            parser.Inject(text, input);
            parser.Resolve();
            var dbParams = new DbParameterCollection();
            string sql = parser.Query.ToSqlString(dbParams, DbHelper.BuildFormatter(DbProvider.MySql));
            output.WriteLine(sql);
            return DbManager.ExecuteDataTable(new DbCommand(sql, dbParams.ToArray()));
        }

        private static int[] Ids(DataTable dt) => dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ParcelId"])).ToArray();

        [Fact]
        public void ParserReadsALimitAfterOrderBy()
        {
            for (int i = 1; i <= 3; i++) DbFactory.Create(NewParcel(i, "JT000" + i, i));
            Assert.Equal(new[] { 3, 2 }, Ids(ParseAndRun("Select ParcelId From T_Parcel Order By ParcelId Desc Limit 2", new SqlParserInput())));
        }

        [Fact]
        public void ParserKeepsTheJoinsAndTheirConditions()
        {
            for (int i = 1; i <= 3; i++) DbFactory.Create(NewParcel(i, "JT000" + i, i));
            Assert.Equal(new[] { 1, 2, 3 }, Ids(ParseAndRun("Select T0.ParcelId From T_Parcel T0 Inner Join T_Parcel On T0.ParcelId = T_Parcel.ParcelId Order By T0.ParcelId", new SqlParserInput())));
            Assert.Equal(new[] { 2, 3 }, Ids(ParseAndRun("Select T0.ParcelId From T_Parcel T0 Left Outer Join T_Parcel S On T0.ParcelId = S.ParcelId Where T0.ParcelId > 1 Order By T0.ParcelId", new SqlParserInput())));
        }

        [Fact]
        public void ParserReadsBackslashEscapesInStringLiteralsAsMySqlDoes()
        {
            DbFactory.Create(NewParcel(1, @"JT\01", 1m));
            DbFactory.Create(NewParcel(2, "JT\"02", 2m));
            string text = @"Select ParcelId From T_Parcel Where BarCode = 'JT\\01' Or BarCode = 'JT\""02' Order By ParcelId";
            Assert.Equal(new[] { 1, 2 }, Ids(DbManager.ExecuteDataTable(new DbCommand(text))));
            Assert.Equal(new[] { 1, 2 }, Ids(ParseAndRun(text, new SqlParserInput())));
        }

        [Fact]
        public void ParserSubstitutesAParameterOnlyWhereItsWholeNameStands()
        {
            for (int i = 1; i <= 3; i++) DbFactory.Create(NewParcel(i, "JT000" + i, i));
            var input = new SqlParserInput();
            input.Parameters.Add(new InsteadParameter("Id") { Value = "ParcelId" });
            input.Parameters.Add(new ValueParameter("IdMin", VType.Int) { Value = 1 });
            Assert.Equal(new[] { 2, 3 }, Ids(ParseAndRun("Select @Id From T_Parcel Where ParcelId > @IdMin Order By ParcelId", input)));
        }

        [Fact]
        public void ABooleanValueSelectsTheRowsWhoseFlagIsSet()
        {
            DbModel.InitTables(typeof(T_FlagParcel));
            CreateTable("T_FlagParcel");
            DbManager.ExecuteNonQuery(new DbCommand("INSERT INTO T_FlagParcel VALUES (1, 1), (2, 0)"));
            var t = DbModel.GetTable("T_FlagParcel");
            var dbParams = new DbParameterCollection();
            string sql = new SelectQuery().From(t).Select(t["ParcelId"]).Where(t["Done"] == true).ToSqlString(dbParams, DbHelper.BuildFormatter(DbProvider.MySql));
            Assert.Equal(new[] { 1 }, Ids(DbManager.ExecuteDataTable(new DbCommand(sql, dbParams.ToArray()))));
        }

        [Fact]
        public void RecordsCreatedOnACommaCultureKeepTheirWeights()
        {
            var table = InfoCreater.NewTable<ParcelInfo>();
            table.FitAdd(NewParcel(1, "JT0001", 1.25m));
            table.FitAdd(NewParcel(2, "JT0002", 3.5m));
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(2, DbFactory.Create(table));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            var t = DbModel.GetTable("T_Parcel");
            Assert.Equal(new[] { "1 JT0001 1.25", "2 JT0002 3.5" }, DbFactory.FindAll<ParcelInfo>(new[] { Order.Asc(t["ParcelId"]) }).Select(Show).ToArray());
        }
    }
}
