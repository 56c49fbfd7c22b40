using System;
using System.Linq;
using System.Threading;
using Push.Core;
using Push.Core.Caching;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.Query;
using Xunit;
using Xunit.Abstractions;

namespace Push.Tests
{
    [Table("T_Order")]
    public class OrderInfo : RecordInfo
    {
        public OrderInfo(RecordSchema schema) : base(schema) { }
        [KeyProperty]
        public int DocEntry { get { return this["DocEntry"].ToInt(); } set { this["DocEntry"] = value; } }
        [Property]
        public string CardName { get { return VHelper.ToString(this["CardName"]); } set { this["CardName"] = value; } }
        [Property]
        public decimal Qty { get { return this["Qty"].ToDecimal(); } set { this["Qty"] = value; } }
        public string Note { get; set; }

        public static RecordSchema NewSchema()
        {
            var qty = new RecordField("Qty", VType.Decimal);
            qty.Properties.Digits = 2;
            qty.Properties.ExprCheck = "[this] > 0";
            var name = new RecordField("CardName", VType.String);
            name.Properties.NotNull = true;
            return new RecordSchema(new[] { new RecordField("DocEntry", VType.Int), name, qty });
        }
    }

    public class T_Order : DbTable
    {
        public T_Order() : base("T_Order", "Default")
        {
            AddDbKey("DocEntry", DType.Int, 4, DbKeyRule.Customer);
            AddDbCol("CardName", DType.NVarChar, 50);
            AddDbCol("Qty", DType.Money, 16);
        }
    }

    public class NoDDHelper : IDDHelper
    {
        public void Apply(string dbTable, RecordSchema schema, DDApplyField[] fields, RecordField[] dyFields) { }
        public void ApplyV(string dbTable, RecordSchema recordSchema, RecordField[] dbKeys, RecordField[] dbFields, RecordField[] dyFields) { }
    }

    [Collection("AppEnvironment")]
    public class DataTests
    {
        private readonly ITestOutputHelper output;

        public DataTests(ITestOutputHelper output)
        {
            this.output = output;
            AppConfig.InitEnvir(new AppEnvironment { ServiceMode = ServiceMode.Normal, ServiceName = "test" });
        }

        [Fact]
        public void RecordSetValidateCloneAndCompare()
        {
            var order = new OrderInfo(OrderInfo.NewSchema()) { DocEntry = 7, CardName = "Lee", Qty = 3.456m, Note = "n" };
            Assert.Equal(3.46m, order.Qty);
            Assert.True(order.Validate(out _));

            order.AcceptChanges();
            var copy = (OrderInfo)order.Clone();
            Assert.Equal(new object[] { 7, "Lee", 3.46m }, copy.Mapping());
            Assert.Equal("n", copy.Note);

            copy.Qty = 0;
            Assert.False(copy.Validate(out string errMsg));
            Assert.NotEmpty(errMsg);
            Assert.Throws<WarnException>(() => copy.Validate());
            copy.Qty = 1;
            copy.CardName = "";
            Assert.False(copy.Validate(out _));

            order.Qty = 5;
            Assert.True(order.IsChanged("Qty"));
            Assert.False(order.IsChanged("CardName"));
            Assert.Equal(3.46m, order.GetOrigValue("Qty"));
        }

        [Fact]
        public void MacroAverageSkipsNullRows()
        {
            var schema = OrderInfo.NewSchema();
            var table = new MacroRecordTable("Order", schema);
            foreach (var qty in new object[] { 1m, 3m, null })
            {
                var info = new OrderInfo(schema);
                info["Qty"] = qty;
                table.AddInfo(info);
            }
            Assert.Equal(2m, Convert.ToDecimal(table.Avg("Qty")));
        }

        [Fact]
        public void BinaryValueEqualsSameBytes()
        {
            var bytes = new byte[] { 1, 2, 3 };
            var v = VHelper.NewVal(VType.Binary, bytes);
            Assert.True(v.IsEqual(new byte[] { 1, 2, 3 }));
            Assert.True(v.IsEqual(Convert.ToBase64String(bytes)));
            Assert.False(v.IsEqual(new byte[] { 1, 2 }));
        }

        [Fact]
        public void LoadWithDefaultSettingsCopiesValues()
        {
            var target = new OrderInfo(OrderInfo.NewSchema()) { DocEntry = 1, CardName = "Old" };
            var source = new OrderInfo(OrderInfo.NewSchema()) { DocEntry = 2, CardName = "New", Qty = 4, Note = "x" };
            target.Load(source);
            Assert.Equal("New", target.CardName);
            Assert.Equal(4m, target.Qty);
            Assert.Equal("x", target.Note);
        }

