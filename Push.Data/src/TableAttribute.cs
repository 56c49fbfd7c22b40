/*
 * Names the database table for a record class; InfoSchema refuses types without it.
 */
using System;

namespace Push.Data
{
    /// <summary>
    /// 数据表的特性类
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=true)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string table)
        {
            Table = table;
            IgnoreDyColumns = false;
        }

        //对应的数据库表名
        public string Table
        {
            get;
            private set;
        }

        /// <summary>
        /// Settable only as a named argument, defaulting to false; InfoSchema copies it.
        /// </summary>
        public bool IgnoreDyColumns
        {
            get;
            set;
        }
    }
}
