/*
 * Builds a SQL SELECT statement through chained calls and renders it only when a ToXxx method
 * runs. Each builder call stores one clause part and returns the same instance, so calls may come
 * in any order. Rendering creates a fresh SqlSelectQuery. The Fill methods then run in a fixed
 * order, turning each stored part into SQL strings while adding to the shared
 * DbParameterCollection, and fmt.Query assembles the result. ToSqlString renders the whole
 * statement, ToNoOrderSql leaves out ORDER BY and OPTION for UNION branches, and ToInnerSql wraps
 * the whole statement in parentheses for nesting.
 */
using Push.Core;
using Push.Data;
using Push.Data.Mapping;
using System.Collections.Generic;
using static Push.Data.Query.SqlKeys;

namespace Push.Data.Query
{
    [System.Serializable]
    public class SelectQuery : BaseQuery<SelectQuery>, ISqlQuery
    {
        /// <summary>
        /// Null means no TOP clause. Top, TopPercent and Top(Top) replace it, and TopDetach sets it
        /// back to null.
        /// </summary>
        private Top top;
        private Option option;
        /// <summary>
        /// Undefined means neither ALL nor DISTINCT is emitted.
        /// </summary>
        private SqlKeys.Distinct distinct;
        /// <summary>
        /// The column, group, having, order and union lists keep insertion order, and rendering
        /// emits them in that same order.
        /// </summary>
        private List<IColumn> listColumns;
        private List<IColumn> listGroups;
        private List<ICriterion> listHaving;
        private List<Order> listOrders;
        /// <summary>
        /// Each entry pairs a UNION or UNION ALL keyword with a separate SelectQuery, rendered
        /// after HAVING.
        /// </summary>
        private List<UnionSelectQuery> listUnions;

        /// <summary>
        /// Copied onto every SqlSelectQuery this instance renders, in both ToSqlString and
        /// ToNoOrderSql.
        /// </summary>
        private LockMode lockMode = LockMode.None;

        public SelectQuery()
        {
            distinct = SqlKeys.Distinct.Undefined;

            listColumns = new List<IColumn>();
            listGroups = new List<IColumn>();
            listHaving = new List<ICriterion>();
            listOrders = new List<Order>();
            listUnions = new List<UnionSelectQuery>();
        }

        #region Top
        public Top GetTop() => top;

        /// <summary>
        /// A later call replaces an earlier TOP, so only the last value is kept.
        /// </summary>
        public SelectQuery Top(object value)
        {
            top = new Top(value);
            return this;
        }

        /// <summary>
        /// Same as Top(value) except that Top is constructed with true as its second argument.
        /// </summary>
        public SelectQuery TopPercent(object percent)
        {
            top = new Top(percent, true);
            return this;
        }

        /// <summary>
        /// Stores the given instance as is, so passing null has the same effect as TopDetach.
        /// </summary>
        public SelectQuery Top(Top top)
        {
            this.top = top;
            return this;
        }

        public SelectQuery TopDetach()
        {
            top = null;
            return this;
        }

        /// <summary>
        /// When no TOP is set, sql.Top is left unassigned rather than set to an empty string.
        /// </summary>
        protected void FillTop(SqlSelectQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            if (top != null)
            {
                sql.Top = top.ToSqlString(parameters, fmt);
            }
        }
        #endregion

        #region Distinct
        /// <summary>
        /// All and Distinct overwrite the same field, so whichever is called last wins.
        /// </summary>
        public SelectQuery All()
        {
            distinct = SqlKeys.Distinct.All;
            return this;
        }

        public SelectQuery Distinct()
        {
            distinct = SqlKeys.Distinct.Distinct;
            return this;
        }

        /// <summary>
        /// A keyword is emitted only after All() or Distinct(), and its text comes from fmt.Keys.
        /// </summary>
        protected void FillDistinct(SqlSelectQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            if (distinct != SqlKeys.Distinct.Undefined)
            {
                sql.Distinct = fmt.Keys(distinct);
            }
        }
        #endregion

        #region Lock
        /// <summary>
        /// Only stored here. A query used as a UNION branch renders with its own lock mode, because
        /// ToNoOrderSql copies it too.
        /// </summary>
        public SelectQuery SetLock(LockMode lockMode)
        {
            this.lockMode = lockMode;
            return this;
        }
        #endregion

        #region Select Columns
        /// <summary>
        /// Null or empty arrays are ignored. Columns are appended, so repeated calls accumulate and
        /// duplicates are kept.
        /// </summary>
        public SelectQuery Select(params IColumn[] columns)
        {
            if (ArrayExternsions.IsNotEmpty(columns))
            {
                listColumns.AddRange(columns);
            }
            return this;
        }

