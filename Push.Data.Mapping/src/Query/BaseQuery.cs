/*
 * Holds the table sources, joins and WHERE criteria shared by fluent query builders, and copies
 * them as SQL fragments into a SqlBaseQuery model. The generic parameter T is the derived query
 * type, so every fluent method returns that type and calls chain on it. Callers add tables with
 * From, joins with the *Join methods and filters with Where, in that order. A derived class then
 * calls FillFrom, FillJoin and FillWhere with one shared parameter collection and formatter. Joins
 * need exactly one From table already present.
 */
using Push.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Push.Data.Query
{
    /// <summary>
    /// BaseQuery
    /// </summary>
    [Serializable]
    public class BaseQuery<T> where T : BaseQuery<T>
    {
        /// <summary>
        /// Tables added by From, in call order; the first one is the left side of every join.
        /// </summary>
        private List<ITable> listTables;
        /// <summary>
        /// Join relations in call order; each is rendered twice by FillJoin.
        /// </summary>
        private List<Relation> listRelations;
        /// <summary>
        /// WHERE criteria; FillWhere may drop some of them depending on the formatter.
        /// </summary>
        private List<ICriterion> listCriterias;

        public BaseQuery()
        {
            this.listTables = new List<ITable>();
            this.listRelations = new List<Relation>();
            this.listCriterias = new List<ICriterion>();
        }

        public T From(ITable table)
        {
            this.listTables.Add(table);
            // Returns the derived type, so a call like q.From(t).Where(c) keeps the concrete query
            // type.
            return this as T;
        }

        /// <summary>
        /// Fills two parallel arrays with one entry per table, in the same order: plain SQL, and
        /// SQL followed by any table hints.
        /// </summary>
        protected void FillFrom(SqlBaseQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            List<string> listFrom = new List<string>();
            List<string> listFromWithHints = new List<string>();
            foreach (var table in this.listTables)
            {
                string tableSql = table.ToSqlString(parameters, fmt);
                listFrom.Add(tableSql);

                // Hints are added only when the array is non-null and non-empty; for example, a
                // table rendered as T with two hints A and B becomes "T With (A,B)", using each
                // hint's ToString.
                if (table.TableHints != null && table.TableHints.Length > 0)
                    tableSql = tableSql + " With (" + string.Join(",", table.TableHints.ToList().Select(p => p.ToString())) + ")";
                listFromWithHints.Add(tableSql);
            }
            sql.From = listFrom.ToArray();
            sql.FromWithHints = listFromWithHints.ToArray();
        }

        /// <summary>
        /// ToArray returns a new array, so callers cannot change the internal list through it.
        /// </summary>
        public ITable[] Tables { get { return this.listTables.ToArray(); } }

        /// <summary>
        /// Join methods call this first: zero tables or more than one both throw WarnException, so
        /// listTables[0] is the only left table a join can use.
        /// </summary>
        protected void CheckJoin()
        {
            if (this.listTables.Count == 0)
                throw new WarnException(1050002, R.G(105004001, ""));
            if (this.listTables.Count > 1)
                throw new WarnException(1050003, R.G(105004002, ""));
        }

        public T InnerJoin(ITable rightTable, params ICriterion[] criterias)
        {
            this.CheckJoin();
            // The left side is always the single From table; the right side and its ON criteria
            // come from the caller.
            this.listRelations.Add(new Relation(this.listTables[0], rightTable, SqlKeys.Join.Inner, criterias));
            return this as T;
        }

        public T LeftJoin(ITable rightTable, params ICriterion[] criterias)
        {
            this.CheckJoin();
            this.listRelations.Add(new Relation(this.listTables[0], rightTable, SqlKeys.Join.Left, criterias));
            return this as T;
        }

        public T RightJoin(ITable rightTable, params ICriterion[] criterias)
        {
            this.CheckJoin();
            this.listRelations.Add(new Relation(this.listTables[0], rightTable, SqlKeys.Join.Right, criterias));
            return this as T;
        }

        public T FullJoin(ITable rightTable, params ICriterion[] criterias)
        {
            this.CheckJoin();
            this.listRelations.Add(new Relation(this.listTables[0], rightTable, SqlKeys.Join.Full, criterias));
            return this as T;
        }

        /// <summary>
        /// Each relation is rendered once plainly and once with the third argument true, giving two
        /// arrays of equal length that stay aligned by index.
        /// </summary>
        protected void FillJoin(SqlBaseQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            List<string> listJoin = new List<string>();
            List<string> listJoinWithHints = new List<string>();
            foreach (var join in this.listRelations)
            {
                listJoin.Add(join.ToSqlString(parameters, fmt));
                listJoinWithHints.Add(join.ToSqlString(parameters, fmt, true));
            }
            sql.Join = listJoin.ToArray();
            sql.JoinWithHints = listJoinWithHints.ToArray();
        }

        public Relation[] Relations { get { return this.listRelations.ToArray(); } }

        /// <summary>
        /// Criteria are added only when IsNotEmpty holds, so calling Where with an empty argument
        /// list leaves the list as it was.
        /// </summary>
        public T Where(params ICriterion[] criterias)
        {
            if (criterias.IsNotEmpty())
            {
                this.listCriterias.AddRange(criterias);
            }
            return this as T;
        }

        protected void FillWhere(SqlBaseQuery sql, DbParameterCollection parameters, ISqlFormatter fmt)
        {
            List<string> listWhere = new List<string>();
            foreach (var c in listCriterias)
            {
                // A criterion is kept when IgnoreInvalid is false, or when it is Available; with
                // IgnoreInvalid true, criteria that are not Available are left out of the WHERE
                // array.
                if (!fmt.IgnoreInvalid || c.Available)
                {
                    listWhere.Add(c.ToSqlString(parameters, fmt));
                }
            }
            sql.Where = listWhere.ToArray();
        }
    }
}
