/*
 * Decides whether a field of a table passes a filter built from SpecifiedFields entries. IsValid
 * looks up the entry for the table through FindItem and IsEqual, then hands the field to that
 * entry's own include and exclude test. Build either wraps one table with an include list or
 * stores a ready array. Empty holds a zero-length array, so no table has an entry.
 */
using Push.Utils;

namespace Push.Data
{
    /// <summary>
    /// 通过指定的字段控制
    /// </summary>
    public interface IByFields
    {
        /// <summary>
        /// 指定的字段
        /// </summary>
        SpecifiedFields[] Fields { get; }

        /// <summary>
        /// 检查指定的表和字段是否能通过
        /// </summary>
        bool IsValid(string table, string field);
    }

    /// <summary>
    /// 通过指定的字段控制
    /// </summary>
    public class ByFields : IByFields
	{
        /// <summary>
        /// 简易创建函数
        /// </summary>
        public static ByFields Build(string table, params string[] fieldIncludes)
        {
            var clwFields = new ByFields();
            // Only Includes is set here, and Excludes keeps the empty array from the
            // SpecifiedFields constructor. Only fields named in fieldIncludes pass for this table,
            // and an empty fieldIncludes lets every field pass.
            clwFields.Fields = new SpecifiedFields[]
            {
                new SpecifiedFields()
                {
                    Table = table,
                    Includes = fieldIncludes
                }
            };

            return clwFields;
        }

        /// <summary>
        /// 简易创建函数
        /// </summary>
        public static ByFields Build(SpecifiedFields[] fields)
        {
            var clwFields = new ByFields();
            // The array is stored as given, so later changes to its entries change this filter.
            clwFields.Fields = fields;

            return clwFields;
        }

        /// <summary>
        /// 指定的字段
        /// </summary>
        public SpecifiedFields[] Fields { get; set; }

        /// <summary>
		/// 检查指定的表和字段是否能通过
		/// </summary>
		public bool IsValid(string table, string field)
		{
            // When no entry matches the table, fields is null and the field passes, so tables that
            // are not listed are never filtered.
            var fields = this.Fields.FindItem(t => t.Table.IsEqual(table));
            return (fields == null || fields.IsValid(field));
		}

        /// <summary>
        /// 空值
        /// </summary>
        public static ByFields Empty = new ByFields() { Fields = new SpecifiedFields[0] };
    }
}
