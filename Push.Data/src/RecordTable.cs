/*
 * Holds records that all share one RecordSchema instance. InsertItem and SetItem, which Add,
 * Insert and the indexer all go through, reject null records and records whose Schema is a
 * different object. The Fit methods admit a record from elsewhere by creating a new one with
 * NewInfo and loading everything from it. Sorting copies the records out, sorts them, clears the
 * table and adds them back. Cloning, loading, validating and calculating visit the records in
 * index order and delegate to each RecordInfo.
 */
using Push.Utils;
using System;
using System.Collections.Generic;
using Push.Core;

namespace Push.Data
{
    /// <summary>
    /// 数据集合实例
    /// </summary>
    [Serializable]
    public class RecordTable<TInfo> : System.Collections.ObjectModel.Collection<TInfo>, IDataSchema, IDataClone, IDataLoad, IDataIntegrity where TInfo : RecordInfo
    {
        // 构造函数
        public RecordTable(RecordSchema schema)
        {
            // The schema must not be null, because every insert compares records against it.
            if (schema == null) Throw.ArguNull(nameof(schema));
            this.Schema = schema;
        }

        /// <summary>
        /// 新建一条记录
        /// </summary>
        public virtual TInfo NewInfo() => (TInfo)Activator.CreateInstance(typeof(TInfo), this.Schema);

        /// <summary>
        /// 字段集合
        /// </summary>
        public RecordSchema Schema { get; }

        /// <summary>
        /// 适配一条记录
        /// </summary>
        public TInfo FitTo(TInfo info)
        {
            // The new record carries this table's schema, so it passes the schema check. The
            // settings ask Load to read and write all fields and to replace detail collections
            // from info.
            var newInfo = this.NewInfo();
            newInfo.Load(info, new LoadSettings
            {
                Read = LoadRead.All,
                Write = LoadWrite.All,
                Details = LoadDetails.Replace
            });

            return newInfo;
        }

        /// <summary>
        /// 添加一条记录
        /// </summary>
        public void FitAdd(TInfo info)
        {
            // The fitted copy is added, not info itself, so a record built on another schema can
            // still be added.
            this.Add(this.FitTo(info));
        }

        /// <summary>
        /// 在集合中的指定索引位置设置一条适配的记录
        /// </summary>
        public void FitSet(int index, TInfo info)
        {
            this[index] = this.FitTo(info);
        }

        /// <summary>
        /// 添加多条记录
        /// </summary>
        public void FitAddRange(IEnumerable<TInfo> listRecords)
        {
            // A null sequence throws. Records are fitted and added one at a time, so an exception
            // partway through leaves the earlier records in the table.
            if (listRecords == null) Throw.ArguNull(nameof(listRecords));

            foreach (var record in listRecords)
            {
                this.FitAdd(record);
            }
        }

        // 插入一个项
        protected override void InsertItem(int index, TInfo record)
        {
            if (record == null) Throw.ArguNull(nameof(record));
            // Schemas are compared by reference, so a separate RecordSchema with identical fields
            // still fails with RecordNotFitType.
            if (record.Schema != this.Schema) Throw.RecordNotFitType();

            base.InsertItem(index, record);
        }

        // 设置一个项
        protected override void SetItem(int index, TInfo record)
        {
            if (record == null) Throw.ArguNull(nameof(record));
            if (record.Schema != this.Schema) Throw.RecordNotFitType();

            base.SetItem(index, record);
        }

        /// <summary>
        /// 追加结果集
        /// </summary>
        public void AddRange(IEnumerable<TInfo> listRecords)
        {
            // Unlike FitAddRange, records are added as they are, so each must already share this
            // Schema or the insert throws.
            if (listRecords == null) Throw.ArguNull(nameof(listRecords));

            foreach (var record in listRecords)
            {
                this.Add(record);
            }
        }

        /// <summary>
        /// 转换为数组
        /// </summary>
        public TInfo[] ToArray()
        {
            // Each call returns a new array holding the same record objects, so editing an element
            // edits the record in the table.
            var rtnValue = new TInfo[this.Count];

            for (var i = 0; i < this.Count; i++)
            {
                rtnValue[i] = this[i];
            }

            return rtnValue;
        }

        /// <summary>
        /// 针对每一条数据执行指定操作
        /// </summary>
        public void ForEach(Action<TInfo> action)
        {
            // A null action throws. The loop reads Count on every pass.
            if (action == null) Throw.ArguNull(nameof(action));

            for (var i = 0; i < this.Count; i++)
            {
                action(this[i]);
            }
        }

