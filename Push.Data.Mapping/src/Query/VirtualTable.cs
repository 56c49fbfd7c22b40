/*
 * Represents a named table whose columns are created on first request rather than declared up
 * front. Each new column is a ViewColumn tracked back to this table by name. AsNew copies the
 * table and rebinds each column to the copy. The SQL form takes its alias from the formatter's
 * naming, while equality, hashing and ToString use the table's own Alias.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Push.Data.Query
{
    /// <summary>
    /// VirtualTable
    /// </summary>
    [Serializable]
    public class VirtualTable : BaseTable
    {
        /// <summary>
        /// Columns created so far, looked up by name through MappingIndex and Exists.
        /// </summary>
        private NamedCollection<ViewColumn> listColumns;

        public VirtualTable(string name)
        {
            this.Name = name;
            this.listColumns = new NamedCollection<ViewColumn>();
        }

        public string Name { get; }

        /// <summary>
        /// Each column is converted with ToViewColumn(nv), so the copy's columns belong to the copy
        /// rather than to this table.
        /// </summary>
        protected override BaseTable AsNew()
        {
            VirtualTable nv = new VirtualTable(this.Name);
            foreach (ViewColumn col in this.listColumns)
            {
                nv.listColumns.Add(col.ToViewColumn(nv));
            }
            return nv;
        }

        public override ICollection Columns { get { return this.listColumns; } }

        /// <summary>
        /// Looks a column up by name; when MappingIndex returns -1, a ViewColumn with a ColumnTrack
        /// of this table's name and the column name is appended, and its index is Count - 1. Asking
        /// twice for the same name returns the same column.
        /// </summary>
        protected override BaseColumn GetColumn(string columnName)
        {
            int idx = this.listColumns.MappingIndex(columnName);
            if (idx == -1)
            {
                ColumnTrack track = new ColumnTrack(this.Name, columnName);
                this.listColumns.Add(new ViewColumn(this, columnName, track));
                idx = this.listColumns.Count - 1;
            }
            return this.listColumns[idx];
        }

        /// <summary>
        /// Reports only columns already created through GetColumn or AsNew, not every name that
        /// could be requested.
        /// </summary>
        public override bool Contains(string columnName)
        {
            return this.listColumns.Exists(columnName);
        }

        /// <summary>
        /// The alias comes from fmt.Naming, not from this.Alias; with a non-blank alias the result
        /// is the table format, the formatter's table/alias separator, then the formatted alias;
        /// otherwise it is the table format alone.
        /// </summary>
        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            string rst = fmt.Naming.GetAlias(this);
            if (!rst.IsBlank())
            {
                return fmt.Concat(fmt.TableFormat(this.Name), fmt.Separator.Table_Alias, fmt.IdFormat(rst));
            }
            return fmt.TableFormat(this.Name);
        }

        /// <summary>
        /// Only objects of exactly the same runtime type can be equal; Name and Alias are then
        /// compared with IsEqual.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            VirtualTable v = obj as VirtualTable;
            return this.Name.IsEqual(v.Name) && this.Alias.IsEqual(v.Alias);
        }

        /// <summary>
        /// XORs the upper-cased hashes of Name and Alias, skipping null ones. Both null gives 0,
        /// and a Name equal to its Alias also gives 0, since h ^ h = 0.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            if (this.Name != null)
                hashCode ^= this.Name.ToUpper().GetHashCode();
            if (this.Alias != null)
                hashCode ^= this.Alias.ToUpper().GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// For example, Name "T" with Alias "x" gives "T As x"; a blank alias gives just "T".
        /// </summary>
        public override string ToString()
        {
            if (!Alias.IsBlank())
            {
                return $"{this.Name} As {this.Alias}";
            }
            return this.Name;
        }
    }
}
