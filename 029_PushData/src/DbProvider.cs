namespace Push.Data
{
    /// <summary>
    /// 数据库驱动
    /// </summary>
    public enum DbProvider
    {
        MsSql,
        MySql,
        Oracle,
        TDengine
    }
}
