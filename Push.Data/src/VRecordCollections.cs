/*
 * Keeps virtual tables keyed by database table name and passes clone, load, validation and
 * calculation calls to every table. Loading follows the same Replace, ReplaceBy and Assign modes
 * as RecordCollections. The indexer creates a missing table on demand through a static
 * NewTable(string) found by reflection and keeps it for later lookups. Table filtering uses each
 * table's DbTable directly rather than a name computed from a type.
 */
using System;
using System.Collections.Generic;
using Push.Utils;
using Push.Core;

namespace Push.Data
{
    /// <summary>
    /// 多个 VTable 的集合，以字符串进行 Hash 索引
    /// </summary>
    [Serializable]
    public class VRecordCollections : IDataClone, IDataLoad, IDataIntegrity
    {
        /// <summary>
        /// 经过 hash 的虚拟表集合
        /// </summary>
        protected SHashtable<VRecordTable> hashVTables;

        public VRecordCollections()
        {
            hashVTables = new SHashtable<VRecordTable>();
        }

        public VRecordTable this[string dbTable]
        {
            get
            {
                if (hashVTables.Contains(dbTable))
                {
                    return hashVTables[dbTable];
                }
                else
                {
                    // A missing name triggers creation through the named type's static NewTable;
                    // when the type, the method or the result is absent, null is returned and
                    // nothing is stored.
                    Type creater = AppRoot.Get<IReflector>().GetType(@"Push.Data.VInfoCreater,Push.Data.Mapping");
                    if (creater != null)
                    {
                        System.Reflection.MethodInfo method = creater.GetMethod(@"NewTable", new Type[] { typeof(string) });
                        if (method != null)
                        {
                            // The invoked result is cast to VRecordTable, so a different return
                            // type throws InvalidCastException.
                            VRecordTable newTable = (VRecordTable)method.Invoke(null, new object[] { dbTable });
                            if (newTable != null)
                            {
                                hashVTables.Add(dbTable, newTable);
                                return newTable;
                            }
                        }
                    }
                    return null;
                }
            }
        }

        #region IEnumerable
        /// <summary>
        /// 枚举列表
        /// </summary>
        /// <returns></returns>
        public IEnumerator<VRecordTable> GetEnumerator()
        {
            // Yields only the tables and drops the keys, so ForEach sees each table once.
            foreach (SHashValue<VRecordTable> kv in hashVTables)
            {
                yield return kv.Value;
            }
        }

        public void ForEach(Action<VRecordTable> action)
        {
            if (action == null) Throw.ArguNull("action");

            foreach (VRecordTable vTable in this)
            {
                action(vTable);
            }
        }
        #endregion

        #region 基本操作
        /// <summary>
        /// 向集合中添加一个虚拟表，重复的则试图替换
        /// </summary>
        /// <param name="vTable"></param>
        public void Set(VRecordTable vTable)
        {
            // The key comes from the table's own DbTable, so a second table with the same name
            // replaces the first; a null vTable throws when DbTable is read.
            string dbTable = vTable.DbTable;

            if (!hashVTables.Contains(dbTable))
            {
                hashVTables.Add(dbTable, vTable);
            }
            else hashVTables[dbTable] = vTable;
        }

        /// <summary>
        /// 集合是否包含虚拟表
        /// </summary>
        public bool Contains(string dbTable)
        {
            return hashVTables.Contains(dbTable);
        }

        /// <summary>
        /// 移除集合中的某一项
        /// </summary>
        public void Remove(string dbTable)
        {
            hashVTables.Remove(dbTable);
        }

        /// <summary>
        /// 清空集合
        /// </summary>
        public void Clear()
        {
            hashVTables.Clear();
        }
        #endregion

        #region IDataClone
        public object Clone()
        {
            return Clone(CloneSettings.Default);
        }

        /// <summary>
        /// Needs a public parameterless constructor on the runtime type; each table is cloned with
        /// the caller's settings under its existing key.
        /// </summary>
        public object Clone(CloneSettings settings)
        {
            //clone 当前对象
            VRecordCollections clone = (VRecordCollections)(Activator.CreateInstance(GetType()));

            //克隆集合中的所有对象
            this.hashVTables.ForEach(kv =>
            {
                clone.hashVTables.Add(kv.Key, (VRecordTable)kv.Value.Clone(settings));
            });

            return clone;
        }
        #endregion

        #region IDataLoad 成员
        public void Load(object data)
        {
            Load(data, LoadSettings.Default);
        }

        public void Load(object data, LoadSettings settings)
        {
            // Other data, including null, is ignored, as are Details values other than the three
            // handled.
            if (data is VRecordCollections)
            {
                VRecordCollections load = data as VRecordCollections;

                if (settings.Details == LoadDetails.Replace)
                {
                    //替换式加载，表示将所有表替换
                    hashVTables.Clear();

                    load.ForEach(kv =>
                    {
                        // Entries are keyed by each source table's DbTable rather than by the
                        // source's key, and are cloned with CloneSettings.All, which turns DD off.
                        VRecordTable vTable = (VRecordTable)kv.Clone(CloneSettings.All);
                        hashVTables[kv.DbTable] = vTable;
                    });
                }                
                else if (settings.Details == LoadDetails.ReplaceBy)
                {
                    //指定条件的替换式加载，表示将符合条件的表替换
                    List<string> listRemoves = new List<string>();
                    // Names to drop are collected before any removal, so the table set does not
                    // change while it is being enumerated. With an empty field list every table is
                    // dropped and every source table copied, as in Replace.
                    ForEach(kv =>
                    {
                        if (settings.IsValidTable(kv.DbTable))
                            listRemoves.Add(kv.DbTable);
                    });
                    listRemoves.ForEach(dbTable => hashVTables.Remove(dbTable));

                    //替换
                    load.ForEach(kv =>
                    {
                        if (settings.IsValidTable(kv.DbTable))
                        {
                            VRecordTable newTable = (VRecordTable)kv.Clone(CloneSettings.All);

                            hashVTables[kv.DbTable] = newTable;
                        }
                    });
                }
                else if (settings.Details == LoadDetails.Assign)
                {
                    //表项赋值加载，表示将 loadData 中的表项赋值到当前实例为同名的表项
                    ForEach(vTable =>
                    {
                        // Only tables already here are updated, each loading the source table of
                        // the same name with the same settings; source-only tables are not added.
                        if (settings.IsValidTable(vTable.DbTable))
                        {
                            if (load.hashVTables.Contains(vTable.DbTable))
                                vTable.Load(load.hashVTables[vTable.DbTable], settings);
                        }
                    });
                }
            }
        }
        #endregion

        #region IDataIntegrity 成员
        public void Validate()
        {
            string errMsg = string.Empty;
            if (!Validate(out errMsg))
            {
                // One WarnException carries every failing table's message.
                throw new WarnException(1020004, errMsg);
            }
        }

        public bool Validate(out string errMsg)
        {
            bool allPass = true;
            List<string> allErrs = new List<string>();

            // All tables are checked even after a failure, and their messages are joined by
            // newlines.
            ForEach(vTable =>
            {
                string tableErrMsg = string.Empty;
                if (!vTable.Validate(out tableErrMsg))
                {
                    allPass = false;
                    allErrs.Add(tableErrMsg);
                }
            });

            errMsg = string.Join(Environment.NewLine, allErrs);
            return allPass;
        }

        public void Calculate()
        {
            ForEach(vTable =>
            {
                vTable.Calculate();
            });
        }
        #endregion
    }
}
