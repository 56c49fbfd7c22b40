using System;
using System.Reflection;

namespace Push.Core
{
    /// <summary>
    /// IReflector 的默认实现：按 "命名空间.类名, 程序集" 从已加载或可探测的程序集中取类型。
    /// </summary>
    public class Reflector : IReflector
    {
        public Type GetType(string nameSpace, string typeName, string assembly)
        {
            return GetType(string.Format("{0}.{1}, {2}", nameSpace, typeName, assembly));
        }

        public Type GetType(string fullTypeName)
        {
            // Type.GetType returns null rather than throwing when the type cannot be found, so
            // callers must check the result.
            return Type.GetType(fullTypeName);
        }

        public Assembly LoadAssembly(string assembly)
        {
            return Assembly.Load(assembly);
        }
    }
}
