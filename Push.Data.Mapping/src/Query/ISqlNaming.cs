namespace Push.Data.Query
{
    ///<summary>
    /// 命名格式器
    ///</summary>
    public interface ISqlNaming
    {
        ///<summary>
        /// 获取表别名
        ///</summary>
        string GetAlias(ITable table);

        ///<summary>
        /// 获取参数别名
        ///</summary>
        string GetAlias(IParameter parameter);

        ///<summary>
        /// 获取参数别名
        ///</summary>
        string GetAlias(IParameter parameter, int index);
    }
}
