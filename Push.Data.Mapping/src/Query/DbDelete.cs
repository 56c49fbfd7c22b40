/*
 * Builds a DELETE statement for one table. Criteria are collected through Where. ToSqlString first
 * fills a SqlDbDelete model with the formatted table name, then with the WHERE fragments, and
 * hands the model to fmt.Query to produce the final SQL text.
 */
using System;
using System.Collections.Generic;
using Push.Data.Mapping;

namespace Push.Data.Query
{
    /// <summary>
    /// DbDelete
    /// </summary>
    [Serializable]
    public class DbDelete : ISqlQuery
    {
        private List<ICriterion> listCriterias;

        public DbDelete(DbTable table)
        {
            this.Table = table;
            this.listCriterias = new List<ICriterion>();
        }

        public DbTable Table { get; }

        protected void FillTable(SqlDbDelete sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // Uses the table Name through IdFormat; no alias is involved here.
            sql.Table = fmt.IdFormat(this.Table.Name);
        }

        public DbDelete Where(params ICriterion[] criterias)
        {
            // Unlike BaseQuery.Where, this adds the criteria without an emptiness check.
            this.listCriterias.AddRange(criterias);
            return this;
        }

        protected void FillWhere(SqlDbDelete sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            List<string> listWhere = new List<string>();
            foreach (var c in listCriterias)
            {
                // A criterion is skipped only when the formatter has IgnoreInvalid set and the
                // criterion is not Available.
                if (!fmt.IgnoreInvalid || c.Available)
                {
                    listWhere.Add(c.ToSqlString(parameters, fmt));
                }
            }
            sql.Where = listWhere.ToArray();
        }

        /// <summary>
        /// The table is filled first and the WHERE criteria second, so criterion rendering adds to
        /// the parameter collection after the table name is set.
        /// </summary>
        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            SqlDbDelete sql = new SqlDbDelete();
            this.FillTable(sql, parameters, fmt);
            this.FillWhere(sql, parameters, fmt);
            return fmt.Query.ToSqlString(fmt, sql);
        }
    }
}
