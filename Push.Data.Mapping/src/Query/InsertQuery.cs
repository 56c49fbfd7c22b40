/*
 * Builds an INSERT ... SELECT statement. Into lists the target columns, and BindQuery attaches the
 * SelectQuery whose rows are inserted. ToSqlString fills a SqlInsertQuery model with the table
 * name, the formatted columns and the rendered select text, and fmt.Query produces the final SQL.
 */
using Push.Data.Mapping;
using System;
using System.Collections.Generic;

namespace Push.Data.Query
{
    /// <summary>
    /// InsertQuery
    /// </summary>
    [Serializable]
    public class InsertQuery : ISqlQuery
    {
        /// <summary>
        /// Target columns in call order; their count and order should match the select's output
        /// columns, but nothing here checks that.
        /// </summary>
        private List<DbColumn> listColumns;

        public InsertQuery(DbTable table)
        {
            this.Table = table;
            this.listColumns = new List<DbColumn>();
        }

        public DbTable Table { get; }

        protected void FillTable(SqlInsertQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            sql.Table = fmt.IdFormat(this.Table.Name);
        }

        public DbColumn[] Columns { get { return this.listColumns.ToArray(); } }

        public InsertQuery Into(params DbColumn[] columns)
        {
            this.listColumns.AddRange(columns);
            return this;
        }

        protected void FillColumns(SqlInsertQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            int n = 0;
            sql.Columns = new string[listColumns.Count];
            foreach (var c in this.listColumns)
            {
                sql.Columns[n] = fmt.IdFormat(c.Name);
                n++;
            }
        }

        /// <summary>
        /// The bound select; it stays null until BindQuery is called.
        /// </summary>
        public SelectQuery Query { get; private set; }

        /// <summary>
        /// Replaces any earlier bound query; only the last one is used.
        /// </summary>
        public InsertQuery BindQuery(SelectQuery query)
        {
            this.Query = query;
            return this;
        }

        /// <summary>
        /// Requires BindQuery first: with Query still null this dereference throws. The select is
        /// rendered with the same parameter collection and formatter, so its parameters end up in
        /// the same collection as this statement's.
        /// </summary>
        protected void FillQuery(SqlInsertQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            sql.Query = this.Query.ToSqlString(parameters, fmt);
        }

        /// <summary>
        /// The select is rendered last, after the table and columns are set in the model.
        /// </summary>
        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            SqlInsertQuery sql = new SqlInsertQuery();
            this.FillTable(sql, parameters, fmt);
            this.FillColumns(sql, parameters, fmt);
            this.FillQuery(sql, parameters, fmt);
            return fmt.Query.ToSqlString(fmt, sql);
        }
    }
}
