/*
 * Builds a single-row INSERT for one table from column/value pairs added through Set. ToSqlString
 * fills a SqlDbInsert model with the formatted table name, then with parallel column and value
 * arrays, and passes the model to fmt.Query for the final text.
 */
using System;
using System.Collections.Generic;
using Push.Data.Mapping;

namespace Push.Data.Query
{
    /// <summary>
    /// DbInsert
    /// </summary>
    [Serializable]
    public class DbInsert : ISqlQuery
    {
        /// <summary>
        /// Column/value pairs in call order; duplicate columns are not checked and would appear
        /// twice.
        /// </summary>
        private List<DbColumnValue> listValues;

        public DbInsert(DbTable table)
        {
            this.Table = table;
            this.listValues = new List<DbColumnValue>();
        }

        public DbTable Table { get; }

        protected void FillTable(SqlDbInsert sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            sql.Table = fmt.IdFormat(this.Table.Name);
        }

        public DbColumnValue[] Values { get { return this.listValues.ToArray(); } }

        public DbInsert Set(DbColumn dbCol, object value)
        {
            this.listValues.Add(new DbColumnValue(dbCol, value));
            return this;
        }

        /// <summary>
        /// Appends the given pairs in order; with no arguments, nothing changes.
        /// </summary>
        public DbInsert Set(params DbColumnValue[] listValues)
        {
            foreach (var v in listValues)
            {
                this.listValues.Add(v);
            }
            return this;
        }

        /// <summary>
        /// Columns[n] and Values[n] describe the same pair; for example, Set(A,1).Set(B,2) gives
        /// Columns [A,B] and Values for 1 and 2 at matching indexes.
        /// </summary>
        protected void FillValues(SqlDbInsert sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            int n = 0;
            sql.Columns = new string[listValues.Count];
            sql.Values = new string[listValues.Count];
            foreach (var v in listValues)
            {
                sql.Columns[n] = fmt.IdFormat(v.Column.Name);
                // Values go through ToValueSql with the parameter collection, so value rendering
                // is left to the formatter.
                sql.Values[n] = fmt.ToValueSql(parameters, v.Value);
                n++;
            }
        }

        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            SqlDbInsert sql = new SqlDbInsert();
            this.FillTable(sql, parameters, fmt);
            this.FillValues(sql, parameters, fmt);
            return fmt.Query.ToSqlString(fmt, sql);
        }
    }
}
