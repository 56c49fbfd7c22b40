// Stand-in for Dos.ORM (not served): table and column marks on entity classes.
using System;

namespace Dos.ORM
{
    public enum DatabaseType
    {
        MySql
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string tableName) { TableName = tableName; }
        public string TableName { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FieldAttribute : Attribute
    {
        public FieldAttribute(string fieldName) { FieldName = fieldName; }
        public string FieldName { get; }
    }
}
