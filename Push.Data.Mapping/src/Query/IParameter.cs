namespace Push.Data.Query
{
    /// <summary>
    /// 参数
    /// </summary>
    public interface IParameter : ISqlComponent, ISqlAvailable, INamedItem
    {
        ///<summary>
        /// 数值
        ///</summary>
        object Value { get; set;}

        ///<summary>
        /// 转化为Json条件
        ///</summary>
        JsonParameter ToJson();
    }
}