        /// <summary>
        /// Each raw value is converted by ValueColumn.Parse and passed back to Select as a single
        /// column.
        /// </summary>
        public SelectQuery Select(params object[] values)
        {
            if (ArrayExternsions.IsNotEmpty(values))
            {
                foreach (object obj in values)
                {
                    Select(ValueColumn.Parse(obj));
                }
            }
            return this;
        }

        /// <summary>
        /// Builds one string per column in list order. A column with a non-blank alias becomes its
        /// expression, the formatter's column-alias separator and the formatted alias joined by
        /// fmt.Concat. An empty column list yields an empty array, not null.
        /// </summary>
        protected void FillSelect(SqlSelectQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            List<string> list = new List<string>();
            foreach (IColumn col in listColumns)
            {
                if (!col.Alias.IsBlank())
                {
                    list.Add(fmt.Concat(col.ToSqlString(parameters, fmt), fmt.Separator.Column_Alias, fmt.IdFormat(col.Alias)));
                }
                else list.Add(col.ToSqlString(parameters, fmt));
            }
            sql.Select = list.ToArray();
        }

        /// <summary>
        /// ToArray returns a new array, so changing it does not alter the query.
        /// </summary>
        public IColumn[] Columns => listColumns.ToArray();
        #endregion

        #region Group By
        public SelectQuery GroupBy(params IColumn[] columns)
        {
            if (ArrayExternsions.IsNotEmpty(columns))
            {
                listGroups.AddRange(columns);
            }
            return this;
        }

        /// <summary>
        /// Aliases are not rendered here; each column contributes only its expression.
        /// </summary>
        protected void FillGroupBy(SqlSelectQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            List<string> list = new List<string>();
            foreach (IColumn col in listGroups)
            {
                list.Add(col.ToSqlString(parameters, fmt));
            }
            sql.GroupBy = list.ToArray();
        }
        #endregion

        #region Having
        public SelectQuery Having(params ICriterion[] criterias)
        {
            if (ArrayExternsions.IsNotEmpty(criterias))
            {
                listHaving.AddRange(criterias);
            }
            return this;
        }

        /// <summary>
        /// A criterion is skipped only when fmt.IgnoreInvalid is true and the criterion reports
        /// Available as false. With IgnoreInvalid false, every criterion is emitted.
        /// </summary>
        protected void FillHaving(SqlSelectQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            List<string> list = new List<string>();
            foreach (ICriterion criterim in listHaving)
            {
                if (fmt.IgnoreInvalid == false || criterim.Available)
                {
                    list.Add(criterim.ToSqlString(parameters, fmt));
                }
            }
            sql.Having = list.ToArray();
        }
        #endregion

        #region Order By
        public SelectQuery OrderBy(params Order[] orders)
        {
            if (ArrayExternsions.IsNotEmpty(orders))
            {
                listOrders.AddRange(orders);
            }
            return this;
        }

        /// <summary>
        /// Each column is wrapped by Order.Parse, which decides how that column's ORDER BY entry
        /// renders.
        /// </summary>
        public SelectQuery OrderBy(params IColumn[] columns)
        {
            if (ArrayExternsions.IsNotEmpty(columns))
            {
                foreach (IColumn col in columns)
                {
                    listOrders.Add(Order.Parse(col));
                }
            }
            return this;
        }

        /// <summary>
        /// Only the order list is cleared; every other clause stays as it was.
        /// </summary>
        public void ClearOrderBy()
        {
            listOrders.Clear();
        }

        protected void FillOrderBy(SqlSelectQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            List<string> list = new List<string>();
            foreach (Order ord in listOrders)
            {
                list.Add(ord.ToSqlString(parameters, fmt));
            }
            sql.OrderBy = list.ToArray();
        }

        public Order[] Orders => listOrders.ToArray();
        #endregion

        #region Union
        /// <summary>
        /// Holds a union keyword together with the query that follows it. Being private and nested,
        /// only SelectQuery can create entries.
        /// </summary>
        private class UnionSelectQuery : ISqlComponent
        {
            public UnionSelectQuery(Union union, SelectQuery query)
            {
                Union = union;
                Query = query;
            }

            public Union Union { get; }

            public SelectQuery Query { get; }

            /// <summary>
            /// Renders the indent, the keyword, a newline, then the branch through ToNoOrderSql,
            /// because in SQL ORDER BY and OPTION belong at the end of the whole statement.
            /// </summary>
            public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
            {
                string indent = fmt.Query.CalcIndent(fmt);
                return fmt.Concat(indent, fmt.Keys(Union), fmt.Separator.NewLine, Query.ToNoOrderSql(parameters, fmt));
            }
        }

