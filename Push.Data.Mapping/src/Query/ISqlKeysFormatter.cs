namespace Push.Data.Query
{
    ///<summary>
    /// 关键字格式器
    ///</summary>
    public interface ISqlKeysFormatter
    {
        ///<summary>
        /// 转化为SQL字符串
        ///</summary>
        string ToSqlString(SqlKeys.DQL qKey);

        ///<summary>
        /// 转化为SQL字符串
        ///</summary>
        string ToSqlString(SqlKeys.Functions func);

        ///<summary>
        /// 转化为SQL字符串
        ///</summary>
        string ToSqlString(SqlKeys.Distinct distinct);

        ///<summary>
        /// 转化为SQL字符串
        ///</summary>
        string ToSqlString(SqlKeys.Junction junction);

        ///<summary>
        /// 转化为SQL字符串
        ///</summary>
        string ToSqlString(SqlKeys.Direction direction);

        ///<summary>
        /// 转化为SQL字符串
        ///</summary>
        string ToSqlString(SqlKeys.Join join);

        ///<summary>
        /// 转化为SQL字符串
        ///</summary>
        string ToSqlString(SqlKeys.Union union);

        /// <summary>
        /// 转化为SQL字符串
        /// </summary>
        string ToSqlString(UnaryOperator op);

        /// <summary>
        /// 转化为SQL字符串
        /// </summary>
        string ToSqlString(BinaryOperator op);

        /// <summary>
        /// 转化为SQL字符串
        /// </summary>
        string ToSqlString(BinaryCompare op);
    }
}
