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
        Bool = 14,

        /// <summary>
        /// 32位整数
        /// </summary>
        Int32 = 15,

        /// <summary>
        /// 16位整数
        /// </summary>
        Int16 = 16,

        /// <summary>
        /// 64位整数
        /// </summary>
        Int64 = 17,

        /// <summary>
        /// 8位整数
        /// </summary>
        Int8 = 18,

        /// <summary>
        /// 无符号8位整数
        /// </summary>
        UInt8 = 19,

        /// <summary>
        /// 字节
        /// </summary>
        Byte = 20,

        /// <summary>
        /// 数值
        /// </summary>
        Numeric = 21,

        /// <summary>
        /// 数字
        /// </summary>
        Number = 22,

        /// <summary>
        /// 金额
        /// </summary>
        Money = 23,

        /// <summary>
        /// 货币
        /// </summary>
        Currency = 24,

        /// <summary>
        /// 单价
        /// </summary>
        Price = 25,

        /// <summary>
        /// 数量
        /// </summary>
        Qty = 26,

        /// <summary>
        /// 扩展精度数值
        /// </summary>
        DecimalExt = 27,

        /// <summary>
        /// 单精度浮点
        /// </summary>
        Float = 28,

        /// <summary>
        /// 双精度浮点
        /// </summary>
        Double = 29,

        /// <summary>
        /// 标志（是/否）
        /// </summary>
        Flag = 30,

        /// <summary>
        /// 位
        /// </summary>
        Bit = 31,

        /// <summary>
        /// 日期
        /// </summary>
        Date = 32,

        /// <summary>
        /// 带时区的日期时间
        /// </summary>
        DateTimeOffset = 33,

        /// <summary>
        /// 字符串
        /// </summary>
        String = 34,

        /// <summary>
        /// 定长字符串 Ansi
        /// </summary>
        StringAnsi = 35,

        /// <summary>
        /// 定长字符串 Unicode
        /// </summary>
        StringUnicode = 36,

        /// <summary>
        /// 变长字符串 Ansi
        /// </summary>
        StringVarAnsi = 37,

        /// <summary>
        /// 变长字符串 Unicode
        /// </summary>
        StringVarUnicode = 38,

        /// <summary>
        /// 长文本 Ansi
        /// </summary>
        StringClobAnsi = 39,

        /// <summary>
        /// 长文本 Unicode
        /// </summary>
        StringClobUnicode = 40,

        /// <summary>
        /// XML文本
        /// </summary>
        XMLText = 41,

        /// <summary>
        /// 二进制
        /// </summary>
        Binary = 42,

        /// <summary>
        /// 变长二进制
        /// </summary>
        BytesVarBinary = 43,

        /// <summary>
        /// 长二进制
        /// </summary>
        BytesLongVarBinary = 44,

        /// <summary>
        /// 大二进制对象
        /// </summary>
        Blob = 45,

        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 46,

        /// <summary>
        /// 无
        /// </summary>
        None = 47
    }
}
