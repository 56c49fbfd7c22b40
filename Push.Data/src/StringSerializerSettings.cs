namespace Push.Data
{
    /// <summary>
    /// 字符串序列化的配置项
    /// </summary>
    public class StringSerializerSettings
    {
        /// <summary>
        /// 序列化时忽略空值
        /// </summary>
        public bool IgnoreNull { get; set; }

        /// <summary>
        /// 缺省配置
        /// </summary>
        public static StringSerializerSettings Default => new StringSerializerSettings() { IgnoreNull = false };
    }
}
