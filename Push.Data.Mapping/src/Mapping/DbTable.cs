/*
 * Describes a mapped database table as three named collections (key columns, ordinary mapped
 * columns and relations) plus dynamic columns that DyManager builds on demand from the table Name.
 * The combined lookups (the indexer, GetColumn, Contains and Columns) search key columns first,
 * then mapped columns, then DyManager, so a key column hides a mapped or dynamic column with the
 * same name. The constructor is protected, so instances come from derived types. AsNew makes an
 * empty instance of the runtime type, and the Copy helpers let a derived type refill it.
 * ToSqlString writes the table name followed by whatever alias the formatter's naming assigns.
 */
using System;
using System.Collections;

using Push.Data.Query;

namespace Push.Data.Mapping
{
    /// <summary>
    /// 系统映射表
    /// </summary>
    /// <remarks>
    /// 扩展列称谓：
    ///     数据列、扩充列、属性列、动态列、虚拟列、附加列、对象列。。。
    ///     本意旨在收罗这样的一类“数据列”（而非具体的数据表的字段），其上的数据集，是由代码（程序）动态生成的；它具体表现为系统扩充表中的某个列，却有别于：
    ///         1）实际数据库表中的固有列；
    ///         2）扩展（扩充）数据表中的某个事先设定的列；
    ///     添加称谓的目的在于便于正确的理解。
    /// </remarks>
    [Serializable]
    public class DbTable : BaseTable, INamedItem
    {
        /// <summary>
        /// 映射列集合
        /// </summary>
        private readonly NamedCollection<DbColumn> listDbCols;

        /// <summary>
        /// Key columns, searched before listDbCols in every combined lookup.
        /// </summary>
        private readonly NamedCollection<DbKeyColumn> listDbKeys;

        /// <summary>
        /// Relations, which GetRelation finds by the key DbRelation.BuildName makes from a join
        /// table and join alias.
        /// </summary>
        private readonly NamedCollection<DbRelation> listRelations;

        /// <summary>
        /// 强制派生静态类型
        /// </summary>
        protected DbTable(string name, string configKey)
        {
            // Name is also the key DyManager uses to find this table's dynamic columns.
            Name = name;
            ConfigKey = configKey;
            // 数据集合初始化
            listDbKeys = new NamedCollection<DbKeyColumn>();
            listDbCols = new NamedCollection<DbColumn>();
            listRelations = new NamedCollection<DbRelation>();
        }

        public string Name { get; }

        public string ConfigKey { get; }

        /// <summary>
        /// Activator.CreateInstance(Type) needs a public parameterless constructor on the runtime
        /// type, and DbTable's own constructor takes two arguments, so each derived type must
        /// supply one. The result holds no columns or relations until the Copy helpers run.
        /// </summary>
        protected override BaseTable AsNew() { return (BaseTable)Activator.CreateInstance(GetType()); }

        /// <summary>
        /// Each key is re-created through AddDbKey, so the copies are built with newTable as their
        /// owner rather than sharing this table's column objects.
        /// </summary>
        protected void CopyDbKeys(DbTable newTable) { foreach (DbKeyColumn dbKey in listDbKeys) newTable.AddDbKey(dbKey.Name, dbKey.Type, dbKey.Size, dbKey.KeyRule); }

        /// <summary>
        /// Key columns live only in listDbKeys, so copying keys and mapped columns separately does
        /// not duplicate either set.
        /// </summary>
        protected void CopyDbCols(DbTable newTable) { foreach (DbColumn dbCol in listDbCols) newTable.AddDbCol(dbCol.Name, dbCol.Type, dbCol.Size); }

        /// <summary>
        /// Each relation is added as the result of its Clone() rather than as the same instance.
        /// </summary>
        protected void CopyRelations(DbTable newTable) { foreach (DbRelation relation in listRelations) newTable.AddRelation((DbRelation)relation.Clone()); }

        ///<summary>
        /// 获取主键
        ///</summary>
        public System.Collections.Generic.ICollection<DbKeyColumn> DbKeys => listDbKeys;

        ///<summary>
        /// 新增主键
        ///</summary>
        ///<param name="name">主键名称</param>
        ///<param name="type">类型</param>
        ///<param name="size">大小</param>
        ///<param name="keyRule">主键规则</param>
        ///<returns>DbKeyColumn</returns>
        public DbKeyColumn AddDbKey(string name, DType type, int size, DbKeyRule keyRule)
        {
            DbKeyColumn key = new DbKeyColumn(this, name, type, size, keyRule);
            listDbKeys.Add(key);
            return key;
        }

