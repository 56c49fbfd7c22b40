using System;
using System.Data;
using SyraZo;
using Xunit;

namespace Push.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these never overlap other tests
    /// in the "AppEnvironment" collection.
    /// </summary>
    [Collection("AppEnvironment")]
    public class SyraZoTests
    {
        [Fact]
        public void MsgSerializerRoundTripsDataSetAndObject()
        {
            var serializer = new MsgSerializer();
            var set = new DataSet("Print");
            var table = set.Tables.Add("Order");
            table.Columns.Add("No", typeof(string));
            table.Columns.Add("Qty", typeof(int));
            table.Columns.Add("Amount", typeof(decimal));
            table.Rows.Add("SO-001", 3, 12.5m);
            // The second row holds DBNull in an int column and a zero amount, so nulls and zeros
            // must survive the round trip as well as ordinary values.
            table.Rows.Add("SO-002", DBNull.Value, 0m);

            var back = serializer.Deserialize<DataSet>(serializer.Serialize(set));
            var t = back.Tables["Order"];
            Assert.Equal(new[] { "No", "Qty", "Amount" }, new[] { t.Columns[0].ColumnName, t.Columns[1].ColumnName, t.Columns[2].ColumnName });
            // The column type is checked as well as the values, so the schema must travel with the
            // data.
            Assert.Equal(typeof(int), t.Columns["Qty"].DataType);
            Assert.Equal("SO-001", t.Rows[0]["No"]);
            Assert.Equal(3, t.Rows[0]["Qty"]);
            Assert.Equal(12.5m, t.Rows[0]["Amount"]);
            Assert.Equal(DBNull.Value, t.Rows[1]["Qty"]);

            var request = new PushPrintRequest { TaskID = "T1", Printer = "P1", PntMode = PrintMode.Frx, WatermarkImage = new byte[] { 1, 2 } };
            var req = serializer.Deserialize<PushPrintRequest>(serializer.Serialize(request));
            Assert.Equal("T1", req.TaskID);
            Assert.Equal(PrintMode.Frx, req.PntMode);
            Assert.Equal(new byte[] { 1, 2 }, req.WatermarkImage);
        }

        [Theory]
        [InlineData(0, "零元整")]
        [InlineData(1234.56, "壹仟贰佰叁拾肆元伍角陆分")]
        [InlineData(10000, "壹万元")]
        [InlineData(100000000, "壹亿元")]
        [InlineData(100010000, "壹亿零壹万元")]
        [InlineData(-0.5, "金额小于零伍角")]
        public void AmountInChineseCapitals(double amount, string words)
        {
            // InlineData cannot hold decimal constants, so the amounts come in as double. The
            // decimal cast rounds to 15 significant digits, which turns 1234.56 back into exactly
            // 1234.56m.
            Assert.Equal(words, PrintFunctions.TransToBigChinese((decimal)amount));
        }

        [Fact]
        public void AmountInChineseCapitalsRejectsWhatIsNoAmount()
        {
            Assert.Equal("无效的数值", PrintFunctions.TransToBigChinese("abc"));
            // 10000000000000 has 14 integer digits and is refused. The nine digits of 100010000
            // above are accepted.
            Assert.Equal("数值的整数位数超过了支持的范围。", PrintFunctions.TransToBigChinese(10000000000000m));
        }
    }
}
