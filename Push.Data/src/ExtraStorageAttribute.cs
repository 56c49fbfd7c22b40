using System;
using Push.Utils;

namespace Push.Data
{
    /*
     * 新增附属存储属性的声明：
     * 
     * [ExtraStorage("provider", "depend1", "depend2", ...)]
     */
    /// <summary>
    /// 附属存储属性的特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=true)]
    public class ExtraStorageAttribute : Attribute
    {
        public ExtraStorageAttribute(string provider, params string[] dependProperties)
        {
            Provider = provider;
            DependProperties = dependProperties;
        }

        /// <summary>
        /// 附属存储的 Provider 字符串，即交由 Provider 机制的断言
        /// </summary>
        public string Provider
        {
            get;
            private set;
        }

        /// <summary>
        /// 作为依赖条件的属性名集合
        /// </summary>        
        public string[] DependProperties
        {
            get;
            private set;
        }
    }
}
