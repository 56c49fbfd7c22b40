/*
 * Builds a multi-row INSERT in which each column carries an array of values. Set adds columns with
 * their value arrays. ToSqlString fills a SqlDbMultiInsert model with the table name, the Rows
 * count and the formatted columns, and fmt.Query turns it into SQL. Row layout is left to
 * fmt.Query.
 */
using System;
using System.Collections.Generic;
using Push.Data.Mapping;

namespace Push.Data.Query
{
    /// <summary>
    /// DbMultiInsert
    /// </summary>
    [Serializable]
    public class DbMultiInsert : ISqlQuery
    {
        /// <summary>
        /// Column/value-array entries in call order; nothing checks that each array's length
        /// matches Rows.
        /// </summary>
        private List<DbColumnValues> listValues;

        public DbMultiInsert(DbTable table, int rows)
        {
            this.Table = table;
            this.Rows = rows;
            this.listValues = new List<DbColumnValues>();
        }

        public DbTable Table { get; }

        protected void FillTable(SqlDbMultiInsert sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            sql.Table = fmt.IdFormat(this.Table.Name);
        }

        /// <summary>
        /// Row count from the constructor, copied as-is into the model by FillRows.
        /// </summary>
        public int Rows { get; }

        protected void FillRows(SqlDbMultiInsert sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            sql.Rows = this.Rows;
        }

        public DbColumnValues[] Vals { get { return this.listValues.ToArray(); } }

        public DbMultiInsert Set(DbColumn dbCol, object[] values)
        {
            this.listValues.Add(new DbColumnValues(dbCol, values));
            return this;
        }

        /// <summary>
        /// Appends prebuilt column/value-array entries in the given order.
        /// </summary>
        public DbMultiInsert Set(params DbColumnValues[] listValues)
        {
            foreach (var v in listValues)
            {
                this.listValues.Add(v);
            }
            return this;
        }

        /// <summary>
        /// Each entry becomes a formatted column name plus its values passed through
        /// fmt.ValueFormat, at the same index as in the list; the parameter collection is not used
        /// here.
        /// </summary>
        protected void FillValues(SqlDbMultiInsert sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            int n = 0;
            sql.Vals = new SqlColumnValues[listValues.Count];
            foreach (var v in listValues)
            {
                string col = fmt.IdFormat(v.Column.Name);
                string[] vals = v.Values.Exec(p => fmt.ValueFormat(p));
                sql.Vals[n] = new SqlColumnValues(col, vals);
                n++;
            }
        }

        /// <summary>
        /// The fills run as table, row count, then values, before rendering.
        /// </summary>
        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            SqlDbMultiInsert sql = new SqlDbMultiInsert();
            this.FillTable(sql, parameters, fmt);
            this.FillRows(sql, parameters, fmt);
            this.FillValues(sql, parameters, fmt);
            return fmt.Query.ToSqlString(fmt, sql);
        }
    }
}
