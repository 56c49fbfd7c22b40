using System.Collections.Generic;

namespace Push.BRAVEREN.Common
{
    using Push.Data;
    /// <summary>
    /// 视图规则
    /// </summary>
    public class ViewRule
    {
        /// <summary>
        /// Rule tables keyed by table name; Tables builds a new array on each call.
        /// </summary>
        private readonly SHashtable<ViewRuleTable> hashTables;
        /// <summary>
        /// 创建一个新视图规则元数据
        /// </summary>
        public ViewRule()
        {
            this.hashTables = new SHashtable<ViewRuleTable>();
        }
        /// <summary>
        /// 表规则列表
        /// </summary>
        public ViewRuleTable[] Tables
        {
            get
            {
                List<ViewRuleTable> listTables = new List<ViewRuleTable>();
                this.hashTables.ForEach((kv) =>
                {
                    listTables.Add(kv.Value);
                });
                return listTables.ToArray();
            }
        }
        /// <summary>
        /// 添加表
        /// </summary>
        /// <param name="listTables">表列表</param>
        public void Add(params ViewRuleTable[] listTables)
        {
            // Duplicate table names go straight to the hashtable, with no check first.
            listTables.ForEach((t) =>
            {
                this.hashTables.Add(t.Table, t);
            });
        }
        /// <summary>
        /// 判断是否存在表
        /// </summary>
        /// <param name="table">表名称</param>
        /// <returns></returns>
        public bool Contains(string table)
        {
            return this.hashTables.Contains(table);
        }
        /// <summary>
        /// 检索表针对给定表名称
        /// </summary>
        /// <param name="table">表名称</param>
        /// <returns>返回给定表名称</returns>
        public ViewRuleTable this[string table]
        {
            get
            {
                return this.hashTables[table];
            }
        }
    }
    /// <summary>
    /// 视图规则字段
    /// </summary>
    public class ViewRuleField
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="field">字段名称</param>
        /// <param name="dataType">数据类型</param>
        /// <param name="secret">加密</param>
        public ViewRuleField(string field, DataType dataType, bool secret)
        {
            // Secret marks fields that should be treated as protected when shown.
            this.Field = field;
            this.DataType = dataType;
            this.Secret = secret;
        }
        /// <summary>
        /// 字段名称
        /// </summary>
        public string Field { get; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public DataType DataType { get; }
        /// <summary>
        /// 加密
        /// </summary>
        public bool Secret { get; }
    }
    /// <summary>
    /// 视图规则表
    /// </summary>
    public class ViewRuleTable
    {
        private readonly SHashtable<ViewRuleField> hashFields;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="table">表名称</param>
        /// <param name="listFields">字段列表</param>
        public ViewRuleTable(string table, params ViewRuleField[] listFields)
        {
            this.Table = table;
            // Fields keeps the array exactly as passed, duplicates included, while the lookup
            // below keeps only the first rule for each name.
            this.Fields = listFields;
            this.hashFields = new SHashtable<ViewRuleField>();
            this.Fields.ForEach((f) =>
            {
                if (!this.hashFields.Contains(f.Field))
                {
                    this.hashFields.Add(f.Field, f);
                }
            });
        }
        /// <summary>
        /// 表名称
        /// </summary>
        public string Table { get; }
        /// <summary>
        /// 字段列表
        /// </summary>
        public ViewRuleField[] Fields { get; }
        /// <summary>
        /// 判断是否存在字段
        /// </summary>
        /// <param name="field">字段名称</param>
        /// <returns></returns>
        public bool Contains(string field)
        {
            return this.hashFields.Contains(field);
        }
        /// <summary>
        /// 检索字段针对给定字段名称
        /// </summary>
        /// <param name="field">字段名称</param>
        /// <returns>返回给定字段名称</returns>
        public ViewRuleField this[string field]
        {
            get
            {
                return hashFields[field];
            }
        }
    }
}
