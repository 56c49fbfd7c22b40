namespace Push.Data.Query
{
    /// <summary>
    /// 可生成SQL语句的查询
    /// </summary>
    public interface ISqlQuery : ISqlComponent
    {
    }
}
