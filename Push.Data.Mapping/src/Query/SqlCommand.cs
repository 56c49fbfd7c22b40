/*
 * Plain data holders for the pieces of SQL statements, kept as already-rendered strings with no
 * logic of their own. The select, update and delete queries extend SqlBaseQuery, while the insert
 * and Db-prefixed shapes stand alone.
 */
using System;

namespace Push.Data.Query
{
    /// <summary>
    /// Top, Distinct and Option are single strings, the other clauses string arrays.
    /// </summary>
    [Serializable]
    public class SqlSelectQuery : SqlBaseQuery
    {
        public string Top { get; set; } //TOP
        public string Distinct { get; set; } //Distinct

        public string[] Select { get; set; } //Select 列
        public string[] GroupBy { get; set; } // Group By 列
        public string[] Having { get; set; } //Having 条件
        public string[] OrderBy { get; set; } // Order By 排序列

        public string[] Union { get; set; } //Union From ...

        public string Option { get; set; } // Sql 选项

        public LockMode LockMode { get; set; }
    }

    [Serializable]
    public class SqlInsertQuery
    {
        public string Table { get; set; }
        public string[] Columns { get; set; }
        /// <summary>
        /// For an insert driven by a select, the rows come from this select text instead of a
        /// values list.
        /// </summary>
        public string Query { get; set; } //对应的Select 串 
    }

    [Serializable]
    public class SqlDbInsert
    {
        public string Table { get; set; }
        public string[] Columns { get; set; }
        public string[] Values { get; set; }
    }

    [Serializable]
    public class SqlDbMultiInsert
    {
        public string Table { get; set; }
        public int Rows { get; set; }
        public SqlColumnValues[] Vals { get; set; }
    }

    [Serializable]
    public class SqlDbUpdate
    {
        public string Table { get; set; }
        public string[] Columns { get; set; }
        public string[] Values { get; set; }
        /// <summary>
        /// Unlike SqlUpdateQuery, this shape carries its own Where text instead of inheriting from
        /// SqlBaseQuery.
        /// </summary>
        public string[] Where { get; set; }
    }

    [Serializable]
    public class SqlDbMultiUpdate
    {
        public string Table { get; set; }
        public int Rows { get; set; }
        public SqlColumnValues[] Vals { get; set; }
        /// <summary>
        /// Keys sits beside Vals as a second SqlColumnValues array; SqlDbMultiDelete carries only
        /// Keys.
        /// </summary>
        public SqlColumnValues[] Keys { get; set; }
    }

    [Serializable]
    public class SqlDbMultiDelete
    {
        public string Table { get; set; }
        public int Rows { get; set; }
        public SqlColumnValues[] Keys { get; set; }
    }



    /// <summary>
    /// Update shape derived from SqlBaseQuery, holding the target table, column list and value list
    /// as text.
    /// </summary>
    [Serializable]
    public class SqlUpdateQuery : SqlBaseQuery
    {
        public string Table { get; set; }
        public string[] Columns { get; set; }
        public string[] Values { get; set; }
    }

    [Serializable]
    public class SqlDeleteQuery : SqlBaseQuery
    {
        public string Table { get; set; }
    }

}
