namespace Push.Data.Query
{
    /// <summary>
    /// 条件器
    /// </summary>
    public interface ICriterion : ISqlComponent, ISqlAvailable
    {
    }
}