        [Fact]
        public void CriteriaAndOrderingRenderAsSql()
        {
            DbModel.ClearTables();
            DbModel.InitTables(typeof(T_Order));
            var t = DbModel.GetTable("T_Order");

            var query = new SelectQuery()
                .From(t)
                .Select(t["DocEntry"], t["CardName"])
                .Where(DQL.And(t["Qty"] > 2, DQL.Or(DQL.Like(t["CardName"], "Le"), DQL.IsNull(t["CardName"]))),
                       DQL.In(t["DocEntry"], 1, 2))
                .OrderBy(Order.Desc(t["Qty"]), Order.Asc(t["DocEntry"]));

            var parameters = new DbParameterCollection();
            string sql = query.ToSqlString(parameters, new Push.Data.MySql.MySqlFormatter());
            output.WriteLine(sql);
            foreach (DbParameter p in parameters) output.WriteLine("{0} = {1}", p.Name, p.Value);

            Assert.Equal("Select DocEntry, CardName From T_Order Where (Qty > @P0 And (CardName Like @P1 Or CardName Is NULL)) And DocEntry In (@P2, @P3) Order By Qty Desc, DocEntry Asc",
                sql.Replace(Environment.NewLine, " "), ignoreCase: true);
            Assert.Equal(new object[] { 2, "Le%", 1, 2 }, parameters.Cast<DbParameter>().Select(p => p.Value).ToArray());
        }

        [Fact]
        public void AliasedVirtualTableKeepsItsColumnsOnTheAlias()
        {
            var v = new VirtualTable("V_Order");
            _ = v["Qty"];
            var a = v.As("A");
            var query = new SelectQuery().From(a).Select(a["Qty"]);
            string sql = query.ToSqlString(new DbParameterCollection(), new Push.Data.MySql.MySqlFormatter());
            output.WriteLine(sql);
            Assert.Equal("Select A.Qty From V_Order A", sql.Replace(Environment.NewLine, " "), ignoreCase: true);
        }

        [Fact]
        public void TableRegistryReturnsMappedColumns()
        {
            DbModel.ClearTables();
            DbModel.InitTables(typeof(T_Order));

            Assert.True(DbModel.HasTable("T_Order"));
            var t = DbModel.GetTable("T_Order");
            Assert.Equal(new[] { "DocEntry", "CardName", "Qty" }, t.Columns.Cast<DbColumn>().Select(c => c.Name).ToArray());
            Assert.Equal(DType.Money, t["Qty"].Type);
            Assert.Equal(DbKeyRule.Customer, t.GetDbKey("DocEntry").KeyRule);

            var bak = DbModel.GetTable("BAK_T_Order");
            Assert.Equal("BAK_T_Order", bak.Name);
            var ex = Assert.Throws<WarnException>(() => DbModel.GetTable("T_None"));
            Assert.Equal(1030001, ex.ErrCode);
        }

        [Fact]
        public void ChildAndVirtualTablesAreBuiltByPushDataMappingByName()
        {
            if (!AppRoot.IsRegister<IReflector>()) AppRoot.Register<IReflector, Reflector>();
            if (!AppRoot.IsRegister<IDDHelper>()) AppRoot.Register<IDDHelper, NoDDHelper>();
            DbModel.ClearTables();
            DbModel.InitTables(typeof(T_Order));

            var lines = new OrderInfo(OrderInfo.NewSchema()).Multiples.Get<OrderInfo>();
            Assert.Equal(new[] { "DocEntry", "CardName", "Qty" }, lines.Schema.Select(f => f.Name).ToArray());

            var vInfo = VInfoCreater.NewInfo("T_Order");
            vInfo["Qty"] = 2.5m;
            Assert.Equal(2.5m, vInfo["Qty"]);
            var vLines = vInfo.Details["T_Order"];
            Assert.Equal("T_Order", vLines.DbTable);
            Assert.Equal(new[] { "DocEntry" }, vLines.DbKeys);
        }

        [Fact]
        public void CachingReloadsOnExpiryAndVersionChange()
        {
            string version = "v1";
            int loads = 0;
            var caching = (CustCaching)CustCachingFactory.GetOrCreate("DataTests.Orders", "orders",
                new CachingFuncVersion(t => version));
            caching.Settings.Checking = 0;

            Assert.Equal(1, caching.GetOrCreate("k", () => ++loads));
            Assert.Equal(1, caching.GetOrCreate("k", () => ++loads));

            version = "v2";
            Assert.Equal(2, caching.GetOrCreate("k", () => ++loads));

            caching.Settings.Timeout = 0;
            Thread.Sleep(20);
            Assert.Equal(3, caching.GetOrCreate("k", () => ++loads));
            Assert.Same(caching, CustCachingFactory.GetOrCreate("DataTests.Orders", "orders"));
        }
    }
}