        ///<summary>
        /// 获取主键列
        ///</summary>
        ///<param name="columnName">主键列名称</param>
        ///<returns>DbKeyColumn</returns>
        public DbKeyColumn GetDbKey(string columnName) { return listDbKeys[columnName]; }

        ///<summary>
        /// 是否存在主键
        ///</summary>
        ///<param name="columnName">主键列名称</param>
        ///<returns>bool</returns>
        public bool HasDbKey(string columnName) { int p = listDbKeys.MappingIndex(columnName); return p != -1; }

        /// <summary>
        /// Returns true at the first key whose rule is IdentityRead. A plain Identity key does not
        /// count, and a table with no keys returns false.
        /// </summary>
        public bool HasIdentityRead()
        {
            foreach (DbKeyColumn key in listDbKeys)
                if (key.KeyRule == DbKeyRule.IdentityRead) { return true; }
            return false;
        }

        ///<summary>
        /// 获取映射列
        ///</summary>
        public ICollection DbCols => listDbCols;

        ///<summary>
        /// 新增映射列
        ///</summary>
        ///<param name="name">映射列名称</param>
        ///<param name="type">类型</param>
        ///<param name="size">大小</param>
        ///<returns>DbColumn</returns>
        public DbColumn AddDbCol(string name, DType type, int size)
        {
            DbColumn temp = new DbColumn(this, name, type, size);
            listDbCols.Add(temp);
            return temp;
        }

        ///<summary>
        /// 获取映射列
        ///</summary>
        ///<param name="columnName">映射列名称</param>
        ///<returns>DbColumn</returns>
        public DbColumn GetDbCol(string columnName) { return listDbCols[columnName]; }

        ///<summary>
        /// 是否存在映射列
        ///</summary>
        ///<param name="columnName">映射列名称</param>
        ///<returns>bool</returns>
        public bool HasDbCol(string columnName) { int p = listDbCols.MappingIndex(columnName); return p != -1; }

        /// <summary>
        /// 虚拟（扩充）列集合
        /// </summary>
        public System.Collections.Generic.ICollection<DbColumn> DyCols => DyManager.BuildColumns(this);

        /// <summary>
        /// 是否存在虚拟（扩充）列
        /// </summary>
        public bool HasDyCol(string columnName) { return DyManager.HasColumn(Name, columnName); }

        /// <summary>
        /// 获取虚拟（扩充）列
        /// </summary>
        public DbColumn GetDyCol(string columnName) { return DyManager.BuildColumn(this, columnName); }

        ///<summary>
        /// 获取所有列
        ///</summary>
        public override ICollection Columns
        {
            // Builds a new list on every read, in the order keys, mapped columns, dynamic columns.
            // Unlike GetColumn, a name present in more than one set appears once per set here.
            get
            {
                System.Collections.Generic.List<DbColumn> listCols = new System.Collections.Generic.List<DbColumn>();
                listCols.AddRange(listDbKeys);
                listCols.AddRange(listDbCols);
                // DyManager rebuilds the dynamic columns on each access, so two reads can return
                // different column objects.
                listCols.AddRange(DyManager.BuildColumns(this));
                return listCols;
            }
        }

        ///<summary>
        /// 获取列
        ///</summary>
        ///<param name="columnName">列名称</param>
        ///<returns>BaseColumn</returns>
        public DbColumn this[string columnName] => GetColumn(columnName) as DbColumn;

        /// <summary>
        /// Returns the first match in the order keys, mapped columns, dynamic columns, and null
        /// when none matches. The indexer's "as DbColumn" cast leaves that null unchanged.
        /// </summary>
        protected override BaseColumn GetColumn(string columnName)
        {
            int p = listDbKeys.MappingIndex(columnName);
            if (p != -1) { return listDbKeys[p]; }
            
            p = listDbCols.MappingIndex(columnName);
            if (p != -1) { return listDbCols[p]; }

            // HasColumn is checked first so BuildColumn is only called for names DyManager
            // reports. HasDyCol and GetDyCol call DyManager directly without this pairing.
            if (DyManager.HasColumn(Name, columnName))
            {
                return DyManager.BuildColumn(this, columnName);
            }

            return null;
        }

