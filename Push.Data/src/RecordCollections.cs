/*
 * Keeps one data object per record type in a dictionary keyed by Type. Clone, load, validation and
 * calculation calls are passed on to each entry that implements the matching interface. Load
 * merges another collection in one of three modes. Replace rebuilds everything from clones of the
 * source, ReplaceBy does so only for tables that LoadSettings accepts, and Assign loads source
 * entries into matching existing ones. For serialization the dictionary is written as pairs of
 * assembly-qualified type name and value. BuildDatas turns these back into Type keys, and the
 * subclasses' serialization constructors use it as well.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Push.Utils;
using Push.Core;

namespace Push.Data
{
    /// <summary>
    /// 记录集合的抽象基类
    /// </summary>
    [Serializable]
    public class RecordCollections : IDataClone, IDataLoad, IDataIntegrity, ISerializable
    {
        [NonSerialized]
        protected Dictionary<Type, object> hashDatas;

        #region 构建函数

        public RecordCollections()
        {
            this.hashDatas = new Dictionary<Type, object>();
        }

        #endregion

        #region IEnumerable

        /// <summary>
        /// Iterates the live dictionary, so adding or removing entries during a ForEach throws
        /// InvalidOperationException; this method is also what lets foreach run over the collection
        /// itself.
        /// </summary>
        public IEnumerator<KeyValuePair<Type, object>> GetEnumerator()
        {
            foreach (KeyValuePair<Type, object> kv in hashDatas)
            {
                yield return kv;
            }
        }

        public void ForEach(Action<KeyValuePair<Type, object>> action)
        {
            if (action == null) Throw.ArguNull("action");

            foreach (KeyValuePair<Type, object> kv in this)
            {
                action(kv);
            }
        }
        #endregion

        #region 基本操作

        /// <summary>
        /// 集合是否包含此项
        /// </summary>
        /// <param name="type">在集合中的 Key 名称</param>
        public bool Contains(Type type)
        {
            return hashDatas.ContainsKey(type);
        }

        /// <summary>
        /// 移除集合中的某一项
        /// </summary>
        public bool Remove(Type type)
        {
            return hashDatas.Remove(type);
        }

        /// <summary>
        /// 以名称检索集合中的某一项
        /// </summary>
        public object this[Type type]
        {
            get
            {
                // An absent type throws KeyNotFoundException; check Contains first.
                return hashDatas[type];
            }
        }

        /// <summary>
        /// 清空集合
        /// </summary>
        public void Clear()
        {
            hashDatas.Clear();
        }

        #endregion

        #region IDataClone
        public object Clone()
        {
            return Clone(CloneSettings.Default);
        }

        /// <summary>
        /// Activator.CreateInstance on the runtime type needs a public parameterless constructor in
        /// every subclass. Entries that are not IDataClone are left out of the clone, and each
        /// cloned entry receives the same settings.
        /// </summary>
        public object Clone(CloneSettings settings)
        {
            //clone 当前对象
            RecordCollections clone = (RecordCollections)(Activator.CreateInstance(GetType()));

            //克隆集合中的所有对象
            this.ForEach(kv =>
            {
                if (kv.Value is IDataClone)
                {
                    IDataClone dataClone = kv.Value as IDataClone;

                    clone.hashDatas.Add(kv.Key, dataClone.Clone(settings));
                }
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
            // Any other kind of data, including null, is ignored without error, and a Details
            // value other than the three handled leaves the collection unchanged.
            if (data is RecordCollections)
            {
                RecordCollections loadData = data as RecordCollections;

                // Source entries that are not both IDataLoad and IDataClone are dropped, so after
                // Replace this collection holds only clones made with CloneSettings.All, which
                // turns DD off.
                if (settings.Details == LoadDetails.Replace)
                {
                    //替换式加载，表示将所有表替换
                    hashDatas.Clear();

                    //替换
                    loadData.ForEach(kv =>
                    {
                        string tableId = InfoHelper.CalcTableID(kv.Key);

                        if (kv.Value is IDataLoad && kv.Value is IDataClone)
                        {
                            object newTable = (kv.Value as IDataClone).Clone(CloneSettings.All);

                            hashDatas[kv.Key] = newTable;
                        }
                    });
                }
                else if (settings.Details == LoadDetails.ReplaceBy)
                {
                    //指定条件的替换式加载，表示将符合条件的表替换
                    List<Type> listRemoves = new List<Type>();
                    // Removals are collected first and applied after the enumeration, because the
                    // dictionary cannot change while it is being enumerated. Example: with fields
                    // for table A only, own entries A and B, and source entries A and C, the
                    // result is a clone of source A plus the untouched own B; C is skipped.
                    ForEach(kv =>
                    {
                        string tableId = InfoHelper.CalcTableID(kv.Key);
                        if (settings.IsValidTable(tableId))
                            listRemoves.Add(kv.Key);
                    });
                    listRemoves.ForEach(type => hashDatas.Remove(type));

                    //替换
                    loadData.ForEach(kv =>
                    {
                        string tableId = InfoHelper.CalcTableID(kv.Key);
                        if (settings.IsValidTable(tableId))
                        {
                            if (kv.Value is IDataLoad && kv.Value is IDataClone)
                            {
                                object newTable = (kv.Value as IDataClone).Clone(CloneSettings.All);

                                hashDatas[kv.Key] = newTable;
                            }
                        }
                    });
                }
                else if (settings.Details == LoadDetails.Assign)
                {
                    //表项赋值加载，表示将 loadData 中的表项赋值到当前实例为同名的表项
                    ForEach(kv =>
                    {
                        // Only entries already present here are updated. Each qualifying one loads
                        // the source entry of the same type with the same settings, and types
                        // found only in the source are not added.
                        string tableId = InfoHelper.CalcTableID(kv.Key);
                        if (settings.IsValidTable(tableId) && kv.Value is IDataLoad)
                        {
                            IDataLoad newValue = kv.Value as IDataLoad;

                            if (loadData.Contains(kv.Key))
                                newValue.Load(loadData.hashDatas[kv.Key], settings);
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
                // Raises one WarnException carrying every entry's message.
                throw new WarnException(1020004, errMsg);
            }
        }

        public bool Validate(out string errMsg)
        {
            bool allPass = true;
            List<string> allErrs = new List<string>();

            // Every entry is checked even after a failure, and the messages are joined by
            // newlines, e.g. two failing tables give two lines.
            ForEach(kv =>
            {
                if (kv.Value is IDataIntegrity)
                {
                    string clzErrMsg = string.Empty;
                    IDataIntegrity integrity = kv.Value as IDataIntegrity;
                    if (!integrity.Validate(out clzErrMsg))
                    {
                        allPass = false;
                        allErrs.Add(clzErrMsg);
                    }
                }
            });

            errMsg = string.Join(Environment.NewLine, allErrs);
            return allPass;
        }

        public void Calculate()
        {
            // Entries that are not IDataIntegrity are skipped.
            ForEach(kv =>
            {
                if (kv.Value is IDataIntegrity)
                {
                    (kv.Value as IDataIntegrity).Calculate();
                }
            });
        }
        #endregion

        #region ISerializable 成员
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            List<KeyValuePair<string, object>> listPairs = new List<KeyValuePair<string, object>>();
            foreach (KeyValuePair<Type, object> kv in hashDatas)
            {
                // Keys are stored by assembly-qualified name so they can be resolved back to Type
                // on read.
                listPairs.Add(new KeyValuePair<string,object>(kv.Key.AssemblyQualifiedName, kv.Value));
            }

            info.AddValue("KeyValuePairs", listPairs.ToArray(), typeof(KeyValuePair<string, object>[]));
        }

        protected RecordCollections(SerializationInfo info, StreamingContext context)
        {
            // This constructor does not run the public one, so the dictionary comes only from
            // BuildDatas.
            this.hashDatas = BuildDatas(info);
        }
        #endregion

        #region IDataSerializable
        protected Dictionary<Type, object> BuildDatas(SerializationInfo info)
        {
            Dictionary<Type, object> hashDatas = null;
            SerializationInfoEnumerator seiEnum = info.GetEnumerator();
            while (seiEnum.MoveNext())
            {
                // See http://msdn.microsoft.com/zh-cn/library/system.serializableattribute.aspx for more information:
                // "the order in which the serialized members are enumerated cannot be predicted.", however, "the constructor 
                // that takes a SerializationInfo parameter is called after the defined class's type retrieval methods".
                SerializationEntry see = seiEnum.Current;
                // Accepts either the KeyValuePairs array written by GetObjectData or a hashDatas
                // entry holding a ready dictionary; if neither appears, the result is null.
                if (see.Name.IsEqual(@"KeyValuePairs"))
                {
                    hashDatas = new Dictionary<Type, object>();
                    KeyValuePair<string, object>[] pairs = (KeyValuePair<string, object>[])info.GetValue("KeyValuePairs", typeof(KeyValuePair<string, object>[]));
                    if (pairs != null && pairs.Length > 0)
                    {
                        foreach (KeyValuePair<string, object> kv in pairs)
                        {
                            // Type names are resolved through the IReflector from AppRoot; if
                            // GetType returns null, or the same type twice, Dictionary.Add throws.
                            Type type = AppRoot.Get<IReflector>().GetType(kv.Key);
                            hashDatas.Add(type, kv.Value);
                        }
                    }
                }
                else if (see.Name.IsEqual(@"hashDatas"))
                {
                    hashDatas = see.Value as Dictionary<Type, object>;
                }
            }

            return hashDatas;
        }
        #endregion
    }
}