        /// <summary>
        /// 使用默认比较器对结果集中的记录进行排序
        /// </summary>
        public void Sort(Comparison<TInfo> comparison)
        {
            if (comparison == null) Throw.ArguNull(nameof(comparison));

            // An empty table is left untouched. The records are sorted in a separate List, then
            // cleared and re-added through Add, so each one passes the schema check again.
            // List.Sort is not stable, so equal records may change order.
            if (this.Count > 0)
            {
                var list = new List<TInfo>();
                list.AddRange(this);
                list.Sort(comparison);
                this.ClearItems();
                this.AddRange(list);
            }
        }

        /// <summary>
        /// 使用指定的比较器对结果集中的记录进行排序
        /// </summary>
        public void Sort(IComparer<TInfo> comparer)
        {
            if (comparer == null) Throw.ArguNull(nameof(comparer));

            if (this.Count > 0)
            {
                var list = new List<TInfo>();
                list.AddRange(this);
                list.Sort(comparer);
                this.ClearItems();
                this.AddRange(list);
            }
        }

        /// <summary>
        /// 查找与条件相符的第一项
        /// </summary>
        public TInfo Find(Predicate<TInfo> match)
        {
            // Returns null when nothing matches, since TInfo is a RecordInfo class. A null match
            // throws inside FindIndex.
            var i = this.FindIndex(match);
            if (i != -1)
                return this[i];
            else
                return default(TInfo);
        }

        /// <summary>
        /// 查找与条件相符的所记录
        /// </summary>
        public List<TInfo> FindAll(Predicate<TInfo> match)
        {
            if (match == null) Throw.ArguNull(nameof(match));

            var rtnValue = new List<TInfo>();

            for (var i = 0; i < this.Count; i++)
            {
                if (match(this[i])) rtnValue.Add(this[i]);
            }

            return rtnValue;
        }

        /// <summary>
        /// 查找与条件相符的第一项索引
        /// </summary>
        public int FindIndex(Predicate<TInfo> match)
        {
            if (match == null) Throw.ArguNull(nameof(match));

            for (var i = 0; i < this.Count; i++)
            {
                if (match(this[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// 是否存在与条件相符的记录
        /// </summary>
        public bool Exists(Predicate<TInfo> match)
        {
            return this.FindIndex(match) != -1;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        public object Clone() => this.Clone(CloneSettings.Default);

        /// <summary>
        /// 克隆
        /// </summary>
        public object Clone(CloneSettings settings)
        {
            // NewClone builds an empty table of the same runtime type and schema through
            // Activator. A subclass therefore needs a constructor that takes only a RecordSchema,
            // or must override NewClone as VRecordTable does.
            var clone = this.NewClone() as RecordTable<TInfo>;
            this.ForEach(record =>
            {
                // Each record is cloned with the same settings, and Add then requires the clone to
                // keep this table's Schema instance.
                clone.Add((TInfo)record.Clone(settings));
            });
            return clone;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        protected virtual object NewClone() => Activator.CreateInstance(this.GetType(), this.Schema);

        /// <summary>
        /// 加载数据
        /// </summary>
        public void Load(object data)
        {
            this.Load(data, LoadSettings.Default);
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void Load(object data, LoadSettings settings)
        {
            // Loads by position into existing records only. Data that is not an ICollection is
            // ignored, items beyond Count are skipped and no records are added. For example, 5
            // items loaded into 3 records fill records 0 to 2 from items 0 to 2.
            if (data is System.Collections.ICollection)
            {
                var idx = 0;
                var collection = data as System.Collections.ICollection;
                foreach (var item in collection)
                {
                    if (idx < this.Count)
                    {
                        this[idx].Load(item, settings);
                    }
                    idx++;
                }
            }
        }

        /// <summary>
        /// 有效性检查，不合格将抛异常
        /// </summary>
        public void Validate()
        {
            // Throws WarnException 1020004 carrying the joined messages of all failed records.
            var errMsg = String.Empty;
            if (!this.Validate(out errMsg))
            {
                throw new WarnException(1020004, errMsg);
            }
        }

        /// <summary>
        /// 有效性检查，并返回结果
        /// </summary>
        public bool Validate(out string errMsg)
        {
            // Every record is checked even after a failure, and the messages are joined with
            // newlines. An empty table passes with an empty message.
            bool allPass = true;
            List<string> allErrs = new List<string>();

            this.ForEach(record =>
            {
                string anyErr = String.Empty;
                if (!record.Validate(out anyErr))
                {
                    allPass = false;
                    allErrs.Add(anyErr);
                }
            });

            errMsg = String.Join(System.Environment.NewLine, allErrs);

            return allPass;
        }

        /// <summary>
        /// 自动计算
        /// </summary>
        public void Calculate()
        {
            // Each record recalculates itself in index order.
            this.ForEach(record => record.Calculate());
        }
    }
}
