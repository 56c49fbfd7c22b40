/*
 * Builds a single-row UPDATE for one table: Set collects column/value pairs and Where collects
 * criteria. ToSqlString fills a SqlDbUpdate model with the table name, the SET columns and values,
 * and the WHERE fragments, in that order. fmt.Query renders the model. The formatter's Indent is
 * raised only while the values are rendered.
 */
using System;
using System.Collections.Generic;
using Push.Data.Mapping;

namespace Push.Data.Query
{
    /// <summary>
    /// DbUpdate
    /// </summary>
    [Serializable]
    public class DbUpdate : ISqlQuery
    {
        /// <summary>
        /// Column/value pairs for the SET list, in call order.
        /// </summary>
        private List<DbColumnValue> listValues;
        /// <summary>
        /// Criteria for WHERE; filtered at render time by IgnoreInvalid and Available.
        /// </summary>
        private List<ICriterion> listCriterias;

        public DbUpdate(DbTable table)
        {
            this.Table = table;
            this.listValues = new List<DbColumnValue>();
            this.listCriterias = new List<ICriterion>();
        }

        public DbTable Table { get; }

        protected void FillTable(SqlDbUpdate sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            sql.Table = fmt.IdFormat(this.Table.Name);
        }

        public DbColumnValue[] Values { get { return this.listValues.ToArray(); } }

        public DbUpdate Set(DbColumn dbCol, object value)
        {
            this.listValues.Add(new DbColumnValue(dbCol, value));
            return this;
        }

        public DbUpdate Set(params DbColumnValue[] listValues)
        {
            foreach (var v in listValues)
            {
                this.listValues.Add(v);
            }
            return this;
        }

        /// <summary>
        /// Value rendering runs one indent level deeper. The finally block restores the level even
        /// if ToValueSql throws, so FillWhere and later uses of the same formatter see the original
        /// indent.
        /// </summary>
        protected void FillValues(SqlDbUpdate sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            try
            {
                fmt.Indent++;
                int n = 0;
                // Columns and Values are parallel arrays: index n holds one column and its value.
                sql.Columns = new string[listValues.Count];
                sql.Values = new string[listValues.Count];
                foreach (var v in listValues)
                {
                    sql.Columns[n] = fmt.IdFormat(v.Column.Name);
                    sql.Values[n] = fmt.ToValueSql(parameters, v.Value);
                    n++;
                }
            }
            finally
            {
                fmt.Indent--;
            }
        }

        /// <summary>
        /// Adds criteria without an emptiness check.
        /// </summary>
        public DbUpdate Where(params ICriterion[] criterias)
        {
            this.listCriterias.AddRange(criterias);
            return this;
        }

        protected void FillWhere(SqlDbUpdate sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            List<string> listWhere = new List<string>();
            foreach (var c in listCriterias)
            {
                // With IgnoreInvalid set, criteria that are not Available are left out; otherwise
                // every criterion is rendered.
                if (!fmt.IgnoreInvalid || c.Available)
                {
                    listWhere.Add(c.ToSqlString(parameters, fmt));
                }
            }
            sql.Where = listWhere.ToArray();
        }

        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            SqlDbUpdate sql = new SqlDbUpdate();
            this.FillTable(sql, parameters, fmt);
            this.FillValues(sql, parameters, fmt);
            this.FillWhere(sql, parameters, fmt);
            return fmt.Query.ToSqlString(fmt, sql);
        }
    }
}
