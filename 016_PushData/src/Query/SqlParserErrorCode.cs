namespace Push.Data.Query
{
    ///<summary>
    /// SQL解析器错误代码
    ///</summary>
    public enum SqlParserErrorCode
    {
        /// <summary>
        /// Problem kinds the SQL parser reports about joins, fields, tables and conditions.
        /// </summary>
        SqlJoinNoOn,
        SqlNoField,
        SqlNoTop1FQ,
        CondSameField,
        CondDiffType,
        CondAlwaysYN,
        TableNotFound,
        FieldNotFound,
        NullCond
    }
}
