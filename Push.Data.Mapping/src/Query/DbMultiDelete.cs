/*
 * Builds a multi-row DELETE keyed by column value arrays. Each Where call adds a key column with
 * its values. ToSqlString fills a SqlDbMultiDelete model with the table name, the Rows count and
 * the key columns, and fmt.Query produces the SQL from it. How Rows and the value arrays are
 * combined is decided by fmt.Query.
 */
using System;
using System.Collections.Generic;
using Push.Data.Mapping;

namespace Push.Data.Query
{
    /// <summary>
    /// DbMultiDelete
    /// </summary>
    [Serializable]
    public class DbMultiDelete : ISqlQuery
    {
        /// <summary>
        /// One entry per key column, each carrying its own array of values.
        /// </summary>
        private List<DbColumnValues> listKeys;

        public DbMultiDelete(DbTable table, int rows)
        {
            this.Table = table;
            this.Rows = rows;
            this.listKeys = new List<DbColumnValues>();
        }

        public DbTable Table { get; }

        protected void FillTable(SqlDbMultiDelete sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            sql.Table = fmt.IdFormat(this.Table.Name);
        }

        /// <summary>
        /// Row count given at construction and copied unchanged into the SQL model.
        /// </summary>
        public int Rows { get; }

        protected void FillRows(SqlDbMultiDelete sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            sql.Rows = this.Rows;
        }

        public DbColumnValues[] Keys { get { return this.listKeys.ToArray(); } }

        /// <summary>
        /// Accepts only a DbKeyColumn, so keys added through this method are key columns.
        /// </summary>
        public DbMultiDelete Where(DbKeyColumn dbKey, object[] values)
        {
            this.listKeys.Add(new DbColumnValues(dbKey, values));
            return this;
        }

        /// <summary>
        /// Each key is rendered as a formatted column name plus its values passed through
        /// fmt.ValueFormat; the parameter collection is not used in this step.
        /// </summary>
        protected void FillWhere(SqlDbMultiDelete sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            int n = 0;
            sql.Keys = new SqlColumnValues[listKeys.Count];
            foreach (var c in listKeys)
            {
                string key = fmt.IdFormat(c.Column.Name);
                string[] vals = c.Values.Exec(v => fmt.ValueFormat(v));
                sql.Keys[n] = new SqlColumnValues(key, vals);
                n++;
            }
        }

        /// <summary>
        /// The fills run as table, row count, then keys; each fill writes its own part of the
        /// model.
        /// </summary>
        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            SqlDbMultiDelete sql = new SqlDbMultiDelete();
            this.FillTable(sql, parameters, fmt);
            this.FillRows(sql, parameters, fmt);
            this.FillWhere(sql, parameters, fmt);
            return fmt.Query.ToSqlString(fmt, sql);
        }
    }
}
