/*
 * Marks a property as a key column; InfoSchema checks it before the other property attributes.
 */
using System;

namespace Push.Data
{
    /*
     * 主键属性的声明：
     * 
     * [KeyProperty("database_column")]
     */
    /// <summary>
    /// 主键属性的特性类
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=true)]
    public class KeyPropertyAttribute : Attribute
    {
        public KeyPropertyAttribute(string column)
        {            
            Column = column;
        }

        /// <summary>
        /// Passes an empty column, which makes the key map to the property's own name.
        /// </summary>
        public KeyPropertyAttribute() : this(string.Empty)
        {
        }        

        //主键属性对应的数据库字段
        public string Column
        {
            get;
            private set;
        }
    }    
}
