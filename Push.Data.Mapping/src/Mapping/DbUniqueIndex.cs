/*
 * Defines a unique constraint as a table's listed columns plus the message for a failed check;
 * Name, "Table:Index", is the key DbUniqueIndexStore uses.
 */
using Push.Core;

namespace Push.Data.Mapping
{
    public class DbUniqueIndex : INamedItem
    {
        public string TableName { get; set; } //数据表名称
        public string IndexName { get; set; } //某个表的唯一性
        public string[] IndexColumns { get; set; } //唯一性包含的列
        public string FailMsg { get; set; } //验证失败信息

        public string Name => $"{TableName}:{IndexName}";

        public override string ToString()
        {
            return this.Name;
        }
    }
}
