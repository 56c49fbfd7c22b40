/*
 * Maps VType values to IValue implementations and to system types, and converts arbitrary objects
 * through them. NewVal creates a new holder on each call. The default, matching and conversion
 * methods reuse one static instance per type and call only Type, IsMatch, GetNotNullDefault and
 * ChangeType, none of which writes that instance's stored Value. Double and Float share VDouble.
 * Any other VType, or a Type that no instance matches, raises WarnException 1020001. The nullable
 * ToN helpers return null for empty input, the plain forms replace null with the type's zero
 * value, and ToDateTime falls back to today's date.
 */
using System;
using Push.Utils;
using Push.Core;

namespace Push.Data
{
    /// <summary>
    /// 记录值
    /// </summary>
    public static class VHelper
    {
        /// <summary>
        /// 新建记录值
        /// </summary>
        public static IValue NewVal(VType vType)
        {
            IValue val = null;

            // Float has no class of its own. It gets a VDouble, whose Type reports Double.
            switch (vType)
            {
                case VType.Bool:
                    val = new VBool();
                    break;
                case VType.Int:
                    val = new VInt();
                    break;
                case VType.Byte:
                    val = new VByte();
                    break;
                case VType.Short:
                    val = new VShort();
                    break;
                case VType.Long:
                    val = new VLong();
                    break;
                case VType.Decimal:
                    val = new VDecimal();
                    break;
                case VType.Double:
                case VType.Float:
                    val = new VDouble();
                    break;
                case VType.DateTime:
                    val = new VDateTime();
                    break;
                case VType.String:
                    val = new VString();
                    break;
                case VType.Binary:
                    val = new VBinary();
                    break;
            }

            // A VType not listed above leaves val null and raises WarnException 1020001 with the
            // type in the message.
            if (val == null) throw new WarnException(1020001, string.Format(R.G(102001001, ""), vType));

            return val;
        }

        /// <summary>
        /// These shared instances serve only as converters. vDecimal and vDouble are declared with
        /// their concrete classes so that the ChangeType overload taking digits can be called on
        /// them.
        /// </summary>
        static readonly IValue vBool = new VBool();
        static readonly IValue vInt = new VInt();
        static readonly IValue vByte = new VByte();
        static readonly IValue vShort = new VShort();
        static readonly IValue vLong = new VLong();
        static readonly VDecimal vDecimal = new VDecimal();
        static readonly VDouble vDouble = new VDouble();
        static readonly IValue vDateTime = new VDateTime();
        static readonly IValue vString = new VString();
        static readonly IValue vBinary = new VBinary();

        /// <summary>
        /// 新建记录值
        /// </summary>
        public static IValue NewVal(VType vType, object value)
        {
            IValue val = NewVal(vType);
            // Setting Value converts through ChangeType, so NewVal(VType.Int, "12") stores 12 and
            // NewVal(VType.Int, "") stores null.
            val.Value = value;
            return val;
        }

        /// <summary>
        /// 获取非空的缺省值
        /// </summary>
        public static object GetNotNullDefault(VType vType)
        {
            // Returns a non-null fallback for each type: false for Bool, 0 of the matching width
            // for the integers, 0 for Decimal and Double, default(DateTime), an empty string, or
            // an empty byte array. Float gets the double 0.
            if (vType == VType.Bool)
                return vBool.GetNotNullDefault();
            else if (vType == VType.Int)
                return vInt.GetNotNullDefault();
            else if (vType == VType.Byte)
                return vByte.GetNotNullDefault();
            else if (vType == VType.Short)
                return vShort.GetNotNullDefault();
            else if (vType == VType.Long)
                return vLong.GetNotNullDefault();
            else if (vType == VType.Decimal)
                return vDecimal.GetNotNullDefault();
            else if (vType == VType.Double || vType == VType.Float)
                return vDouble.GetNotNullDefault();
            else if (vType == VType.DateTime)
                return vDateTime.GetNotNullDefault();
            else if (vType == VType.String)
                return vString.GetNotNullDefault();
            else if (vType == VType.Binary)
                return vBinary.GetNotNullDefault();
            else
                throw new WarnException(1020001, string.Format(R.G(102001001, ""), vType));
        }

        /// <summary>
        /// 转换为记录类型
        /// </summary>
        public static VType ToType(Type type)
        {
            // Tests run in a fixed order and the first match wins. Each instance matches its
            // nullable type and the underlying type, so typeof(int) and typeof(int?) both give
            // VType.Int, while typeof(float) matches nothing and throws.
            if (vBool.IsMatch(type)) return vBool.Type;
            else if (vInt.IsMatch(type)) return vInt.Type;
            else if (vByte.IsMatch(type)) return vByte.Type;
            else if (vShort.IsMatch(type)) return vShort.Type;
            else if (vLong.IsMatch(type)) return vLong.Type;
            else if (vDecimal.IsMatch(type)) return vDecimal.Type;
            else if (vDouble.IsMatch(type)) return vDouble.Type;
            else if (vDateTime.IsMatch(type)) return vDateTime.Type;
            else if (vString.IsMatch(type)) return vString.Type;
            else if (vBinary.IsMatch(type)) return vBinary.Type;
            else throw new WarnException(1020001, string.Format(R.G(102001001, ""), type));
        }

