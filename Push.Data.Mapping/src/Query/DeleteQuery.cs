/*
 * Builds a DELETE that can join other tables, using BaseQuery for FROM, joins and WHERE. The
 * constructor registers the target table as the single From table, so join methods can be called
 * on it right away. ToSqlString fills FROM, joins, the delete target and WHERE into a
 * SqlDeleteQuery model and passes it to fmt.Query.
 */
using Push.Data.Mapping;
using System;

namespace Push.Data.Query
{
    /// <summary>
    /// DeleteQuery
    /// </summary>
    [Serializable]
    public class DeleteQuery : BaseQuery<DeleteQuery>, ISqlQuery
    {
        public DeleteQuery(DbTable table) : base()
        {
            this.Table = table;
            // Makes the target the only From table; calling From again would leave two tables, and
            // every join method would then throw.
            this.From(this.Table);
        }

        public DbTable Table { get; }

        /// <summary>
        /// A non-blank Alias is used as the delete target instead of Name, so the target matches
        /// how the table is named in FROM and joins.
        /// </summary>
        protected void FillTable(SqlDeleteQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            if (!this.Table.Alias.IsBlank())
            {
                sql.Table = fmt.IdFormat(this.Table.Alias);
            }
            else
            {
                sql.Table = fmt.IdFormat(this.Table.Name);
            }
        }

        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            SqlDeleteQuery sql = new SqlDeleteQuery();
            this.FillFrom(sql, parameters, fmt);
            this.FillJoin(sql, parameters, fmt);
            this.FillTable(sql, parameters, fmt);
            this.FillWhere(sql, parameters, fmt);
            return fmt.Query.ToSqlString(fmt, sql);
        }
    }
}
