/*
 * A no-op IDDHelper: both Apply methods accept schema and field input and ignore it, so no table
 * changes happen.
 */
using Push.Data;
namespace Push.Export
{
    public class DDNoneHelper : IDDHelper
    {
        public void Apply(string dbTable, RecordSchema schema, DDApplyField[] fields, RecordField[] dyFields)
        {
            //Do Nothing。
        }

        public void ApplyV(string dbTable, RecordSchema recordSchema,
            RecordField[] dbKeys, RecordField[] dbFields, RecordField[] dyFields)
        {
            //Do Nothing。
        }
    }
}
