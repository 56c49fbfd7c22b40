/*
 * Builds a multi-row UPDATE from two lists of column/value arrays: Set adds the columns to assign
 * and Where adds the key columns that pick out rows. ToSqlString fills a SqlDbMultiUpdate model
 * with the table name, the Rows count, the SET columns and the key columns, in that order.
 * fmt.Query then renders the model. How the per-column arrays line up with Rows is decided by that
 * renderer.
 */
using System;
using System.Collections.Generic;
using Push.Data.Mapping;

namespace Push.Data.Query
{
    /// <summary>
    /// DbMultiUpdate
    /// </summary>
    [Serializable]
    public class DbMultiUpdate : ISqlQuery
    {
        /// <summary>
        /// SET columns, each with one value array.
        /// </summary>
        private List<DbColumnValues> listVals;
        /// <summary>
        /// Key columns for matching rows, each with one value array; unlike DbMultiDelete.Where,
        /// any DbColumn is accepted.
        /// </summary>
        private List<DbColumnValues> listKeys;

        public DbMultiUpdate(DbTable table, int rows)
        {
            this.Table = table;
            this.Rows = rows;

            this.listKeys = new List<DbColumnValues>();
            this.listVals = new List<DbColumnValues>();
        }

        public DbTable Table { get; }

        protected void FillTable(SqlDbMultiUpdate sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            sql.Table = fmt.IdFormat(this.Table.Name);
        }

        /// <summary>
        /// Row count from the constructor, passed unchanged to the model.
        /// </summary>
        public int Rows { get; }

        protected void FillRows(SqlDbMultiUpdate sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            sql.Rows = this.Rows;
        }

        public DbColumnValues[] Vals { get { return this.listVals.ToArray(); } }

        public DbMultiUpdate Set(DbColumn dbCol, object[] values)
        {
            this.listVals.Add(new DbColumnValues(dbCol, values));
            return this;
        }

        /// <summary>
        /// For example, Set(A, [1,2]) gives Vals[0] holding the formatted name of A and the two
        /// values passed through fmt.ValueFormat.
        /// </summary>
        protected void FillSet(SqlDbMultiUpdate sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            int n = 0;
            sql.Vals = new SqlColumnValues[listVals.Count];
            foreach (var v in listVals)
            {
                string col = fmt.IdFormat(v.Column.Name);
                string[] vals = v.Values.Exec(p => fmt.ValueFormat(p));
                sql.Vals[n] = new SqlColumnValues(col, vals);
                n++;
            }
        }

        public DbColumnValues[] Keys { get { return this.listKeys.ToArray(); } }

        public DbMultiUpdate Where(DbColumn dbKey, object[] values)
        {
            this.listKeys.Add(new DbColumnValues(dbKey, values));
            return this;
        }

        /// <summary>
        /// Renders keys the same way as FillSet, into the separate Keys array of the model.
        /// </summary>
        protected void FillWhere(SqlDbMultiUpdate sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            int n = 0;
            sql.Keys = new SqlColumnValues[listKeys.Count];
            foreach (var c in listKeys)
            {
                string col = fmt.IdFormat(c.Column.Name);
                string[] vals = c.Values.Exec(p => fmt.ValueFormat(p));
                sql.Keys[n] = new SqlColumnValues(col, vals);
                n++;
            }
        }

        /// <summary>
        /// Both the SET and key arrays must be filled before fmt.Query renders, since the model
        /// carries them together.
        /// </summary>
        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            SqlDbMultiUpdate sql = new SqlDbMultiUpdate();
            this.FillTable(sql, parameters, fmt);
            this.FillRows(sql, parameters, fmt);
            this.FillSet(sql, parameters, fmt);
            this.FillWhere(sql, parameters, fmt);
            return fmt.Query.ToSqlString(fmt, sql);
        }
    }
}
