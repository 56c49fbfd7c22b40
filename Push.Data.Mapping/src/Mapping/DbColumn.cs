/*
 * Describes a column of a DbTable by name, type and size, and renders it as a SQL identifier
 * qualified by whatever alias the formatter assigns to its table. DbKeyColumn adds a key rule, and
 * both override AsNew so aliased copies keep their concrete type and values. Change lets
 * DcManager.Apply adjust type and size in place.
 */
using System;
using Push.Core;
using Push.Data.Query;
using Push.Utils;

namespace Push.Data.Mapping
{
    [Serializable]
    public class DbColumn : BaseColumn, INamedItem
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="table"></param>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="size"></param>
        public DbColumn(DbTable table, string name, DType type, int size)
        {
            this.Table = table;
            this.Name = name;
            this.Type = type;
            this.Size = size;
        }

        public DbTable Table { get; }
        public string Name { get; } //String name

        public DType Type { get; private set; } // type
        public int Size { get; private set; }//size

        /// <summary>
        /// Mutates this instance; DcManager.Apply calls it on the columns of the table returned by
        /// As(null).
        /// </summary>
        public void Change(DType newType, int newSize)
        {
            this.Type = newType;
            this.Size = newSize;
        }


        protected override BaseColumn AsNew()
        {
            return new DbColumn(Table, Name, Type, Size);
        }

        public DbOwnerColumn Owner()
        {
            return new DbOwnerColumn(this);
        }

        /// <summary>
        /// Tracks the column back to its owning table's name, not to any alias.
        /// </summary>
        public override ColumnTrack Track => new ColumnTrack(Table.Name, Name);

        public override ViewColumn ToViewColumn(ITable table)
        {
            // The view column's name comes from SqlUtils.CalcNewColName over this column's Alias
            // and Name.
            return new ViewColumn(table, SqlUtils.CalcNewColName(Alias, Name), Track);
        }

        public override bool Available => true;

        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // With alias "t" and name "Id" the result is IdFormat("t"), the formatter's
            // table-column separator and IdFormat("Id") concatenated; a blank alias yields
            // IdFormat("Id") alone.
            string tabAlias = fmt.Naming.GetAlias(this.Table);
            if (!tabAlias.IsBlank())
            {
                return fmt.Concat(fmt.IdFormat(tabAlias), fmt.Separator.Table_Column, fmt.IdFormat(Name));
            }
            else
                return fmt.IdFormat(Name);
        }

        public override string ToString()
        {
            return Fmt.Format(R.G(103001001), Name);
        }

    }

    [Serializable]
    public class DbKeyColumn : DbColumn
    {
        public DbKeyColumn(DbTable table, string name, DType type, int size, DbKeyRule keyRule) : base(table, name, type, size)
        {
            this.KeyRule = keyRule;
        }

        public DbKeyRule KeyRule { get; }

        /// <summary>
        /// Carries KeyRule into the copy so aliased key columns stay DbKeyColumn.
        /// </summary>
        protected override BaseColumn AsNew()
        {
            return new DbKeyColumn(Table, Name, Type, Size, KeyRule);
        }

        public new DbKeyColumn As(string alias)
        {
            return (DbKeyColumn) base.As(alias);
        }

        public override string ToString()
        {
            return Fmt.Format(R.G(103002001), Name);
        }
    }
}
