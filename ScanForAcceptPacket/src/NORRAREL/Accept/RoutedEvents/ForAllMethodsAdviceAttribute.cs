using System;

namespace NORRAREL.Accept.RoutedEvents.PacketConditionAspect
{
    /// <summary>
    /// 标记历史记录的属性访问（PointcutExpression 选出的 get/set）；不改变访问本身。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Class, AllowMultiple = true)]
    public class ForAllMethodsAdviceAttribute : Attribute
    {
        public string PointcutExpression { get; set; }
    }
}
