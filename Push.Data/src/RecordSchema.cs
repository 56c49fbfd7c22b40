/*
 * A fixed, named list of RecordField definitions that can hand out their default values as an
 * array, with a description used as its ToString text.
 */
using System;
using Push.Core;

namespace Push.Data
{
	/// <summary>
	/// 数据类型结构
	/// </summary>
    [Serializable]
	public class RecordSchema : NamedFixedCollection<RecordField>
	{
		// 构造函数
		public RecordSchema(RecordField[] list) : base(list)
		{
		}

        /// <summary>
        /// 拷贝缺省值集合
        /// </summary>
        public object[] CopyDefValues()
        {
            // One slot per field, filled with each field's Properties.DefValue as it stands,
            // including null. The index counts up with each field ForEach visits.
            object[] listVals = new object[this.Count];
            int index = 0;

            this.ForEach(f =>
            {
                listVals[index++] = f.Properties.DefValue;
            });

            return listVals;
        }

        /// <summary>
        /// 字段集合说明
        /// </summary>
        public string Description { get; set; }

        public override string ToString() => this.Description;
    }
}
