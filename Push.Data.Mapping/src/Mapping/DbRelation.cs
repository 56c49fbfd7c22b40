/*
 * Describes a join from a main table and alias to a joined table and alias, together with its ON
 * conditions. Each condition pairs two elements, a column reference or a constant value, and the
 * On and OnValue builders append a condition and return the same relation for chaining. Clone
 * copies the relation and clones each condition, and Name identifies a relation by joined table
 * plus alias.
 */
using System;
using System.Collections.Generic;
using Push.Core;
using Push.Utils;

namespace Push.Data.Mapping
{
    [Serializable]
    public class DbRelation : INamedItem ,ICloneable
    {
        protected List<DbRelationOn> joinOn;

        public DbRelation(string mainTable, string mainAlias, string joinTable, string joinAlias)
        {
            this.MainTable = mainTable;
            this.MainAlias = mainAlias;
            this.JoinTable = joinTable;
            this.JoinAlias = joinAlias;
            this.joinOn = new List<DbRelationOn>();
        }

        public string MainTable { get; }
        public string MainAlias { get; }
        public string JoinTable { get; }
        public string JoinAlias { get; }
        /// <summary>
        /// Returns a new array each time, so callers cannot alter the condition list through it;
        /// conditions are added only through On or OnValue.
        /// </summary>
        public DbRelationOn[] JoinOn => joinOn.ToArray();

        public DbRelation On(DbRelationOn relationOn)
        {
            joinOn.Add(relationOn);
            return this;
        }

        public DbRelation On(string leftColumn, string rightColumn)
        {
            joinOn.Add(new DbRelationOn(
                new DbRelationOnColumn(leftColumn), 
                new DbRelationOnColumn(rightColumn)));
            return this;
        }

        /// <summary>
        /// Uses the same column name on both sides, so On("Id") builds the same condition as
        /// On("Id", "Id").
        /// </summary>
        public DbRelation On(string column)
        {
            joinOn.Add(new DbRelationOn(
                new DbRelationOnColumn(column),
                new DbRelationOnColumn(column)));
            return this;
        }

        /// <summary>
        /// The right side is a constant value rather than a column.
        /// </summary>
        public DbRelation OnValue(string leftColumn, Object rightValue)
        {
            joinOn.Add(new DbRelationOn(
                new DbRelationOnColumn(leftColumn), 
                new DbRelationOnValue(rightValue)));
            return this;
        }

        public Object Clone()
        {
            // Starts from the same tables and aliases, then clones each condition in turn so the
            // copy's list is independent of this one.
            DbRelation rs = new DbRelation(this.MainTable, this.MainAlias, this.JoinTable, this.JoinAlias);
            foreach (DbRelationOn on in this.JoinOn)
            {
                rs.On((DbRelationOn)on.Clone());
            }

            return rs;
        }

        public static string BuildName(string joinTable, string joinAlias)
        {
            // Example: ("Order", "o") gives "Order o"; a blank alias gives "Order".
            return !joinAlias.IsBlank() ? $"{joinTable} {joinAlias}" : joinTable;
        }

        public string Name => BuildName(this.JoinTable, this.JoinAlias);

        public override string ToString()
        {
            return Fmt.Format(R.G(103003001), Name);
        }
    }

    [Serializable]
    public class DbRelationOn : ICloneable
    {
        public DbRelationOn(IDbRelationOnElement left, IDbRelationOnElement right)
        {
            this.Left = left;
            this.Right = right;
        }

        public IDbRelationOnElement Left { get; }
        public IDbRelationOnElement Right { get; }

        public Object Clone()
        {
            // Clones both sides so the new condition shares neither element object with the old
            // one.
            return new DbRelationOn((IDbRelationOnElement) this.Left.Clone(), (IDbRelationOnElement) this.Right.Clone());
        }
    }

    [Serializable]
    public class DbRelationOnColumn : IDbRelationOnElement, ICloneable
    {
        public DbRelationOnColumn(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
        public Object Clone()
        {
            return new DbRelationOnColumn(Name);
        }
    }

    [Serializable]
    public class DbRelationOnValue : IDbRelationOnElement, ICloneable
    {
        public DbRelationOnValue(Object value)
        {
            this.Value = value;
        }

        public Object Value { get; }

        public Object Clone()
        {
            // The copy holds the same Value object; only the wrapper is new.
            return new DbRelationOnValue(Value);
        }
    }
}
