/*
 * Marker attribute for a class, carrying no data, at most once per class.
 */
using System;

namespace Push.Data
{
    /// <summary>
    /// 时间戳的特性类
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=true)]
    public class TimeStampAttribute : Attribute
    {
        public TimeStampAttribute()
        {
        }
    }
}
