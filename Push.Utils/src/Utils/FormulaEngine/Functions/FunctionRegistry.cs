using System;
using System.Collections.Generic;

namespace Push.Utils.FormulaEngine.Functions
{
    /// <summary>
    /// 函数注册表
    /// 通过 Prefer Composition over Inheritance - 注册函数而非继承
    /// </summary>
    public class FunctionRegistry
    {
        /// <summary>
        /// Names match case-insensitively, so "round" finds Round.
        /// </summary>
        private readonly Dictionary<string, IBuiltInFunction> _functions =
            new Dictionary<string, IBuiltInFunction>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 注册函数
        /// </summary>
        public void Register(IBuiltInFunction func) => _functions[func.Name] = func;

        /// <summary>
        /// 获取函数
        /// </summary>
        public bool TryGet(string name, out IBuiltInFunction func) =>
            _functions.TryGetValue(name, out func);
    }
}
