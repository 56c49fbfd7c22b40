/*
 * Typed holders for one record value behind IValue. BaseValue<T> stores a T and sends every write
 * through ChangeType. ChangeType returns default(T) for empty input and otherwise calls the
 * subclass's ChangeNotNullValueType. Each subclass supplies its VType, a non-null default and a
 * conversion, mostly through Convert. VString formats decimals, dates and byte arrays in its own
 * way, and VBinary reads the Base64 text back. VDecimal and VDouble add a ChangeType overload that
 * rounds to a given number of digits.
 */
using System;
using System.Collections;
using Push.Utils;
using Push.Core;

namespace Push.Data
{
    /// <summary>
    /// 记录值
    /// </summary>
    [Serializable]
    internal abstract class BaseValue<T> : IValue
    {
        // 构造函数
        public BaseValue()
        {
            // default(T) is null for every subclass here, since each T is nullable or a reference
            // type.
            this.value = default(T);
        }

        // 记录的值
        private T value;

        /// <summary>
        /// 记录的数据类型
        /// </summary>
        public abstract VType Type { get; }

        /// <summary>
        /// 获取非空的缺省值
        /// </summary>
        public abstract object GetNotNullDefault();

        /// <summary>
        /// 改变非空的值类型
        /// </summary>
        protected abstract object ChangeNotNullValueType(object value);

        /// <summary>
        /// 记录的值
        /// </summary>
        public object Value
        {
            get => this.value;
            // The value is converted before it is cast and stored, so input that cannot be
            // converted throws from Convert and leaves the old value in place.
            set => this.value = (T)this.ChangeType(value);
        }

