/*
 * Wraps a SelectQuery so it can be used as a derived table inside another query. The output column
 * list is built once in the constructor from the inner query's select list and kept in a
 * name-keyed collection that lookups and Contains read. Rendering emits the inner SQL on new
 * indented lines, followed by the alias the formatter's naming assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Push;

namespace Push.Data.Query
{
    [Serializable]
    public class QueryTable : BaseTable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="query"></param>
        public QueryTable(SelectQuery query) 
        {
            this.Query = query;
            // Columns are taken from the query as it stands now; later changes to its select list
            // are not reflected until a new instance is built, as AsNew does.
            this.listColumns = BuildColumns(query);
        }
        /// <summary>
        /// Base Query
        /// </summary>
        public SelectQuery Query { get; }

        protected override BaseTable AsNew()
        {
            return new QueryTable(this.Query);
        }

        /// <summary>
        /// Columns
        /// </summary>
        public override System.Collections.ICollection Columns => this.listColumns;

        protected override BaseColumn GetColumn(string columnName)
        {
            // Lookup is by name in the prebuilt collection; unlike FuncTable, no column is created
            // on demand.
            return this.listColumns[columnName];
        }

        /// <summary>
        /// Table Contains Column
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public override bool Contains(string columnName)
        {
            return this.listColumns.Exists(columnName);
        }

        /// <summary>
        /// Build Select Columns
        /// </summary>
        /// <param name="query"></param>
        protected NamedCollection<ViewColumn> BuildColumns(SelectQuery query)
        {
            NamedCollection<ViewColumn> tempCols = new NamedCollection<ViewColumn>();

            // An empty select list is handled the same way as an ALLColumns entry.
            if (query.Columns.Length == 0)
            {
                this.AppendColumns(tempCols, this.BuildAllColumns(query));
            }
            else
            {
                foreach (var col in query.Columns)
                {
                    // TableColumns expand to one view column per column of that table, ALLColumns
                    // to every source column, and anything else to a single view column.
                    if (col is TableColumns)
                    {
                        this.AppendColumns(tempCols, (col as TableColumns).ToViewColumns(this));
                    }
                    else
                    if (col is ALLColumns)
                    {
                        this.AppendColumns(tempCols, BuildAllColumns(query));
                    }
                    else
                        this.AppendColumns(tempCols, col.ToViewColumn(this));
                }
            }

            return tempCols;
        }

        protected ViewColumn[] BuildAllColumns(SelectQuery query)
        {
            List<ViewColumn> result = new List<ViewColumn>();
            // FROM tables come first, then the right-hand table of each relation, in order.
            foreach (ITable tbl in query.Tables)
            {
                foreach (var col in tbl.Columns)
                {
                    result.Add((col as IColumn).ToViewColumn(this));
                }
            }
            foreach (Relation jr in query.Relations)
            {
                foreach (var col in jr.Right.Columns)
                {
                    result.Add((col as IColumn).ToViewColumn(this));
                }
            }

            return result.ToArray();
        }

        protected void AppendColumns(NamedCollection<ViewColumn> queryColumns, params ViewColumn[] viewColumns)
        {
            // The first column with a given name wins and later ones with the same name are
            // dropped. For example, if two sources both have a column named Id, only the first one
            // appears.
            viewColumns.ForEach(col =>
            {
                if (!queryColumns.Exists(col.Name))
                {
                    queryColumns.Add(col);
                }
            });
        }
        /////////////////////////////////////////////////////////////////////////////////////
        /// Rendering Methods
        /////////////////////////////////////////////////////////////////////////////////////

        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // The inner SQL is laid out with new-line separators and an indent computed from the
            // formatter's query settings.
            string sql = this.Query.ToInnerSql(parameters, fmt, fmt.Separator.NewLine, fmt.Separator.NewLine +  fmt.Query.CalcIndent( fmt));
            string alias = fmt.Naming.GetAlias(this);
            if (!alias.IsBlank())
            {
                return fmt.Concat(sql, fmt.Separator.Table_Alias, fmt.IdFormat(alias));
            }
            return sql;
        }

        /// <summary>
        /// private members
        /// </summary>
        private NamedCollection<ViewColumn> listColumns;
    }
}
