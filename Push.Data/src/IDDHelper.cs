namespace Push.Data
{
    /// <summary>
    /// 字段定义辅助
    /// </summary>
    public interface IDDHelper
    {
        /// <summary>
        /// 分析更新的字段
        /// </summary>
        void Apply(string dbTable, RecordSchema schema, DDApplyField[] fields, RecordField[] dyFields);

        /// <summary>
        /// 分析更新的字段
        /// </summary>
        void ApplyV(string dbTable, RecordSchema recordSchema, RecordField[] dbKeys, RecordField[] dbFields, RecordField[] dyFields);
    }
}
