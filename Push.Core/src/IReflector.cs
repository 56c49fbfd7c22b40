/*
 * Reflection helper contract that resolves a Type, either from a namespace, type name and assembly
 * or from one full type name, and loads an Assembly by name.
 */
using System;

namespace Push.Core
{
    /// <summary>
    /// 为了在unity3d工程里面仅仅用静态链接库进行模块化管理，
    /// 需要使用反射机制动态创建对象；因为我们的模块公开的对象必须是interface。
    /// 对象模块化的反射机制主要依赖IRefactor；Csharp反射效率比较低，
    /// 所以仅仅用于core模块组装的阶段，在dll初始化完成后仅使用interface模式。
    /// </summary>
    public interface IReflector
    {
        Type GetType(string nameSpace, string typeName, string assembly);
        Type GetType(string fullTypeName);

        System.Reflection.Assembly LoadAssembly(string assembly);
    }
}
