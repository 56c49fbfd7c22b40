using System;

namespace PackagePrint.Aspect
{
    /// <summary>
    /// 性能计数切面（切面织入不在本程序中，标记即可）
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PerformanceCountAspect : Attribute
    {
    }
}
