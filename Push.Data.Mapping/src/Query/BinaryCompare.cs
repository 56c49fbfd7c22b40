/*
 * Lists six comparison operators. Each later member is an alias that shares one of those six
 * values, so Equals equals Equal and GreaterThanOrEquals equals GreaterEqual.
 */
namespace Push.Data.Query
{
    /// <summary>
    /// 二元比较
    /// </summary>
    public enum BinaryCompare
    {
        Equal,
        NotEqual,
        Greater,
        GreaterEqual,
        Less,
        LessEqual,
        Equals = Equal,
        NotEquals = NotEqual,
        GreaterThan = Greater,
        GreaterOrEqual = GreaterEqual,
        GreaterThanOrEquals = GreaterEqual,
        LessThan = Less,
        LessOrEqual = LessEqual,
        LessThanOrEquals = LessEqual
    }
}
