namespace Push.Data
{
	using System;
    using Push.Core;

    /// <summary>
    /// 数据库辅助
    /// </summary>
	public class DHelper
	{
        /// <summary>
        /// 新建数据值
        /// </summary>
        /// <param name="dType">数据类型</param>
		/// <returns>数据值</returns>
		public static IDValue NewVal(DType dType)
		{
			IDValue r = null;
			switch(dType)
			{
                case DType.Int:
                    r = new DInt();
                    break;
                case DType.TinyInt:
                    r = new DTinyInt();
                    break;
                case DType.SmallInt:
                    r = new DSmallInt();
                    break;
                case DType.BigInt:
                    r = new DBigInt();
                    break;
                case DType.Decimal:
                case DType.DecimalNullable:
                    r = new DDecimal();
                    break;
                case DType.DateTime:
                    r = new DDateTime();
                    break;
                case DType.Char:
                    r = new DChar();
                    break;
                case DType.NChar:
                    r = new DNChar();
                    break;
                case DType.VarChar:
                    r = new DVarChar();
                    break;
                case DType.NVarChar:
                    r = new DNVarChar();
                    break;
                case DType.Text:
                    r = new DText();
                    break;
                case DType.NText:
                    r = new DNText();
                    break;
                case DType.VarBinary:
                    r = new DVarBinary();
                    break;
                case DType.Image:
                    r = new DImage();
                    break;
                case DType.Bool:
                    r = new DBool();
                    break;
            }

            if (r == null) throw new WarnException(1020001,string.Format(R.G(102001001),dType));
			return r;
		}

        /// <summary>
        /// 转换数据类型为值类型
        /// </summary>
        /// <param name="dType">数据类型</param>
        /// <returns>值类型</returns>
        public static VType ToType(DType dType)
        {
            switch (dType)
            {
                case DType.Int:
                    return VType.Int;
                case DType.TinyInt:
                    return VType.Byte;
                case DType.SmallInt:
                    return VType.Short;
                case DType.BigInt:
                    return VType.Long;
                case DType.Decimal:
                case DType.DecimalNullable:
                    return VType.Decimal;
                case DType.DateTime:
                    return VType.DateTime;
                case DType.Char:
                case DType.NChar:
                case DType.VarChar:
                case DType.NVarChar:
                case DType.Text:
                case DType.NText:
                    return VType.String;
                case DType.VarBinary:
                case DType.Image:
                    return VType.Binary;
                case DType.Bool:
                    return VType.Bool;
            }
            throw new WarnException(1020001, string.Format(R.G(102001001), dType));
        }
    }
}
