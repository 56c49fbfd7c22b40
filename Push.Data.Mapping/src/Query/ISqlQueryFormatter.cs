namespace Push.Data.Query
{
    ///<summary>
    /// 查询格式化
    ///</summary>
    public interface ISqlQueryFormatter
    {
        ///<summary>
        /// 计算行列缩进
        ///</summary>
        string CalcIndent(ISqlFormatter fmt);

        ///<summary>
        /// 插入
        ///</summary>
        string ToSqlString(ISqlFormatter fmt, SqlDbInsert sql);

        ///<summary>
        /// 更新
        ///</summary>
        string ToSqlString(ISqlFormatter fmt, SqlDbUpdate sql);

        ///<summary>
        /// 删除
        ///</summary>
        string ToSqlString(ISqlFormatter fmt, SqlDbDelete sql);

        ///<summary>
        /// 批量插入
        ///</summary>
        string ToSqlString(ISqlFormatter fmt, SqlDbMultiInsert sql);

        ///<summary>
        /// 批量更新
        ///</summary>
        string ToSqlString(ISqlFormatter fmt, SqlDbMultiUpdate sql);

        ///<summary>
        /// 批量删除
        ///</summary>
        string ToSqlString(ISqlFormatter fmt, SqlDbMultiDelete sql);

        ///<summary>
        /// 查询
        ///</summary>
        string ToSqlString(ISqlFormatter fmt, SqlSelectQuery sql);

        ///<summary>
        /// 插入
        ///</summary>
        string ToSqlString(ISqlFormatter fmt, SqlInsertQuery sql);

        ///<summary>
        /// 更新
        ///</summary>
        string ToSqlString(ISqlFormatter fmt, SqlUpdateQuery sql);

        ///<summary>
        /// 删除
        ///</summary>
        string ToSqlString(ISqlFormatter fmt, SqlDeleteQuery sql);
    }
}
