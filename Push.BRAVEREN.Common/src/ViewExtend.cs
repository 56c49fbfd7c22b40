/*
 * Two-level registry of computed view columns. A ViewExtendField pairs a field name with a
 * function that derives a value from a RecordInfo, a ViewExtendTable indexes such fields by name,
 * and a ViewExtend indexes tables by table name. Lookups go table first, then field, and Execute
 * runs the function for one row.
 */
using Push.Data;
using System.Collections.Generic;

namespace Push.BRAVEREN.Common
{
    using Push.Data.Mapping;
    using System;
    /// <summary>
    /// 视图扩展
    /// </summary>
    public class ViewExtend
    {
        /// <summary>
        /// Keyed by ViewExtendTable.Table; only Add writes to it.
        /// </summary>
        private readonly SHashtable<ViewExtendTable> hashTables;
        public ViewExtend()
        {
            hashTables = new SHashtable<ViewExtendTable>();
        }
        /// <summary>
        /// 扩展表元数据
        /// </summary>
        public ViewExtendTable[] Tables
        {
            get
            {
                // Builds a new array on each read, so changing the returned array does not change
                // the registry.
                List<ViewExtendTable> listTables = new List<ViewExtendTable>();
                hashTables.ForEach((kv) =>
                {
                    listTables.Add(kv.Value);
                });
                return listTables.ToArray();
            }
        }
        /// <summary>
        /// 添加扩展元数据
        /// </summary>
        /// <param name="listTables"></param>
        public void Add(params ViewExtendTable[] listTables)
        {
            listTables.ForEach((t) =>
            {
                // Each table is stored under its Table name with no prior Contains check, unlike
                // the field handling in ViewExtendTable's constructor.
                hashTables.Add(t.Table, t);
            });
        }
        /// <summary>
        /// 判断是否存在表元数据
        /// </summary>
        /// <param name="table">表名</param>
        /// <returns></returns>
        public bool Contains(string table)
        {
            return hashTables.Contains(table);
        }
        /// <summary>
        /// 检索表元数据
        /// </summary>
        /// <param name="table">表名</param>
        /// <returns></returns>
        public ViewExtendTable this[string table]
        {
            get
            {
                // The lookup goes straight to the hashtable; Contains tests the same key.
                return hashTables[table];
            }
        }
    }
    /// <summary>
    /// 视图扩展字段
    /// </summary>
    public class ViewExtendField
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="field">字段名称</param>
        /// <param name="func">取值方法</param>
        public ViewExtendField(string field, Func<RecordInfo, object> func)
        {
            this.Field = field;
            // Func may be null; Execute then returns null instead of throwing.
            this.Func = func;
        }
        /// <summary>
        /// 字段名
        /// </summary>
        public string Field { get; }
        /// <summary>
        /// 取值方法
        /// </summary>
        public Func<RecordInfo, object> Func { get; }
        /// <summary>
        /// 执行取值方法
        /// </summary>
        /// <param name="info">数据行</param>
        /// <returns></returns>
        public object Execute(RecordInfo info)
        {
            if (Func != null)
            {
                // The function receives the whole row, so it can combine several columns, as
                // ExtendFactory does with user name, date and time.
                return Func(info);
            }
            return null;
        }
    }
    /// <summary>
    /// 视图扩展表
    /// </summary>
    public class ViewExtendTable
    {
        private readonly SHashtable<ViewExtendField> hashFields;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="table">表名</param>
        /// <param name="listFields">扩展字段</param>
        public ViewExtendTable(string table, params ViewExtendField[] listFields)
        {
            this.Table = table;
            this.hashFields = new SHashtable<ViewExtendField>();
            // The constructor keeps the first field for each name and silently drops later
            // duplicates.
            listFields.ForEach((f) =>
            {
                if (!this.hashFields.Contains(f.Field))
                {
                    this.hashFields.Add(f.Field, f);
                }
            });
        }
        /// <summary>
        /// 表名
        /// </summary>
        public string Table { get; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public ViewExtendField[] Fields
        {
            get
            {
                // Like ViewExtend.Tables, a fresh array on every read.
                List<ViewExtendField> listFields = new List<ViewExtendField>();
                hashFields.ForEach((kv) =>
                {
                    listFields.Add(kv.Value);
                });
                return listFields.ToArray();
            }
        }
        /// <summary>
        /// 扩展字段
        /// </summary>
        /// <param name="listFields">字段列表</param>
        public void Add(params ViewExtendField[] listFields)
        {
            listFields.ForEach((f) =>
            {
                // Unlike the constructor, Add does not check for an existing name, so a duplicate
                // goes straight to the hashtable.
                this.hashFields.Add(f.Field, f);
            });
        }
        /// <summary>
        /// 判断是否存在字段
        /// </summary>
        /// <param name="field">字段名</param>
        /// <returns></returns>
        public bool Contains(string field)
        {
            return hashFields.Contains(field);
        }
        /// <summary>
        /// 检索字段
        /// </summary>
        /// <param name="field">字段名称</param>
        /// <returns></returns>
        public ViewExtendField this[string field]
        {
            get
            {
                // Field lookup mirrors the table lookup in ViewExtend: one name, handed directly
                // to the hashtable.
                return hashFields[field];
            }
        }
    }
}
