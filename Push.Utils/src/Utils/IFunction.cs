using System.Collections;

namespace Push.Utils
{
    /// <summary>计算器函数：从操作数栈取参数（最后一个参数先出栈）</summary>
    public interface IFunction
    {
        string Name { get; }

        /// <summary>
        /// Pops its own arguments, so they must be pushed in call order.
        /// </summary>
        object Calculate(Stack stack);
    }
}
