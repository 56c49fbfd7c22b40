/*
 * Builds an UPDATE statement for one DbTable. The constructor also registers the table through
 * From, and Set calls collect column and value pairs in order. ToSqlString fills a new
 * SqlUpdateQuery with the FROM and JOIN parts, the target table, the SET pairs and WHERE, then
 * fmt.Query assembles it.
 */
using Push.Data;
using Push.Data.Mapping;
using System.Collections.Generic;
using static Push.Data.Query.SqlKeys;

namespace Push.Data.Query
{
    [System.Serializable]
    public class UpdateQuery : BaseQuery<UpdateQuery>, ISqlQuery
    {
        private List<DbColumnValue> listColumnValues;

        public UpdateQuery(DbTable table)
        {
            Table = table;
            listColumnValues = new List<DbColumnValue>();
            // The target is passed to the inherited From, so it shows up in the FROM parts as well
            // as in sql.Table.
            From(Table);
        }

        public DbTable Table { get; }

        /// <summary>
        /// Uses the alias when it is not blank, otherwise the table name, so an aliased target is
        /// updated by the alias that FROM defines.
        /// </summary>
        protected void FillTable(SqlUpdateQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            if (!Table.Alias.IsBlank())
            {
                sql.Table = fmt.IdFormat(Table.Alias);
            }
            else sql.Table = fmt.IdFormat(Table.Name);
        }

        public DbColumnValue[] ColumnValues => listColumnValues.ToArray();

        /// <summary>
        /// Pairs are appended in call order, so setting the same column twice keeps both pairs.
        /// </summary>
        public UpdateQuery Set(DbColumn dbCol, object value)
        {
            listColumnValues.Add(new DbColumnValue(dbCol, value));
            return this;
        }

        /// <summary>
        /// Columns and Values are parallel arrays, with index i holding one pair. The indent is
        /// raised while values render and restored in finally, even on failure.
        /// </summary>
        protected void FillValues(SqlUpdateQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            try
            {
                fmt.Indent++;

                int i = 0;
                sql.Columns = new string[listColumnValues.Count];
                sql.Values = new string[listColumnValues.Count];
                foreach (DbColumnValue columnValue in listColumnValues)
                {
                    sql.Columns[i] = columnValue.Column.ToSqlString(parameters, fmt);
                    sql.Values[i] = fmt.ToValueSql(parameters, columnValue.Value);
                    i++;
                }
            }
            finally
            {
                fmt.Indent--;
            }
        }

        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            SqlUpdateQuery sql = new SqlUpdateQuery();
            FillFrom(sql, parameters, fmt);
            FillJoin(sql, parameters, fmt);
            FillTable(sql, parameters, fmt);
            FillValues(sql, parameters, fmt);
            FillWhere(sql, parameters, fmt);
            return fmt.Query.ToSqlString(fmt, sql);
        }
    }
}
