using System.Collections.Generic;
using System.Data;
using Push.Utils;
using Xunit;

namespace Push.Tests
{
    public class MacroTests
    {
        private static MacroData OrderData()
        {
            var table = new DataTable();
            table.Columns.Add("No", typeof(string));
            table.Columns.Add("Amount", typeof(decimal));
            table.Rows.Add("A1", 10.5m);
            table.Rows.Add("B2", 4m);

            var data = new MacroData();
            data.Tables.Add(new MacroDataTableReader("Order", table));
            data.Values.Add(new MacroDictionaryReader(new Dictionary<string, object> { { "Customer", "Lee" }, { "Status", "OK" } }));
            data.Values.Add(new MacroDictionaryReader("Site", new Dictionary<string, object> { { "Code", "S01" } }));
            return data;
        }

        [Fact]
        public void InterpretsTableFieldsAndAggregates()
        {
            string text = Macro.Interpret("[Order:No] [Order(1):No] n=[Order(count):No] sum=[Order(sum):Amount] max=[Order(max):Amount(0.00)]", OrderData());
            Assert.Equal("A1 B2 n=2 sum=14.5 max=10.50", text);
        }

        [Fact]
        public void InterpretsDictionaryValuesByNameAndCategory()
        {
            Assert.Equal("Lee at S01, [Unknown]", Macro.Interpret("[customer] at [Site:Code], [Unknown]", OrderData()));
        }

        [Fact]
        public void ForeachRepeatsPerTableRow()
        {
            string text = Macro.Interpret("[Foreach:Order]<[@Index]:[Order:No]=[Order:Amount]>[EndForeach]", OrderData());
            Assert.Equal("<1:A1=10.5><2:B2=4>", text);
        }

        [Fact]
        public void IfKeepsTextOnlyWhenConditionHolds()
        {
            var data = OrderData();
            Assert.Equal("Lee shipped", Macro.Interpret("[Customer][If(==)][Status][Value:OK(string)] shipped[EndIf]", data));
            Assert.Equal("Lee", Macro.Interpret("[Customer][If(!=)][Status][Value:OK(string)] held[EndIf]", data));
            Assert.Equal("big", Macro.Interpret("[If(>)][Order:Amount][Value:9(decimal)]big[EndIf]", data));
        }

        [Fact]
        public void AggregatesAColumnWhoseNameHasASpace()
        {
            var table = new DataTable();
            table.Columns.Add("Unit Price", typeof(decimal));
            table.Rows.Add(10.5m);
            table.Rows.Add(4m);
            Assert.Equal(14.5m, new MacroDataTableReader("Order", table).Sum("Unit Price"));
        }

        [Fact]
        public void SqlFormatterQuotesValues()
        {
            Assert.Equal("where No=N'A1' and Amount=10.5", Macro.InterpretToSql("where No=[Order:No] and Amount=[Order:Amount]", OrderData()));
        }
    }
}
