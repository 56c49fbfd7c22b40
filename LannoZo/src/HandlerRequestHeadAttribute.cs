using System;

namespace LannoZo
{
    /// <summary>
    /// A mark on a page-facing method; nothing reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class HandlerRequestHeadAttribute : Attribute
    {
        public HandlerRequestHeadAttribute(bool hasHead)
        {
        }
    }
}
