/*
 * Builds select queries whose column list is limited to what ByFields accepts for the main table.
 * Each public method creates a fresh DbTableHelper, adds the main table as the source, and calls
 * FillJoins and then FillFields. FillFields calls helper.GetOrCreate for extern tables, while
 * FillRelation uses helper.Contains to decide whether a join is still needed. Options.SkipExFields
 * drops both the extern joins and the extern columns, and SkipDyFields drops the dynamic columns.
 * FillOrders always appends the table's key columns, so rows are ordered by keys after any order
 * the caller gives.
 */
using System;
using System.Collections.Generic;
using Push.Data.Mapping;
using Push.Data.Query;
using Push.Core;
using Push.Diagnostics;

namespace Push.Data.Server
{
    public class DbPartialSelectBuilder : BaseDbBuilder
    {
        public DbPartialSelectBuilder(IMapSchema schema, DbParameterCollection parameters, ISqlFormatter fmt, IByFields byFields, FindOptions options) :
            base(schema, parameters, fmt)
        {
            ByFields = byFields;
            Options = options;
        }

        #region Public Properties
        public IByFields ByFields { get; }
        public FindOptions Options { get; }

        #endregion

        #region  Public Methods
        public ISqlQuery FindByKey(PrimaryKey primaryKey)
        {
           DbTableHelper helper = new DbTableHelper();
           DbTable dbTable = helper.GetOrCreate(Schema.DbTable);

            SelectQuery query = new SelectQuery();
            query.From(dbTable);

            FillJoins(query, dbTable, helper);

            FillFields(query, dbTable, helper);

            // Every table key must appear in primaryKey, otherwise PrimaryKeyNotMatch is thrown.
            DbColumnValue[] dbKeyCols = this.GetKeyValues(dbTable, primaryKey );
            foreach (DbColumnValue dbCol in dbKeyCols)
            {
                query.Where(DQL.Eq(dbCol.Column, dbCol.Value));
            }

            return query;
        }

        public ISqlQuery FindAll( Order[] orders, params ICriterion[] criterias )
        {
            DbTableHelper helper = new DbTableHelper();
            DbTable dbTable = helper.GetOrCreate(Schema.DbTable);

            SelectQuery query = new SelectQuery();
            query.From(dbTable);

            FillJoins(query, dbTable, helper);
            FillFields(query, dbTable, helper);

            // All criteria go to Where as one array, added after the column list and before
            // ordering.
            query.Where(criterias);

            FillOrders(query, dbTable, orders);

            return query;
        }

        public ISqlQuery FindAll( int topCount, Order[] orders, params ICriterion[] criterias)
        {
            DbTableHelper helper = new DbTableHelper();
            DbTable dbTable = helper.GetOrCreate(Schema.DbTable);

            SelectQuery query = new SelectQuery();
            query.From(dbTable);

            FillJoins(query, dbTable, helper);
            FillFields(query, dbTable, helper);

            query.Where(criterias);

            FillOrders(query, dbTable, orders);

            // Top is applied last, after criteria and ordering are in place.
            query.Top(topCount);

            return query;
        }

