/*
 * Holds a table definition built as a copy of another DbTable's columns, used for the "BAK_"
 * tables that DbModel.GetTable builds on request. CopyFrom fills it from a source table, and AsNew
 * lets the base As produce typed copies.
 */
using System;
using Push.Core;
using Push.Data.Query;
using Push.Utils;

namespace Push.Data.Mapping
{
    /// <summary>
    /// 用于记录查询表;操作表;保存表的临时表
    /// </summary>
    [Serializable]
    public class DbBakTable : DbTable
    {
        public DbBakTable(string name, string configKey) : base(name, configKey)
        {
        }

        /// <summary>
        /// Rebuilds a DbBakTable with the same name and config key, then copies keys, columns and
        /// relations into it.
        /// </summary>
        protected override BaseTable AsNew()
        {
            DbBakTable table = new DbBakTable(Name, ConfigKey);
            CopyDbKeys(table);
            CopyDbCols(table);
            CopyRelations(table);
            return table;
        }

        public new DbBakTable As(string alias)
        {
            return (DbBakTable) base.As(alias);
        }

        public void CopyFrom(DbTable refTable)
        {
            foreach (Object column in refTable.Columns)
            {
                // DbKeyColumn is tested first because it derives from DbColumn; reversing the
                // checks would add key columns as plain columns and lose their KeyRule. Columns of
                // other kinds are skipped, and relations are not copied here.
                if (column is DbKeyColumn)
                {
                    DbKeyColumn col2 = column as DbKeyColumn;
                    this.AddDbKey(col2.Name, col2.Type, col2.Size, col2.KeyRule);
                }
                else if (column is DbColumn)
                {
                    DbColumn col1 = column as DbColumn;
                    this.AddDbCol(col1.Name, col1.Type, col1.Size);
                }
            }
        }

        public override string ToString()
        {
            return Fmt.Format(R.G(103005001), Name);
        }
    }
}
