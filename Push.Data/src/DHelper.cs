/*
 * Maps the DType enumeration onto this library's value types. NewVal groups each DType alias under
 * one concrete value class and returns a new instance of it, while ToType groups the same aliases
 * into VType categories. Both throw WarnException, built from a resource string and the DType,
 * when a member has no case. The two switches do not cover the same members: Float and Double
 * appear only in ToType, so NewVal throws for them.
 */
namespace Push.Data
{
	using System;
    using Push.Core;

    /// <summary>
    /// 数据库辅助
    /// </summary>
	public static class DHelper
	{
        /// <summary>
        /// 新建数据值
        /// </summary>
        /// <param name="dType">数据类型</param>
		/// <returns>数据值</returns>
		public static IDValue NewVal(DType dType)
		{
			// Stays null when no case matches, and the check after the switch turns that into the
			// exception.
			IDValue r = null;
			switch(dType)
			{
                // Several aliases share one class, so NewVal(DType.Int32).Type reports DType.Int
                // rather than the requested alias.
                case DType.Int:
                case DType.Int32:
                    r = new DInt();
                    break;
                case DType.TinyInt:
                case DType.Int8:
                case DType.UInt8:
                case DType.Byte:
                    r = new DTinyInt();
                    break;
                case DType.SmallInt:
                case DType.Int16:
                    r = new DSmallInt();
                    break;
                case DType.BigInt:
                case DType.Int64:
                    r = new DBigInt();
                    break;
                // Every decimal-like alias, including Money, Price and Qty, stores values through
                // Convert.ToDecimal.
                case DType.Decimal:
                case DType.DecimalNullable:
                case DType.Numeric:
                case DType.Number:
                case DType.Money:
                case DType.Currency:
                case DType.Price:
                case DType.Qty:
                case DType.DecimalExt:
                    r = new DDecimal();
                    break;
                case DType.DateTime:
                case DType.Date:
                case DType.DateTimeOffset:
                    r = new DDateTime();
                    break;
                // The string families differ in Fit handling: Char and NChar trim and then pad or
                // cut to exactly Size, VarChar and NVarChar trim and cut only, and Text and NText
                // only trim.
                case DType.Char:
                case DType.StringAnsi:
                    r = new DChar();
                    break;
                case DType.NChar:
                case DType.StringUnicode:
                    r = new DNChar();
                    break;
                case DType.VarChar:
                case DType.StringVarAnsi:
                    r = new DVarChar();
                    break;
                case DType.NVarChar:
                case DType.String:
                case DType.StringVarUnicode:
                    r = new DNVarChar();
                    break;
                case DType.Text:
                case DType.StringClobAnsi:
                    r = new DText();
                    break;
                case DType.NText:
                case DType.StringClobUnicode:
                case DType.XMLText:
                    r = new DNText();
                    break;
                // Binary shares DVarBinary, which in Fit mode only shortens arrays longer than
                // Size and never pads them.
                case DType.VarBinary:
                case DType.Binary:
                case DType.BytesVarBinary:
                    r = new DVarBinary();
                    break;
                // DImage ignores Fit mode, so these types keep arrays of any length.
                case DType.Image:
                case DType.BytesLongVarBinary:
                case DType.Blob:
                    r = new DImage();
                    break;
                case DType.Bool:
                case DType.Flag:
                case DType.Bit:
                    r = new DBool();
                    break;
            }

            // Reached for any DType not listed above, so a new DType member needs a case here and
            // in ToType.
            if (r == null) throw new WarnException(1020001,string.Format(R.G(102001001),dType));
			return r;
		}

        /// <summary>
        /// 转换数据类型为值类型
        /// </summary>
        /// <param name="dType">数据类型</param>
        /// <returns>值类型</returns>
        public static VType ToType(this DType dType)
        {
            // Every DType that NewVal accepts is accepted here too, plus Float and Double; each
            // case returns directly.
            switch (dType)
            {
                case DType.Int:
                case DType.Int32:
                    return VType.Int;
                case DType.TinyInt:
                case DType.Int8:
                case DType.UInt8:
                case DType.Byte:
                    return VType.Byte;
                case DType.SmallInt:
                case DType.Int16:
                    return VType.Short;
                case DType.BigInt:
                case DType.Int64:
                    return VType.Long;
                case DType.Decimal:
                case DType.DecimalNullable:
                case DType.Numeric:
                case DType.Number:
                case DType.Money:
                case DType.Currency:
                case DType.Price:
                case DType.Qty:
                case DType.DecimalExt:
                    return VType.Decimal;
                case DType.Float:
                case DType.Double:
                    return VType.Double;
                case DType.DateTime:
                case DType.Date:
                case DType.DateTimeOffset:
                    return VType.DateTime;
                case DType.Char:
                case DType.NChar:
                case DType.VarChar:
                case DType.NVarChar:
                case DType.Text:
                case DType.NText:
                case DType.String:
                case DType.StringAnsi:
                case DType.StringUnicode:
                case DType.StringVarAnsi:
                case DType.StringVarUnicode:
                case DType.StringClobAnsi:
                case DType.StringClobUnicode:
                case DType.XMLText:
                    return VType.String;
                case DType.VarBinary:
                case DType.Image:
                case DType.Binary:
                case DType.BytesVarBinary:
                case DType.BytesLongVarBinary:
                case DType.Blob:
                    return VType.Binary;
                case DType.Bool:
                case DType.Flag:
                case DType.Bit:
                    return VType.Bool;
            }
            // Same exception as NewVal, raised for members with no case in this switch.
            throw new WarnException(1020001, string.Format(R.G(102001001), dType));
        }
    }
}