        /// <summary>
        /// The argument is kept by reference, so later changes to it still show up when this query
        /// renders.
        /// </summary>
        public SelectQuery Union(SelectQuery query)
        {
            listUnions.Add(new UnionSelectQuery(SqlKeys.Union.Union, query));
            return this;
        }

        public SelectQuery UnionAll(SelectQuery query)
        {
            listUnions.Add(new UnionSelectQuery(SqlKeys.Union.UnionAll, query));
            return this;
        }

        /// <summary>
        /// Each union renders through UnionSelectQuery.ToSqlString into one array entry, in the
        /// order the unions were added.
        /// </summary>
        protected void FillUnion(SqlSelectQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            List<string> list = new List<string>();
            foreach (UnionSelectQuery query in listUnions)
            {
                list.Add(query.ToSqlString(parameters, fmt));
            }
            sql.Union = list.ToArray();
        }
        #endregion

        #region Option
        /// <summary>
        /// Stores the raw option text, and a later call replaces the earlier one.
        /// </summary>
        public SelectQuery Option(string optionSql)
        {
            option = new Option(optionSql);
            return this;
        }

        /// <summary>
        /// Only ToSqlString calls this; ToNoOrderSql skips it.
        /// </summary>
        protected void FillOption(SqlSelectQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            if (option != null)
            {
                sql.Option = option.ToSqlString(parameters, fmt);
            }
        }
        #endregion

        public QueryTable AsTable()
        {
            return new QueryTable(this);
        }

        /// <summary>
        /// The as cast yields null if As returns anything other than a QueryTable.
        /// </summary>
        public QueryTable AsTable(string alias)
        {
            return new QueryTable(this).As(alias) as QueryTable;
        }

        public QueryColumn AsColumn()
        {
            return new QueryColumn(this);
        }

        public QueryColumn AsColumn(string alias)
        {
            return new QueryColumn(this).As(alias) as QueryColumn;
        }

        /// <summary>
        /// Raises the indent and locks fmt.Additional, then wraps prefix, the full statement and
        /// suffix in parentheses. The finally block undoes both even when rendering throws, so the
        /// shared formatter returns to its earlier state.
        /// </summary>
        public string ToInnerSql(DbParameterCollection parameters, ISqlFormatter fmt, string prefix, string suffix)
        {
            try
            {
                fmt.Indent++;
                fmt.Additional.Locked();
                return fmt.Parentheses(fmt.Concat(prefix, ToSqlString(parameters, fmt), suffix));
            }
            finally
            {
                fmt.Indent--;
                fmt.Additional.Unlocked();
            }
        }

        /// <summary>
        /// Uses the same fill sequence as ToSqlString minus ORDER BY and OPTION, and keeps
        /// fmt.Additional locked for the whole render. Unlike ToInnerSql, it leaves the indent
        /// unchanged.
        /// </summary>
        public string ToNoOrderSql(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            try
            {
                fmt.Additional.Locked();
                SqlSelectQuery sql = new SqlSelectQuery();
                sql.LockMode = lockMode;
                FillFrom(sql, parameters, fmt);
                FillJoin(sql, parameters, fmt);
                FillTop(sql, parameters, fmt);
                FillDistinct(sql, parameters, fmt);
                FillSelect(sql, parameters, fmt);
                FillWhere(sql, parameters, fmt);
                FillGroupBy(sql, parameters, fmt);
                FillHaving(sql, parameters, fmt);
                FillUnion(sql, parameters, fmt);
                // OrderBy is set to an empty array rather than left null, so the formatter sees no
                // sort entries.
                sql.OrderBy = new string[] { };
                return fmt.Query.ToSqlString(fmt, sql);
            }
            finally
            {
                fmt.Additional.Unlocked();
            }
        }

        /// <summary>
        /// Neither locks fmt.Additional nor changes the indent, since nesting goes through
        /// ToInnerSql, which adds both. Each call builds a new SqlSelectQuery, so the query can be
        /// rendered repeatedly, and every render adds its parameters to the given collection.
        /// </summary>
        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            SqlSelectQuery sql = new SqlSelectQuery();
            sql.LockMode = lockMode;
            FillFrom(sql, parameters, fmt);
            FillJoin(sql, parameters, fmt);
            FillTop(sql, parameters, fmt);
            FillDistinct(sql, parameters, fmt);
            FillSelect(sql, parameters, fmt);
            FillWhere(sql, parameters, fmt);
            FillGroupBy(sql, parameters, fmt);
            FillHaving(sql, parameters, fmt);
            FillUnion(sql, parameters, fmt);
            FillOrderBy(sql, parameters, fmt);
            FillOption(sql, parameters, fmt);
            return fmt.Query.ToSqlString(fmt, sql);
        }
    }
}
