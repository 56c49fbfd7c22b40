/*
 * A RecordInfo bound to a table name and key names that also owns a VRecordCollections of detail
 * collections. Each overridden hook runs the base step first and then applies the same step to
 * Details. Cloning clones the details with the same settings, and loading loads them from the
 * source record's Details. Validation merges their errors, and calculation recalculates them after
 * the record's own fields.
 */
using System;
using System.Collections.Generic;

namespace Push.Data
{
    /// <summary>
    /// 变体记录，含有引用集合
    /// </summary>
    [Serializable]
    public sealed class VRecordInfo : RecordInfo, ITableVariable, IDataExtra
    {
        // 构造函数
        public VRecordInfo(string dbTable, string[] dbKeys, RecordSchema schema) : base(schema)
        {
            this.DbTable = dbTable;
            this.DbKeys = dbKeys;

            // Details starts empty, so the overrides below can use it directly. CloneDetails
            // replaces it on clones.
            this.Details = new VRecordCollections();
        }

        /// <summary>
        /// 数据表名
        /// </summary>
        public string DbTable { get; }

        /// <summary>
        /// 键名集合
        /// </summary>
        [NonStringSerializedAttribute]
        public string[] DbKeys { get; }

        /// <summary>
        /// 集合集合
        /// </summary>
        public VRecordCollections Details { get; private set; }

        // 克隆
        protected override object NewClone() => new VRecordInfo(this.DbTable, this.DbKeys, this.Schema);

        // 克隆集合
        protected override void CloneDetails(object clone, CloneSettings settings)
        {
            base.CloneDetails(clone, settings);

            var info = clone as VRecordInfo;
            // The empty Details the clone's constructor created is swapped for a clone of this
            // record's Details.
            info.Details = (VRecordCollections)this.Details.Clone(settings);
        }

        // 加载集合
        protected override void LoadDetails(object data, LoadSettings settings)
        {
            base.LoadDetails(data, settings);

            // Details are loaded from the source only when data is a VRecordInfo, through its
            // Details.
            var info = data as VRecordInfo;
            this.Details.Load(info.Details, settings);
        }

        // 校验内容
        protected override bool ValidateContent(out string errMsg)
        {
            bool rtnValue = true;
            var errMsgs = new List<string>();
            var anyErr = String.Empty;

            // Both checks always run, so errors from the record's own fields and from its details
            // come back together, one per line.
            if (!base.ValidateContent(out anyErr))
            {
                rtnValue = false;
                errMsgs.Add(anyErr);
            }

            if (!this.Details.Validate(out anyErr))
            {
                rtnValue = false;
                errMsgs.Add(anyErr);
            }

            errMsg = String.Join(System.Environment.NewLine, errMsgs);

            return rtnValue;
        }

        // 重新计算
        protected override void CalculateContent()
        {
            // The record's own fields are calculated before its details.
            base.CalculateContent();

            this.Details.Calculate();
        }

        /// <summary>
        /// 额外的数据设置
        /// </summary>
        public ExtraSettings[] Extras { get; set; }
    }
}
