namespace Push.Data.Query
{
    /// <summary>
    /// 是否有效
    /// </summary>
    public interface ISqlAvailable
    {
        ///<summary>
        /// 是否有效
        ///</summary>
        bool Available { get;}
    }
}