        public ISqlQuery FindFirst(Order[] orders, params ICriterion[] criterias)
        {
            DbTableHelper helper = new DbTableHelper();
            DbTable dbTable = helper.GetOrCreate(Schema.DbTable);

            SelectQuery query = new SelectQuery();
            query.From(dbTable);

            FillJoins(query, dbTable, helper);
            FillFields(query, dbTable, helper);

            query.Where(criterias);

            FillOrders(query, dbTable, orders);

            // Limits the result to one row, the first one under the requested order followed by
            // the key order.
            query.Top(1);

            return query;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// A join is added only for externs whose map name ByFields accepts. Each relation name is
        /// built from the extern's table and alias.
        /// </summary>
        protected void FillJoins(SelectQuery query, DbTable mTable, DbTableHelper helper )
        {
            if (!Options.SkipExFields)
            {
                foreach (IMapExtern mExtern in this.Schema.Externs)
                {
                    if( this.ByFields.IsValid( mTable.Name , mExtern.MapName ))
                        FillRelation(query, mTable, helper, DbRelation.BuildName(mExtern.ExTable, mExtern.ExAlias)); 
                }
            }
        }

        /// <summary>
        /// A column whose database name differs from its map name is selected with an alias equal
        /// to the map name. DateTimeStamp is selected whenever the table contains it, regardless of
        /// ByFields.
        /// </summary>
        protected void FillFields(SelectQuery query, DbTable mTable, DbTableHelper helper)
        {
            foreach (IMapKey mKey in this.Schema.Keys)
            {
                if (this.ByFields.IsValid(mTable.Name, mKey.MapName))
                    if (mKey.DbColumn != mKey.MapName)
                    {
                        query.Select(GetDbKey(mTable, mKey.DbColumn).As(mKey.MapName));
                    }
                    else
                        query.Select(GetDbKey(mTable, mKey.DbColumn));
            }

            foreach (IMapField mField in this.Schema.Fields)
            {
                if (this.ByFields.IsValid(mTable.Name, mField.MapName))
                    if (mField.DbColumn != mField.MapName)
                    {
                        query.Select(GetDbCol(mTable, mField.DbColumn).As(mField.MapName));
                    }
                    else
                        query.Select(GetDbCol(mTable, mField.DbColumn));
            }

            if (!Options.SkipDyFields)
            {
                foreach (DbColumn dyCol in this.Schema.DyColumns)
                {
                    if (this.ByFields.IsValid(mTable.Name, dyCol.Name))
                        query.Select(GetDyCol(mTable, dyCol.Name));
                }
            }
            if (!Options.SkipExFields)
            {
                foreach (IMapExtern mExtern in this.Schema.Externs)
                {
                    // The extern table is fetched from the helper before the ByFields check, so it
                    // is requested even when its column is not selected.
                    DbTable exTable = helper.GetOrCreate(mExtern.ExTable, mExtern.ExAlias);
                    if (this.ByFields.IsValid(mTable.Name, mExtern.MapName))
                        if (mExtern.ExColumn != mExtern.MapName)
                        {
                            query.Select(GetDbCol(exTable, mExtern.ExColumn).As(mExtern.MapName));
                        }
                        else
                            query.Select(GetDbCol(exTable, mExtern.ExColumn));
                }
            }

            if (mTable.Contains("DateTimeStamp"))
            {
                query.Select(GetDbCol(mTable, "DateTimeStamp"));
            }
        }


        /// <summary>
        /// Caller orders are applied as given. Upper-cased names of their columns that belong to
        /// mTable are recorded, and each table key not among them is appended. Example: orders
        /// [Name desc] on a table keyed by Id gives Name desc, then Id. If Id is already ordered,
        /// it is not appended again. Orders on other tables' columns or on non-column values do not
        /// suppress any key. With no orders, sorting uses the keys alone.
        /// </summary>
        protected void FillOrders(SelectQuery query, DbTable mTable, Order[] orders )
        {
            List<string> columns = new List<string>();
            if( orders.IsNotEmpty())
            {
                foreach(Order order in orders )
                {
                    if( order.Value is DbColumn )
                    {
                        DbColumn dbCol = order.Value as DbColumn;
                        if( dbCol.Table.Equals(mTable) )
                        {
                            columns.Add(dbCol.Name.ToUpper());
                        }
                    }

                    query.OrderBy(order);
                }
            }

            foreach(DbKeyColumn dbKey in mTable.DbKeys)
            {
                if (!columns.Contains(dbKey.Name.ToUpper()))
                {
                    query.OrderBy(dbKey as DbColumn);
                }
            }
        }

        /// <summary>
        /// Throws NotExistRelation if mTable has no relation with this name.
        /// </summary>
        protected void FillRelation(SelectQuery query, DbTable mTable, DbTableHelper helper, string relationName)
        {
            DbRelation relation = mTable.GetRelation(relationName);
            if (relation == null)
                throw new WarnException((int)EnumError.NotExistRelation, String.Format(R.G((int)EnumGlossay.TableRelationNotExist), mTable.Name, relationName));

            // The relation's main table is joined first, through the relation named after it, so
            // join conditions always refer to a table already in the query.
            if (!helper.Contains(relation.MainTable, relation.MainAlias))
            {
                FillRelation(query, mTable, helper, DbRelation.BuildName(relation.MainTable, relation.MainAlias));
            }

            // A join table already in the helper is not joined again, so several externs through
            // one relation add a single left join.
            if (!helper.Contains(relation.JoinTable, relation.JoinAlias))
            {
                DbTable mainTable = helper.GetOrCreate(relation.MainTable, relation.MainAlias);
                DbTable joinTable = helper.GetOrCreate(relation.JoinTable, relation.JoinAlias);

                List<ICriterion> criterions = new List<ICriterion>();
                foreach (DbRelationOn relationOn in relation.JoinOn)
                {
                    // Each ON pair becomes an equality between the left element, resolved on the
                    // main table, and the right element, resolved on the join table.
                    criterions.Add(DQL.Eq(Convert(mainTable, relationOn.Left), Convert(joinTable, relationOn.Right)));
                }

                query.LeftJoin(joinTable, criterions.ToArray());
            }
        }

        /// <summary>
        /// A column element becomes the table's column of that name, and a value element becomes
        /// its constant. Any other element becomes null.
        /// </summary>
        protected object Convert(DbTable table, IDbRelationOnElement element)
        {
            if (element is DbRelationOnColumn)
                return table[(element as DbRelationOnColumn).Name];
            else if (element is DbRelationOnValue)
                return (element as DbRelationOnValue).Value;
            else
                return null;
        }
        #endregion
    }
}
