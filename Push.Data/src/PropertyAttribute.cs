/*
 * Marks a property as an ordinary database column, read by InfoSchema into Props unless it is also
 * a key.
 */
using System;

namespace Push.Data
{
    /*
     * 普通属性的声明：
     * 
     * [Property("database_column")]
     */
    /// <summary>
    /// 普通属性的特性类
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=true)]
    public class PropertyAttribute : Attribute
    {
        public PropertyAttribute(string column)
        {            
            Column = column;
        }

        /// <summary>
        /// An empty column makes InfoProperty use the property name.
        /// </summary>
        public PropertyAttribute() : this(string.Empty)
        {
        }

        //普通属性对应的数据库字段
        public string Column
        {
            get;
            private set;
        }
    }    
}
