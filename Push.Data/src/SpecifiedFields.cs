/*
 * Describes one table's field filter as an include list and an exclude list. IsValid passes a
 * field unless a non-empty Includes lacks it or a non-empty Excludes has it. A field in both lists
 * therefore fails, and empty lists impose nothing. The Build helpers fill one list and leave the
 * other empty.
 */
using Push.Utils;
using System;

namespace Push.Data
{
    /// <summary>
    /// 指定的表和字段
    /// </summary>
    [Serializable]
    public class SpecifiedFields
    {
		// 构造函数
		public SpecifiedFields()
		{
			// Both lists start empty rather than null, so a freshly built instance passes every
			// field.
			this.Includes = new string[0];
			this.Excludes = new string[0];
		}

        /// <summary>
        /// 表名
        /// </summary>
        public string Table { get; set; }

		/// <summary>
		/// 包含的字段
		/// </summary>
		public string[] Includes { get; set; }

		/// <summary>
		/// 排除的字段
		/// </summary>
		public string[] Excludes { get; set; }

		/// <summary>
		/// 检查指定的字段是否能通过
		/// </summary>
		public bool IsValid(string field)
		{
			bool rtnValue = true;

			// With Includes {"A","B"} and Excludes {"B"}, "A" passes while "B" and "C" fail.
			if (Includes.IsNotEmpty() && field.NotIn(Includes))
				rtnValue = false;

			if (Excludes.IsNotEmpty() && field.In(Excludes))
				rtnValue = false;

			return rtnValue;
		}

        /// <summary>
        /// 简易创建函数
        /// </summary>
        public static SpecifiedFields BuildIncludes(string table, params string[] includeFields)
        {
            return new SpecifiedFields()
            {
                Table = table,
                Includes = includeFields
            };
        }

        /// <summary>
        /// 简易创建函数
        /// </summary>
        public static SpecifiedFields BuildExcludes(string table, params string[] excludeFields)
        {
            return new SpecifiedFields()
            {
                Table = table,
                Excludes = excludeFields
            };
        }

        /// <summary>
        /// 转换为数组，如果 this 为空，则返回一个空数组
        /// </summary>
        public SpecifiedFields[] AsArray()
        {
            if (this == null) return new SpecifiedFields[0];
            return new SpecifiedFields[] { this };
        }
    }
}
