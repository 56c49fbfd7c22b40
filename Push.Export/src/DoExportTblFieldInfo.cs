using Push.Data;

namespace Push.Export
{
    /// <summary>
    /// 表字段信息
    /// </summary>
    public class DoExportTblFieldInfo
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 字段描述
        /// </summary>
        public string FieldDesc { get; set; }

        /// <summary>
        /// 字段类型
        /// </summary>
        public DType FieldType { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public int? Length { get; set; }

        /// <summary>
        /// 是否为主键
        /// </summary>
        public bool IsKey { get; set; }

        /// <summary>
        /// 字段类型
        /// </summary>
        public string DataType { get; set; }
    }
}
