/*
 * Describes a set of embedded resources by its Assembly, its Namespace and the file names in
 * ResFiles, so code can locate files compiled into that assembly.
 */
using System.Reflection;

namespace Push.Core
{
    /// <summary>
    /// 用来访问一个dll内部的某类资源，目前只有ResFiles，工作在非Unity3d环境下；
    /// 可以访问dll内部一些ResFile。
    /// 资源文件的定义如下：
    ///      1）和R.cs 在一个目录里面，例如同一目录：EAS.Res；
    ///      2）在自己目录里面创建一个目录，该目录与namespace一一对应。
    ///      3）file的类型例如.json，masetr里面的buildAction必须是[EmbeddedResource]。
    ///      4）每个dll内部都可以使用自己独立的[Resource目录名]，实现了真正解耦合；放心使用就好了。
    /// </summary>
    public interface IResource
    {
        string[] ResFiles { get; }
        Assembly Assembly { get; }
        string Namespace { get;  }
    }
}
