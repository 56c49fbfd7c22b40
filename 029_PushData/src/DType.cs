namespace Push.Data
{
    /// <summary>
    /// 数据类型
    /// </summary>
    public enum DType
    {
        /// <summary>
        /// 整数
        /// </summary>
        Int = 0,

        /// <summary>
        /// 极小整数
        /// </summary>
        TinyInt = 1,

        /// <summary>
        /// 小整数
        /// </summary>
        SmallInt = 2,

        /// <summary>
        /// 长整数
        /// </summary>
        BigInt = 3,

        /// <summary>
        /// 浮点数
        /// </summary>
        Decimal = 4,

        /// <summary>
        /// 浮点数，允许空
        /// </summary>
        DecimalNullable = 91,

        /// <summary>
        /// 时间日期 精确到秒
        /// </summary>
        DateTime = 5,

        /// <summary>
        /// 定长字符串
        /// </summary>
        Char = 6,

        /// <summary>
        /// 定长字符串 Unicode
        /// </summary>
        NChar = 7,

        /// <summary>
        /// 变长字符串
        /// </summary>
        VarChar = 8,

        /// <summary>
        /// 变长字符串 Unicode
        /// </summary>
        NVarChar = 9,

        /// <summary>
        /// 文本字符串
        /// </summary>
        Text = 10,

        /// <summary>
        /// 文本字符串 Unicode
        /// </summary>
        NText = 11,

        /// <summary>
        /// 变长二进制
        /// </summary>
        VarBinary = 12,

        /// <summary>
        /// 图形 影像
        /// </summary>
        Image = 13,

        /// <summary>
        /// 布尔类型
        /// </summary>
        Bool = 14
    }
}
