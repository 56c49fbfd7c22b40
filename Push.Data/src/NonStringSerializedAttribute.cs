using System;

namespace Push.Data
{
    /// <summary>
    /// 属性 非字符串序列化
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class NonStringSerializedAttribute: Attribute
    {
    }
}
