/*
 * Fluent builder that extends a SelectQuery with columns, criteria and orders, then runs it
 * through SQLMemory.ExecQuery and wraps the resulting table in a Lookup.
 */
using System.Collections.Generic;
using Push.Data.Mapping;
using Push.Data.Query;

namespace Push.BRAVEREN.Common
{
    public class LookupBuilder
    {
        /// <summary>
        /// With one column name, the same column serves as both value and text.
        /// </summary>
        public LookupBuilder(SelectQuery query, string valueColumn) : this(query, valueColumn, valueColumn) { }

        public LookupBuilder(SelectQuery query, string valueColumn, string textColumn)
        {
            this.Query = query;
            this.ValueColumn = valueColumn;
            this.TextColumn = textColumn;
        }

        public SelectQuery Query { get; }

        public string ValueColumn { get; }

        public string TextColumn { get; }

        public LookupBuilder AddColumns(params DbColumn[] dbColumns)
        {
            // Each Add* call changes the shared Query in place and returns this, so calls chain
            // and a query passed in by the caller is altered too.
            this.Query.Select(dbColumns);
            return this;
        }

        public LookupBuilder AddCriterias(params ICriterion[] criterias)
        {
            this.Query.Where(criterias);
            return this;
        }

        public LookupBuilder AddOrders(params Order[] orders)
        {
            this.Query.OrderBy(orders);
            return this;
        }

        public Lookup Generate()
        {
            var dataTable = SQLMemory.ExecQuery(Query);

            var columns = new List<string>();

            // Columns lists the result's column names in table order.
            foreach (var c in dataTable.Columns)
            {
                columns.Add((c as System.Data.DataColumn).ColumnName);
            }

            return new Lookup
            {
                ValueColumn = this.ValueColumn,
                TextColumn = this.TextColumn,
                Columns = columns.ToArray(),
                Data = dataTable
            };
        }
    }
}
