/*
 * Lists five arithmetic operators. Modulo and Module are aliases with the same value as Modulus.
 */
namespace Push.Data.Query
{
    /// <summary>
    /// 二元操作符
    /// </summary>
    public enum BinaryOperator
    {
        Plus,
        Minus,
        Multiply,
        Divide,
        Modulus,
        Modulo = Modulus,
        Module = Modulus       
    }
}
