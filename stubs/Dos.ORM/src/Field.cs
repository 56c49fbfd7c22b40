// Stand-in for Dos.ORM (not served): a column and the conditions built from it.
using System.Collections.Generic;
using System.Threading;

namespace Dos.ORM
{
    public class Field
    {
        public Field(string fieldName, string tableName) : this(fieldName, tableName, null) { }

        public Field(string fieldName, string tableName, string description)
        {
            Name = fieldName;
            TableName = tableName;
            Description = description;
        }

        public string Name { get; }
        public string TableName { get; }
        public string Description { get; }

        public string SqlName => Name == "*" ? "*" : "`" + Name + "`";

        private static int _paramNo;

        private static WhereClip Compare(Field field, string op, object value)
        {
            var name = "@dosp" + Interlocked.Increment(ref _paramNo);
            var clip = new WhereClip(field.SqlName + op + name);
            clip.Parameters.Add(new KeyValuePair<string, object>(name, value));
            return clip;
        }

        public static WhereClip operator ==(Field field, object value) { return Compare(field, " = ", value); }
        public static WhereClip operator !=(Field field, object value) { return Compare(field, " <> ", value); }
        public static WhereClip operator >=(Field field, object value) { return Compare(field, " >= ", value); }
        public static WhereClip operator <=(Field field, object value) { return Compare(field, " <= ", value); }

        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return (TableName + "." + Name).GetHashCode(); }
    }

    /// <summary>A where condition: its SQL text and the parameters it names.</summary>
    public class WhereClip
    {
        public WhereClip(string sql) { Sql = sql; }

        public string Sql { get; }
        public List<KeyValuePair<string, object>> Parameters { get; } = new List<KeyValuePair<string, object>>();

        public static WhereClip operator &(WhereClip left, WhereClip right)
        {
            var clip = new WhereClip("(" + left.Sql + ") AND (" + right.Sql + ")");
            clip.Parameters.AddRange(left.Parameters);
            clip.Parameters.AddRange(right.Parameters);
            return clip;
        }

        public static WhereClip operator &(WhereClip left, string right)
        {
            return left & new WhereClip(right);
        }

        // With these, a && b builds the same condition as a & b.
        public static bool operator true(WhereClip clip) { return false; }
        public static bool operator false(WhereClip clip) { return false; }
    }
}
