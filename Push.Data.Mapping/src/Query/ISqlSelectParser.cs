namespace Push.Data.Query
{
    ///<summary>
    /// 选择语句解析器接口
    ///</summary>
    public interface ISqlSelectParser
    {
        ///<summary>
        /// 注入SQL语句及对象语义
        ///</summary>
        void Inject(string sqlString, SqlParserInput input);

        ///<summary>
        /// 解析
        ///</summary>
        void Resolve();

        ///<summary>
        /// 查询
        ///</summary>
        SelectQuery Query { get;}

        ///<summary>
        /// 解析数据
        ///</summary>
        SqlParserOutput Output { get;}
    }
}
