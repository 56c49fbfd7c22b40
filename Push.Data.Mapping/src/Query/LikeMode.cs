/*
 * Where a LIKE pattern may match in a value. StartsWith is an alias of Start.
 */
namespace Push.Data.Query
{
    /// <summary>
    /// 逻辑匹配类型
    /// </summary>
    public enum LikeMode
    {
        Exact,
        Start,
        End,
        AnyWhere,
        StartsWith = Start
    }
}