        ///<summary>
        /// 是否存在列
        ///</summary>
        ///<param name="columnName">列名称</param>
        ///<returns>bool</returns>
        public override bool Contains(string columnName)
        {
            // Same search order as GetColumn, but it stops at a yes/no answer without building a
            // dynamic column.
            int p = listDbKeys.MappingIndex(columnName);
            if (p != -1) { return true; }

            p = listDbCols.MappingIndex(columnName);
            if (p != -1) { return true; }

            if (DyManager.HasColumn(Name, columnName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 关系集合
        /// </summary>
        public ICollection Relations => listRelations;

        /// <summary>
        /// 新建关系
        /// </summary>
        public DbRelation AddRelation(DbRelation relation)
        {
            // The relation is stored as given, and its main table is not checked against this
            // table.
            listRelations.Add(relation);
            return relation;
        }

        /// <summary>
        /// 新建关系
        /// </summary>
        public DbRelation AddRelation(string joinTable)
        {
            // The main-table alias and join alias are both empty, so GetRelation(joinTable) finds
            // a relation added this way.
            DbRelation temp = new DbRelation(Name, string.Empty, joinTable, string.Empty);
            listRelations.Add(temp);
            return temp;
        }

        /// <summary>
        /// 新建关系
        /// </summary>
        public DbRelation AddRelation(string joinTable, string joinAlias)
        {
            DbRelation temp = new DbRelation(Name, string.Empty, joinTable, joinAlias);
            listRelations.Add(temp);
            return temp;
        }

        /// <summary>
        /// 新建非默认（当前实例）主表的关系
        /// </summary>
        public DbRelation AddExRelation(string mainTable, string joinTable)
        {
            // Unlike AddRelation, the main table is the mainTable argument, so this table can hold
            // a relation between two other tables.
            DbRelation temp = new DbRelation(mainTable, string.Empty, joinTable, string.Empty);
            listRelations.Add(temp);
            return temp;
        }

        /// <summary>
        /// 新建非默认（当前实例）主表的关系
        /// </summary>
        public DbRelation AddExRelation(string mainTable, string joinTable, string joinAlias)
        {
            DbRelation temp = new DbRelation(mainTable, string.Empty, joinTable, joinAlias);
            listRelations.Add(temp);
            return temp;
        }

        /// <summary>
        /// 新建非默认（当前实例）主表的关系
        /// </summary>
        public DbRelation AddExRelation(string mainTable, string tableAlias, string joinTable, string joinAlias)
        {
            DbRelation temp = new DbRelation(mainTable, tableAlias, joinTable, joinAlias);
            listRelations.Add(temp);
            return temp;
        }

        /// <summary>
        /// 获取关系（别名为空）
        /// </summary>
        public DbRelation GetRelation(string joinTable)
        {
            // The alias passed is empty, so a relation that was added with a join alias is not
            // found by this overload.
            string tableKey = DbRelation.BuildName(joinTable, string.Empty);
            return listRelations[tableKey];
        }

        /// <summary>
        /// 获取关系
        /// </summary>
        public DbRelation GetRelation(string joinTable, string joinAlias)
        {
            string tableKey = DbRelation.BuildName(joinTable, joinAlias);
            return listRelations[tableKey];
        }

        /// <summary>
        /// 转化为SQL语句
        /// </summary>
        /// <param name="parameters">参数集合</param>
        /// <param name="fmt">SQL格式化对象</param>
        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // The alias comes from the formatter's naming, not from the Alias property, so each
            // formatter can give the same table its own alias.
            string tableAlias = fmt.Naming.GetAlias(this);
            if (! tableAlias.IsBlank())
            {
                // Example: with Name "Orders" and naming alias "t0", this joins
                // TableFormat("Orders"), Separator.Table_Alias and IdFormat("t0") through Concat.
                // The parameters argument is not used.
                return fmt.Concat(fmt.TableFormat(Name)
                    , fmt.Separator.Table_Alias
                    , fmt.IdFormat(tableAlias));
            }
            return fmt.TableFormat(Name);
        }

        ///<summary>
        /// Equals
        ///</summary>
        public override bool Equals(object obj)
        {
            // Both runtime types must be exactly the same, so two different DbTable subclasses
            // with equal Name and Alias are not equal.
            if (obj == null || obj.GetType() != GetType()) return false;
            DbTable item = obj as DbTable;
            return item.Name.IsEqual(Name) && item.Alias.IsEqual(Alias);
        }

        ///<summary>
        /// GetHashCode
        ///</summary>
        public override int GetHashCode()
        {
            // XORs the hashes of the upper-cased Name and Alias, and a null part adds nothing.
            // Example: a table with a null alias hashes to the name's hash alone.
            int tempCode = 0;
            if (Name != null)
                tempCode ^= Name.ToUpper().GetHashCode();
            if (Alias != null)
                tempCode ^= Alias.ToUpper().GetHashCode();
            return tempCode;
        }

        ///<summary>
        /// 输出字符串
        ///</summary>
        public override string ToString()
        {
            // Example: Name "Orders" with Alias "o" gives "Orders As o", and a blank alias gives
            // just "Orders".
            if (! Alias.IsBlank())
            {
                return $"{Name} As {Alias}";
            }
            return Name;
        }
    }
}
