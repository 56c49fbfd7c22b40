/*
 * Enumerates value kinds, with SQL-style and short aliases that map onto the base kinds.
 */
using System;
using System.Data.Common;

namespace Push.Data
{
    /// <summary>
    /// Each alias reuses its base member's number; for example, Money equals Decimal (5), so a
    /// switch cannot list both as labels.
    /// </summary>
    public enum VType { Bool, Int, Byte, Short, Long, Decimal, DateTime, String, Binary, Double, Unknown, Float, ST = String, TinyInt = Byte, SmallInt = Short, BigInt = Long, Bin = Binary, NVarChar = String, Date = DateTime, Money = Decimal }

}
