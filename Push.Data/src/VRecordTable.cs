/*
 * A RecordTable of VRecordInfo that carries a table name and key names. It passes both, with its
 * schema, to each record NewInfo creates and to the empty table NewClone builds. Because FitAdd
 * goes through NewInfo, fitted records take this table's DbTable and DbKeys rather than those of
 * the source record.
 */
using System;

namespace Push.Data
{
    /// <summary>
    /// 变体记录集合
    /// </summary>
    [Serializable]
    public sealed class VRecordTable : RecordTable<VRecordInfo>, ITableVariable
    {
        // 构造函数
        public VRecordTable(string dbTable, string[] dbKeys, RecordSchema schema) : base(schema)
        {
            this.DbTable = dbTable;
            this.DbKeys = dbKeys;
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
        /// 新建一条记录
        /// </summary>
        public override VRecordInfo NewInfo() => new VRecordInfo(this.DbTable, this.DbKeys, this.Schema);

        // 克隆
        protected override object NewClone() => new VRecordTable(this.DbTable, this.DbKeys, this.Schema);
    }
}