        /// <summary>
        /// 类型是否匹配
        /// </summary>
        public bool IsMatch(Type type)
        {
            // Matches T itself or, when T is generic such as int?, its first type argument, so
            // VInt matches both int? and int.
            Type thisType = typeof(T);

            if (type != thisType)
            {
                if (thisType.IsGenericType)
                {
                    Type thisArgsType = thisType.GetGenericArguments()[0];
                    return type == thisArgsType;
                }
                else
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 类型转换
        /// </summary>
        public object ChangeType(object value)
        {
            // By default, emptiness is judged on the text form, so null and "" both become
            // default(T). An Int value set to "" holds null instead of throwing.
            if (this.IsNotNull(value)) // 不为空时转换
            {
                return this.ChangeNotNullValueType(value);
            }
            else
            {
                return default(T);
            }
        }

        // 是否非空
        protected virtual bool IsNotNull(object value) => string.Format("{0}", value).IsNotEmpty();

        /// <summary>
        /// 判断记录的值是否相等
        /// </summary>
        public bool IsEqual(object value)
        {
            // When a value is stored, the argument is converted and compared structurally, so "5"
            // equals a stored 5 and byte arrays compare by content. When nothing is stored,
            // equality rests on the argument's IsNull test.
            if (this.Value.IsNotNull())
            {
                return StructuralComparisons.StructuralEqualityComparer.Equals(this.Value, this.ChangeType(value));
            }
            else
            {
                return value.IsNull();
            }
        }

        /// <summary>
        /// 转为字符串表示形式
        /// </summary>
        public override string ToString() => Convert.ToString(this.Value);
    }

    /// <summary>
    /// 记录值
    /// </summary>
    [Serializable]
    internal class VBool : BaseValue<bool?>
    {
        // 数据类型
        public override VType Type => VType.Bool;

        // 获取非空的缺省值
        public override object GetNotNullDefault()
        {
            return false;
        }

        // 改变非空的值类型
        protected override object ChangeNotNullValueType(object value)
        {
            // Convert.ToBoolean accepts "True" or "False" text and numbers, with any non-zero
            // number giving true. Other strings throw FormatException.
            return Convert.ToBoolean(value);
        }
    }

    /// <summary>
    /// 记录值
    /// </summary>
    [Serializable]
    internal class VInt : BaseValue<int?>
    {
        // 数据类型
        public override VType Type => VType.Int;

        // 获取非空的缺省值
        public override object GetNotNullDefault()
        {
            return 0;
        }

        // 改变非空的值类型
        protected override object ChangeNotNullValueType(object value)
        {
            // Convert.ToInt32 rounds halves to even, so 2.5 gives 2 and 3.5 gives 4. Values
            // outside the int range throw OverflowException.
            return Convert.ToInt32(value);
        }
    }

    /// <summary>
    /// 记录值
    /// </summary>
    [Serializable]
    internal class VByte : BaseValue<byte?>
    {
        // 数据类型
        public override VType Type => VType.Byte;

        // 获取非空的缺省值
        public override object GetNotNullDefault()
        {
            return (byte)0;
        }

        // 改变非空的值类型
        protected override object ChangeNotNullValueType(object value)
        {
            // Values outside 0 to 255 throw OverflowException.
            return Convert.ToByte(value);
        }
    }

    /// <summary>
    /// 记录值
    /// </summary>
    [Serializable]
    internal class VShort : BaseValue<short?>
    {
        // 数据类型
        public override VType Type => VType.Short;

        // 获取非空的缺省值
        public override object GetNotNullDefault()
        {
            return (short)0;
        }

        // 改变非空的值类型
        protected override object ChangeNotNullValueType(object value)
        {
            return Convert.ToInt16(value);
        }
    }

    /// <summary>
    /// 记录值
    /// </summary>
    [Serializable]
    internal class VLong : BaseValue<long?>
    {
        // 数据类型
        public override VType Type => VType.Long;

        // 获取非空的缺省值
        public override object GetNotNullDefault()
        {
            return (long)0;
        }

        // 改变非空的值类型
        protected override object ChangeNotNullValueType(object value)
        {
            return Convert.ToInt64(value);
        }
    }

    /// <summary>
    /// 记录值
    /// </summary>
    [Serializable]
    internal class VDecimal : BaseValue<decimal?>
    {
        // 数据类型
        public override VType Type => VType.Decimal;

        // 获取非空的缺省值
        public override object GetNotNullDefault()
        {
            return 0M;
        }

        // 改变非空的值类型
        protected override object ChangeNotNullValueType(object value)
        {
            return Convert.ToDecimal(value);
        }

        /// <summary>
        /// 类型转换
        /// </summary>
        public object ChangeType(object value, int digits)
        {
            if (this.IsNotNull(value)) // 不为空时转换
            {
                // Converts, then rounds to digits places with the Round extension; for example,
                // "1.23456" with 2 digits gives 1.23.
                var decValue = (decimal)ChangeNotNullValueType(value);
                return decValue.Round(digits);
            }
            else
            {
                // Empty input gives null, the same result as default(decimal?) from the base
                // ChangeType.
                return null;
            }
        }
    }

    /// <summary>
    /// 记录值
    /// </summary>
    [Serializable]
    internal class VDouble : BaseValue<double?>
    {
        // 数据类型
        public override VType Type => VType.Double;

        // 获取非空的缺省值
        public override object GetNotNullDefault()
        {
            return 0D;
        }

        // 改变非空的值类型
        protected override object ChangeNotNullValueType(object value)
        {
            return Convert.ToDouble(value);
        }

        /// <summary>
        /// 类型转换
        /// </summary>
        public object ChangeType(object value, int digits)
        {
            if (this.IsNotNull(value)) // 不为空时转换
            {
                var dobValue = (double)ChangeNotNullValueType(value);
                // Math.Round with digits rounds halves to even, and digits outside 0 to 15 throw
                // ArgumentOutOfRangeException.
                return System.Math.Round(dobValue, digits);
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// 记录值
    /// </summary>
    [Serializable]
    internal class VDateTime : BaseValue<DateTime?>
    {
        // 数据类型
        public override VType Type => VType.DateTime;

        // 获取非空的缺省值
        public override object GetNotNullDefault()
        {
            // The non-null default is default(DateTime), not today's date, which
            // VHelper.ToDateTime uses as its fallback.
            return default(DateTime);
        }

        // 改变非空的值类型
        protected override object ChangeNotNullValueType(object value)
        {
            return Convert.ToDateTime(value);
        }
    }

    /// <summary>
    /// 记录值
    /// </summary>
    [Serializable]
    internal class VString : BaseValue<string>
    {
        // 数据类型
        public override VType Type => VType.String;

        // 获取非空的缺省值
        public override object GetNotNullDefault()
        {
            return string.Empty;
        }

        // 是否非空
        protected override bool IsNotNull(object value) => value.IsNotNull();

        // 改变非空的值类型
        protected override object ChangeNotNullValueType(object value)
        {
            // Only null counts as empty here, because IsNotNull is overridden, so "" is kept as an
            // empty string rather than becoming null.
            Type type = value.GetType();

            if (value.GetType() == typeof(decimal))
            {
                // Decimals print with up to nine decimal places and no trailing zeros, so 1.500m
                // gives "1.5" and 2.0m gives "2". The current culture's decimal separator is used.
                return string.Format("{0:0.#########}", value);
            }
            else if (type == typeof(DateTime))
            {
                DateTime dt = (DateTime)value;
                // A value at midnight prints as date only. Any other time prints to the second, so
                // fractions of a second are dropped.
                if (dt.Date != dt)
                    return $"{((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss")}";
                else
                    return $"{((DateTime)value).ToString("yyyy-MM-dd")}";
            }
            else if (type == typeof(byte[]))
            {
                // Byte arrays become Base64 text, which VBinary turns back into bytes.
                return Convert.ToBase64String((byte[])value);
            }
            else
            {
                return Convert.ToString(value);
            }
        }
    }

    /// <summary>
    /// 记录值
    /// </summary>
    [Serializable]
    internal class VBinary : BaseValue<byte[]>
    {
        // 数据类型
        public override VType Type => VType.Binary;

        // 获取非空的缺省值
        public override object GetNotNullDefault()
        {
            // Every call returns the same shared empty array.
            return notNullDefault;
        }

        // 空数组
        private static byte[] notNullDefault = new byte[0];

        // 改变非空的值类型
        protected override object ChangeNotNullValueType(object value)
        {
            Type type = value.GetType();

            if (type == typeof(string))
            {
                // Strings are decoded as Base64, so text that is not valid Base64 throws
                // FormatException.
                return Convert.FromBase64String((string)value);
            }
            else
            {
                // Any input that is neither a string nor a byte[] fails this cast with
                // InvalidCastException.
                return (byte[])value;
            }
        }
    }
}
