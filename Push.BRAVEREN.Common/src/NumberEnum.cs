/*
 * Declares small enums for image formats, insert/update/delete operations, query syntaxes and a
 * three-state boolean.
 */
namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 图片格式
    /// </summary>
    public enum ImageFormat
    {
        Bmp,
        Jpeg,
        Gif,
        Tiff,
        Png,
        Webp,
        /// <summary>
        /// Unknown is listed last, so its value is 6.
        /// </summary>
        Unknown
    }

    /// <summary>
    /// 操作类型
    /// </summary>
    public enum OpType
    {
        Insert,
        Update,
        Delete
    }

    public enum SQLSyntax
    {
        MDX,
        MSSQL,
        MYSQL,
        ADO
    }

    /// <summary>
    /// 三种状态的布尔值
    /// </summary>
    public enum TriBoolean
    {
        Empty,
        True,
        /// <summary>
        /// Empty is 0 and True is 1 implicitly, and the explicit 2 pins False; default(TriBoolean)
        /// is therefore Empty.
        /// </summary>
        False = 2
    }
}
