/*
 * Builds select, count and key-lookup queries for the table that Schema maps. Each public method
 * makes a new DbTableHelper, resolves the main table through it and adds it as FROM. Then, as each
 * needs, it adds joins, selected columns, WHERE criteria, ordering and a row limit. The helper is
 * passed through FillJoins, FillFields and FillRelation so that each table and alias pair is
 * created once and shared by the joins and the column selections. Options decides whether extern
 * joins and columns and dynamic columns are included.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using Push.Data;
using Push.Data.Mapping;
using Push.Data.Query;
using Push.Core;

namespace Push.Data.Server
{
    public class DbSelectBuilder : BaseDbBuilder
    {
        public DbSelectBuilder(IMapSchema schema, DbParameterCollection parameters, ISqlFormatter fmt, FindOptions options)
            : base(schema, parameters, fmt)
        {
            Options = options;
        }

        /// <summary>
        /// Options is dereferenced in FillJoins and FillFields without a null check, so a null
        /// options argument only fails once a query is built.
        /// </summary>
        public FindOptions Options { get; }

        /// <summary>
        /// Selects all columns with joins, then adds one equality criterion for each column and
        /// value pair that GetKeyValues yields for primaryKey; no ordering or row limit is applied.
        /// </summary>
        public ISqlQuery FindByKey(PrimaryKey primaryKey)
        {
            DbTableHelper helper = new DbTableHelper();
            DbTable mTable = helper.GetOrCreate(Schema.DbTable);

            SelectQuery query = new SelectQuery();
            query.From(mTable);

            this.FillJoins(query, mTable, helper);
            this.FillFields(query, mTable, helper);

            foreach (DbColumnValue pk in this.GetKeyValues(mTable, primaryKey))
            {
                query.Where(DQL.Eq(pk.Column, pk.Value));
            }

            return query;
        }
        /// <summary>
        /// Unlike FindByKey, no joins or fields are added; only COUNT is selected, filtered by the
        /// same key equalities.
        /// </summary>
        public ISqlQuery GetCountByKey(PrimaryKey primaryKey)
        {
            DbTableHelper helper = new DbTableHelper();
            DbTable mTable = helper.GetOrCreate(Schema.DbTable);
            SelectQuery query = new SelectQuery();
            query.From(mTable);
            query.Select(Functions.Count());

            foreach (DbColumnValue pk in this.GetKeyValues(mTable, primaryKey))
            {
                query.Where(DQL.Eq(pk.Column, pk.Value));
            }

            return query;
        }
        /// <summary>
        /// The criteria go straight to Where; an empty orders array still yields ordering by the
        /// main table's key columns through FillOrders.
        /// </summary>
        public ISqlQuery FindAll(Order[] orders, params ICriterion[] criterias)
        {
            DbTableHelper helper = new DbTableHelper();
            DbTable mTable = helper.GetOrCreate(Schema.DbTable);
            SelectQuery query = new SelectQuery();
            query.From(mTable);

            this.FillJoins(query, mTable, helper);
            this.FillFields(query, mTable, helper);
            query.Where(criterias);
            this.FillOrders(query, mTable, orders);

            return query;
        }
        public ISqlQuery FindAll(int topCount, Order[] orders, params ICriterion[] criterias)
        {
            DbTableHelper helper = new DbTableHelper();
            DbTable mTable = helper.GetOrCreate(Schema.DbTable);
            SelectQuery query = new SelectQuery();
            query.From(mTable);

            this.FillJoins(query, mTable, helper);
            this.FillFields(query, mTable, helper);
            query.Where(criterias);
            this.FillOrders(query, mTable, orders);
            query.Top(topCount);

            return query;
        }
        /// <summary>
        /// Same as FindAll with Top(1); because FillOrders appends the key columns, the first row
        /// is fixed by the requested orders and then by the keys.
        /// </summary>
        public ISqlQuery FindFirst(Order[] orders, params ICriterion[] criterias)
        {
            DbTableHelper helper = new DbTableHelper();
            DbTable mTable = helper.GetOrCreate(Schema.DbTable);
            SelectQuery query = new SelectQuery();
            query.From(mTable);

            this.FillJoins(query, mTable, helper);
            this.FillFields(query, mTable, helper);
            query.Where(criterias);
            this.FillOrders(query, mTable, orders);
            query.Top(1);

            return query;
        }
        /// <summary>
        /// Unlike GetCountByKey, the joins are added here, so criteria can refer to columns of
        /// joined tables.
        /// </summary>
        public ISqlQuery GetCount(params ICriterion[] criterias)
        {
            DbTableHelper helper = new DbTableHelper();
            DbTable mTable = helper.GetOrCreate(Schema.DbTable);
            SelectQuery query = new SelectQuery();
            query.From(mTable);
            this.FillJoins(query, mTable, helper);
            query.Select(Functions.Count());
            query.Where(criterias);
            return query;
        }
        /// <summary>
        /// Each extern yields a relation name built from ExTable and ExAlias; externs that share a
        /// table and alias produce a single join, because FillRelation skips tables the helper
        /// already holds.
        /// </summary>
        protected void FillJoins(SelectQuery query, DbTable mTable, DbTableHelper helper)
        {
            if (!Options.SkipExFields)
            {
                foreach (IMapExtern map in Schema.Externs)
                {
                    this.FillRelation(query, mTable, helper, DbRelation.BuildName(map.ExTable, map.ExAlias));
                }
            }
        }
        protected void FillFields(SelectQuery query, DbTable mTable, DbTableHelper helper)
        {
            //主键
            foreach (IMapKey map in Schema.Keys)
            {
                // A column whose database name differs from its mapped name is aliased, so the
                // result column carries the mapped name.
                if (map.DbColumn != map.MapName)
                {
                    query.Select(this.GetDbKey(mTable, map.DbColumn).As(map.MapName));
                }
                else
                    query.Select(this.GetDbKey(mTable, map.DbColumn));
            }
            //属性
            foreach (IMapField map in Schema.Fields)
            {
                if (map.DbColumn != map.MapName)
                {
                    query.Select(this.GetDbCol(mTable, map.DbColumn).As(map.MapName));
                }
                else
                    query.Select(this.GetDbCol(mTable, map.DbColumn));
            }
            //动态属性
            if (!Options.SkipDyFields)
            {
                foreach (DbColumn map in Schema.DyColumns)
                {
                    query.Select(this.GetDyCol(mTable, map.Name));
                }
            }
            //扩展
            if (!Options.SkipExFields)
            {
                foreach (IMapExtern map in Schema.Externs)
                {
                    // GetOrCreate returns the same aliased instance that FillRelation joined, so
                    // the column refers to the join's alias.
                    DbTable exTable = helper.GetOrCreate(map.ExTable, map.ExAlias);
                    if (map.ExColumn != map.MapName)
                    {
                        query.Select(this.GetDbCol(exTable, map.ExColumn).As(map.MapName));
                    }
                    else
                        query.Select(this.GetDbCol(exTable, map.ExColumn));
                }
            }
            //重要附加
            if (mTable.Contains("DateTimeStamp"))
            {
                query.Select(this.GetDbCol(mTable, "DateTimeStamp"));
            }
        }
        /// <summary>
        /// Records the upper-cased names of ordered columns that belong to the main table, then
        /// appends each main-table key column not already in that list. For example, with orders
        /// [Name desc] and key ID the result is Name desc, ID. With orders [id asc], ID is not
        /// added again, because the comparison ignores case.
        /// </summary>
        protected void FillOrders(SelectQuery query, DbTable mTable, Order[] orders)
        {
            List<string> names = new List<string>();//维护排序字段
            if (orders.IsNotEmpty())
            {
                foreach (Order order in orders)
                {
                    if (order.Value is DbColumn)
                    {
                        DbColumn col = order.Value as DbColumn;
                        // Only main-table columns count, so a same-named column from a joined
                        // table, or an order whose value is not a DbColumn, does not stop a key
                        // from being appended.
                        if (col.Table.Equals(mTable))
                        {
                            names.Add(col.Name.ToUpper());
                        }
                    }
                    query.OrderBy(order);
                }
            }
            foreach (DbKeyColumn key in mTable.DbKeys)
            {
                if (!names.Contains(key.Name.ToUpper()))
                {
                    query.OrderBy(key);
                }
            }
        }
        /// <summary>
        /// Recursively adds a LEFT JOIN for a named relation of mTable and throws WarnException if
        /// the relation is missing. If the relation's main table is not loaded yet, its own
        /// relation is filled first. So for C joined through B, FillRelation("C") first joins B to
        /// the main table and then C to B. The recursion stops at tables already in the helper,
        /// such as the main table.
        /// </summary>
        protected void FillRelation(SelectQuery query, DbTable mTable, DbTableHelper helper, string relationName)
        {
            DbRelation relation = mTable.GetRelation(relationName);
            if (relation == null) throw new WarnException(1080001, string.Format(R.G(108001001, "数据表：{0} 查询扩展的时候发生异常[{1}]。"), mTable.Name, relationName));
            if (!helper.Contains(relation.MainTable, relation.MainAlias))
            {
                //主表需要优先加载
                this.FillRelation(query, mTable, helper, DbRelation.BuildName(relation.MainTable, relation.MainAlias));
            }
            // An already-joined table and alias is not joined again.
            if (!helper.Contains(relation.JoinTable, relation.JoinAlias))
            {
                //主表
                DbTable mTmain = helper.GetOrCreate(relation.MainTable, relation.MainAlias);
                //右表
                DbTable mTjoin = helper.GetOrCreate(relation.JoinTable, relation.JoinAlias);
                //创建关系
                List<ICriterion> on = new List<ICriterion>();
                foreach (DbRelationOn item in relation.JoinOn)
                {
                    // Left elements resolve against the main side and right elements against the
                    // join side. Value elements become constants and any other element becomes
                    // null.
                    on.Add(DQL.Eq(this.Convert(mTmain, item.Left), this.Convert(mTjoin, item.Right)));
                }
                query.LeftJoin(mTjoin, on.ToArray());
            }
        }
        protected object Convert(DbTable table, IDbRelationOnElement element)
        {
            if (element is DbRelationOnColumn)
                return table[(element as DbRelationOnColumn).Name];
            else if (element is DbRelationOnValue)
                return (element as DbRelationOnValue).Value;
            else
                return null;
        }
    }
}