        /// <summary>
        /// 转换为系统类型
        /// </summary>
        public static Type ToType(VType vType)
        {
            // Maps to the non-nullable system type. Float maps to double, so converting
            // VType.Float to a Type and back gives VType.Double.
            switch (vType)
            {
                case VType.Bool: return typeof(bool);
                case VType.Int: return typeof(int);
                case VType.Byte: return typeof(byte);
                case VType.Short: return typeof(short);
                case VType.Long: return typeof(long);
                case VType.Decimal: return typeof(decimal);
                case VType.Double: case VType.Float: return typeof(double);
                case VType.DateTime: return typeof(DateTime);
                case VType.String: return typeof(string);
                case VType.Binary: return typeof(byte[]);
                default: throw new WarnException(1020001, string.Format(R.G(102001001, ""), vType));
            }
        }

        /// <summary>
        /// 转换为记录值
        /// </summary>
        public static object ToVal(VType vType, object value)
        {
            // Uses the shared instance of the requested type. Input whose text form is empty, such
            // as null or "", gives null, while String applies its own null test. Non-empty input
            // that Convert cannot handle throws, for example ToVal(VType.Int, "abc").
            if (vType == VType.Bool)
                return vBool.ChangeType(value);
            else if (vType == VType.Int)
                return vInt.ChangeType(value);
            else if (vType == VType.Byte)
                return vByte.ChangeType(value);
            else if (vType == VType.Short)
                return vShort.ChangeType(value);
            else if (vType == VType.Long)
                return vLong.ChangeType(value);
            else if (vType == VType.Decimal)
                return vDecimal.ChangeType(value);
            else if (vType == VType.Double || vType == VType.Float)
                return vDouble.ChangeType(value);
            else if (vType == VType.DateTime)
                return vDateTime.ChangeType(value);
            else if (vType == VType.String)
                return vString.ChangeType(value);
            else if (vType == VType.Binary)
                return vBinary.ChangeType(value);
            else
                throw new WarnException(1020001, string.Format(R.G(102001001, ""), vType));
        }

        /// <summary>
        /// 值转换为 bool 类型
        /// </summary>
        public static bool ToBool(this object value) => ToNBool(value) ?? default(bool);

        /// <summary>
        /// 值转换为 bool? 类型
        /// </summary>
        public static bool? ToNBool(object value) => (bool?)vBool.ChangeType(value);

        /// <summary>
        /// 值转换为 int 类型
        /// </summary>
        public static int ToInt(this object value) => ToNInt(value) ?? default(int);

        /// <summary>
        /// 值转换为 int? 类型
        /// </summary>
        public static int? ToNInt(this object value) => (int?)vInt.ChangeType(value);

        /// <summary>
        /// 值转换为 byte 类型
        /// </summary>
        public static byte ToByte(object value) => ToNByte(value) ?? default(byte);

        /// <summary>
        /// 值转换为 byte? 类型
        /// </summary>
        public static byte? ToNByte(object value) => (byte?)vByte.ChangeType(value);

        /// <summary>
        /// 值转换为 short 类型
        /// </summary>
        public static short ToShort(object value) => ToNShort(value) ?? default(short);

        /// <summary>
        /// 值转换为 short? 类型
        /// </summary>
        public static short? ToNShort(object value) => (short?)vShort.ChangeType(value);

        /// <summary>
        /// 值转换为 long 类型
        /// </summary>
        public static long ToLong(this object value) => ToNLong(value) ?? default(long);

        /// <summary>
        /// 值转换为 long? 类型
        /// </summary>
        public static long? ToNLong(object value) => (long?)vLong.ChangeType(value);

        /// <summary>
        /// 值转换为 decimal 类型
        /// </summary>
        public static decimal ToDecimal(this object value) => ToNDecimal(value) ?? default(decimal);

        /// <summary>
        /// 值转换为 decimal 类型
        /// </summary>
        public static decimal ToDecimal(object value, int digits) => ToNDecimal(value, digits) ?? default(decimal);

        /// <summary>
        /// 值转换为 decimal? 类型
        /// </summary>
        public static decimal? ToNDecimal(object value) => (decimal?)vDecimal.ChangeType(value);

        /// <summary>
        /// 值转换为 decimal? 类型
        /// </summary>
        public static decimal? ToNDecimal(object value, int digits) => (decimal?)vDecimal.ChangeType(value, digits);

        /// <summary>
        /// 值转换为 DateTime 类型
        /// </summary>
        public static DateTime ToDateTime(object value) => ToNDateTime(value) ?? DateTime.Today;

        /// <summary>
        /// 值转换为 DateTime? 类型
        /// </summary>
        public static DateTime? ToNDateTime(this object value) => (DateTime?)vDateTime.ChangeType(value);

        /// <summary>
        /// 值转换为 string 类型
        /// </summary>
        public static string ToString(object value) => (string)vString.ChangeType(value);

        /// <summary>
        /// 值转换为 byte[] 类型
        /// </summary>
        public static byte[] ToBinary(object value) => (byte[])vBinary.ChangeType(value);
    }
}
