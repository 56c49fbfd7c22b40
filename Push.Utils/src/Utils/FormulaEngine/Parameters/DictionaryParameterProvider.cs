/*
 * Supplies formula variables from an in-memory dictionary of Values, with names matched
 * case-insensitively by default. The second constructor converts every incoming object once, up
 * front. GetParameter only looks names up, and an unknown name returns Value.Null, so a missing
 * variable behaves like null.
 */
using System;
using System.Collections.Generic;
using Push.Utils.FormulaEngine.Evaluation;

namespace Push.Utils.FormulaEngine.Parameters
{
    /// <summary>
    /// 字典参数提供者
    /// </summary>
    public class DictionaryParameterProvider : IParameterProvider
    {
        private readonly Dictionary<string, Value> _parameters;

        /// <summary>
        /// 创建默认不区分大小写的参数提供者（变量名如 Svc、Actlvl 大小写无关）
        /// </summary>
        public DictionaryParameterProvider(bool ignoreCase = true)
        {
            var comparer = ignoreCase
                ? StringComparer.OrdinalIgnoreCase
                : StringComparer.Ordinal;
            _parameters = new Dictionary<string, Value>(comparer);
        }

        /// <summary>
        /// 从 Dictionary 自动转换参数
        /// </summary>
        public DictionaryParameterProvider(Dictionary<string, object> parameters, bool ignoreCase = true)
        {
            var comparer = ignoreCase
                ? StringComparer.OrdinalIgnoreCase
                : StringComparer.Ordinal;
            _parameters = new Dictionary<string, Value>(comparer);

            // A null source dictionary just leaves the provider empty.
            if (parameters != null)
            {
                foreach (var kv in parameters)
                    _parameters[kv.Key] = ConvertToValue(kv.Value);
            }
        }

        public Value GetParameter(string name)
        {
            return _parameters.TryGetValue(name, out Value val) ? val : Value.Null;
        }

        // ============================================================
        // 私有方法 - 对象转换
        // ============================================================

        /// <summary>
        /// 将对象转为 Value
        /// 支持布尔、数字类型和字符串，其他对象按 ToString() 转为字符串
        /// </summary>
        private static Value ConvertToValue(object obj)
        {
            if (obj == null)
                return Value.Null;
            // bool is tested before the numeric types and becomes a boolean Value, not 1 or 0.
            if (obj is bool b)
                return Value.FromBool(b);
            if (obj is decimal dec)
                return Value.FromNumber(dec);
            if (obj is double d)
                return Value.FromNumber((decimal)d);
            if (obj is float f)
                return Value.FromNumber((decimal)f);
            if (obj is int i)
                return Value.FromNumber((decimal)i);
            if (obj is long l)
                return Value.FromNumber((decimal)l);
            if (obj is short s)
                return Value.FromNumber((decimal)s);
            if (obj is string str)
                return Value.FromString(str);
            // Any other type, such as DateTime, byte or a custom object, becomes its ToString
            // text; date text can later be parsed back by ResolveDate.
            return Value.FromString(obj.ToString());
        }
    }
}
